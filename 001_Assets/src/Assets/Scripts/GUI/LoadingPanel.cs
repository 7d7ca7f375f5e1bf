/*
 * Plays the "Show" clip on its Animation when the window starts showing, and the "Hide" clip once
 * showing has finished.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class LoadingPanel : wqWindowCustomClip
	{
		private Animation m_Animation;

		bool m_Show;
		bool m_Hide;

		protected override void OnStartShow()
		{
			m_Animation.Play( "Show" );
		}

		protected override void OnFinishShow()
		{
			m_Animation.Play( "Hide" );
		}
	}
}
