/*
 * Achievement window that closes any open description popup when it starts showing and when it is
 * dismissed with OK.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class AchievementsPanel : wqWindowCustomClip
	{
		protected override void OnStartShow ()
		{
			base.OnStartShow();
			AchievementDescription.I.Hide ();
		}

		public void OnButtonOk_Clicked()
		{
			AchievementDescription.I.Hide ();
			wqSingleWindowManager.Instance.wndManager.HideWnd(this);
		}
	}
}
