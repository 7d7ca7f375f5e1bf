/*
 * Profile list window. Start maps each label's tk2dUIItem to its label, so a click resolves to a
 * profile name. On show, slots are filled from Player.Ids with a border on the selected one. New
 * is enabled below six profiles and Delete above one. Delete asks through ConfirmPanel and, on
 * yes, deletes and redraws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class PlayersPanel : wqWindowCustomClip
	{
		/// <summary>
		/// Parallel lists indexed by slot: the i-th id goes to playersElements[i] and
		/// elementsBorders[i]. There must be at least as many slots as the six profiles
		/// UpdateButtons allows.
		/// </summary>
		public List<tk2dTextMesh> playersElements;
		public List<GameObject> elementsBorders;
		
		[SerializeField] private tk2dSpriteButton buttonNew;
		[SerializeField] private tk2dSpriteButton buttonDelete;
		
		Dictionary<tk2dUIItem, tk2dTextMesh> cachedPlayerLabels;
		
		void Start()
		{
			cachedPlayerLabels = new Dictionary<tk2dUIItem, tk2dTextMesh>();
			foreach (tk2dTextMesh t in playersElements)
			{
				// Each label needs its own tk2dUIItem. A missing component gives a null key and a
				// shared one a duplicate key, and Dictionary.Add throws on both.
				cachedPlayerLabels.Add(t.GetComponent<tk2dUIItem>(), t);
			}
		}

		protected override void OnStartShow()
		{
			base.OnStartShow();
			UpdateList();
			UpdateButtons();
		}

		void UpdateList()
		{
			int i = 0;
			// All slots are hidden first, so slots left over after a deletion do not stay visible.
			for (i = 0; i < playersElements.Count; ++i)
			{
				playersElements[i].gameObject.SetActive(false);
			}

			i = 0;
			foreach (string player in Player.Instance.Ids)
			{
				if (i < Player.Instance.Ids.Count)
				{
					playersElements[i].gameObject.SetActive(true);
					
					playersElements[i].text = player;
					// The border marks the slot whose text equals SelectedId.
					elementsBorders[i].SetActive(playersElements[i].text.Equals(Player.Instance.SelectedId));
				}
				else
				{					
					playersElements[i].gameObject.SetActive(false);
				}

				++i;
			}
		}

		void UpdateButtons()
		{
			// Six profiles is the cap for New, and one profile is the floor below which Delete is
			// off.
			if (Player.Instance.Ids.Count >= 6)
			{
				buttonNew.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
			}
			else
			{
				buttonNew.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
			}
			
			if (Player.Instance.Ids.Count <= 1)
			{
				buttonDelete.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
			}
			else
			{
				buttonDelete.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
			}
		}

		public void OnPlayerElement_Clicked(tk2dUIItem item)
		{
			// Clicking the already selected profile does nothing; otherwise it selects and redraws
			// the borders.
			if (Player.Instance.SelectedId.Equals(cachedPlayerLabels[item].text))
			{
				return;
			}
			
			Player.I.SelectPlayer(cachedPlayerLabels[item].text);
			UpdateList();
		}

		public void OnButtonOk_Clicked()
		{
			Player.Instance.Save();
			// Saving here persists the selection made in this panel.
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this);
		}

		public void OnButtonCreate_Clicked()
		{
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.ChangeWndTo("NewPlayerPanel");
		}

		public void OnButtonDelete_Clicked()
		{
			// Repeats the rule that keeps Delete disabled at one profile.
			if (Player.Instance.Ids.Count == 1)
				return;

			GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("profiles_txt_header_delete_player");
			// The selected name is passed as argument {0} to the localized confirm text.
			GUIPanelsParams.confirmBody = string.Format(LocalizationManager.GetLocalizedString("profiles_dlg_delete_confirm"), Player.Instance.SelectedId);
			
			GUIPanelsParams.OnConfirmYes = OnDeleteConfirm_Yes;
			GUIPanelsParams.OnConfirmNo = OnDeleteConfirm_No;

			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.ChangeWndTo("ConfirmPanel");
		}

		public void OnDeleteConfirm_Yes()
		{
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.ChangeWndTo("PlayersPanel");
			// DeletePlayer is called with no name; the confirm text named the selected profile.
			Player.I.DeletePlayer();
			UpdateList();
			UpdateButtons();
		}

		public void OnDeleteConfirm_No()
		{
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.ChangeWndTo("PlayersPanel");
		}
	}
}
