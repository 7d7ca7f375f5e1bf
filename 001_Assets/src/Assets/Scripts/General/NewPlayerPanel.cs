/*
 * Name-entry window for creating a profile. On show it clears the input and disables Cancel when
 * no profiles exist yet. OK trims the name; an empty or already used name opens MessagePanel,
 * whose OK switches back here. A valid name is added with AddPlayer, then the panel either just
 * closes on first launch or returns to PlayersPanel.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class NewPlayerPanel : wqWindowCustomClip
	{
		[SerializeField] private tk2dSpriteButton cancelButton;
		[SerializeField] private tk2dUITextInput nameInput;
		
		/// <summary>
		/// Set on every OnStartShow; it decides where a successful OK leads.
		/// </summary>
		private bool isFirstLaunch = false;
		
		protected override void Awake()
		{
			base.Awake();
			nameInput.emptyDisplayText = LocalizationManager.GetLocalizedString("profiles_dlg_type_here");
		}

		protected override void OnStartShow()
		{
			nameInput.Text = string.Empty;
			
			// With no profiles there is no list to go back to, so Cancel is disabled.
			if (Player.Instance.Ids.Count <= 0)
			{
				cancelButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
				isFirstLaunch = true;
			}
			else
			{
				cancelButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
				isFirstLaunch = false;
			}
			
			base.OnStartShow();
		}

		public void OnButtonOk_Clicked()
		{
			// For example, "  Bob " becomes "Bob", and an all-space entry becomes empty and hits
			// the empty-name error.
			string playerName = nameInput.Text.Trim();

			if (!string.IsNullOrEmpty(playerName))
			{
				// Names serve as profile ids (AddPlayer takes the name), so duplicates are
				// rejected.
				if (Player.Instance.Ids.Contains(playerName))
				{
					GUIPanelsParams.messageTitle = LocalizationManager.GetLocalizedString("profiles_txt_header_error");
					GUIPanelsParams.messageBody = LocalizationManager.GetLocalizedString("profiles_dlg_exist");
					
					GUIPanelsParams.OnMessageOk = OnMessageOk_Clicked;
					
					// OnMessageOk_Clicked later switches back to this panel.
					wqSingleWindowManager.Instance.wndManager.ChangeWndTo("MessagePanel");

					return;
				}
				else
				{
					Player.I.AddPlayer(playerName);
				}
			}
			else
			{
				GUIPanelsParams.messageTitle = LocalizationManager.GetLocalizedString("profiles_txt_header_error");
				GUIPanelsParams.messageBody = LocalizationManager.GetLocalizedString("profiles_dlg_name_empty");
				
				GUIPanelsParams.OnMessageOk = OnMessageOk_Clicked;
				
				wqSingleWindowManager.Instance.wndManager.ChangeWndTo("MessagePanel");
				
				return;
			}

			if (isFirstLaunch)
			{
				// On first launch the panel only hides, leaving the menu underneath with the new
				// profile.
				wqSingleWindowManager.Instance.wndManager.HideWnd(this);
				isFirstLaunch = false;
			}
			else
			{
				wqSingleWindowManager.Instance.wndManager.ChangeWndTo("PlayersPanel");
			}
		}

		public void OnButtonCancel_Clicked()
		{
			wqSingleWindowManager.Instance.wndManager.ChangeWndTo("PlayersPanel");
		}

		public void OnMessageOk_Clicked()
		{
			wqSingleWindowManager.Instance.wndManager.ChangeWndTo("NewPlayerPanel");
		}
	}
}
