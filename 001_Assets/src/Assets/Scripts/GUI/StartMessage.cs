/*
 * Shows a level-start message that always displays the mobile text. On OK it closes itself and
 * sets the game time scale back to 1.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class StartMessage : wqWindowCustomClip
	{

		public GameObject startTextMobile;
		public GameObject startTextPc;

		private void OnEnable ()
		{
			startTextPc.SetActive (false);
			startTextMobile.SetActive (true);
		}

		public void OnButtonOk_Click ()
		{
			// With no window containers the message is only deactivated, so the time scale is
			// reset here. Otherwise OnStartHide resets it.
			if (!wqLocalSingletonBehaviour<GameGUIManager>.I.windowManager.isContainersEmpty ())
			{
				wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd (this, true, false);
			} else {
				gameObject.SetActive (false);
				wqGlobalSingletonBehaviour<AppTimer>.Instance.gameTimeScale = 1;
			}
		}

		protected override void OnStartHide ()
		{
			base.OnStartHide ();
			wqGlobalSingletonBehaviour<AppTimer>.Instance.gameTimeScale = 1;
		}

	}
}
