/*
 * Runs the main menu scene. Start hides the exit, welcome and profiles objects on Android and iOS,
 * fades the black shadow sprite out, plays menu music, and shows or hides the trophy button and
 * game name according to ProjectSettings. Each Open* method shows a named window through
 * windowManager and hides extraWindow. Quitting goes through ConfirmPanel, whose text and
 * callbacks are put in the static GUIPanelsParams first. MoveToMap fades to black, writes the
 * destination into Player.NextScene, and then loads the "Loader" scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	public class MainMenuManager : wqLocalSingletonBehaviour<MainMenuManager>
	{
		public wqWindowManager windowManager;
		
		[SerializeField] private Animation bottomPanelAnim;
		
		[SerializeField] private tk2dSprite shadowScene;
		
		[SerializeField] private GameObject exitButton;
		[SerializeField] private GameObject trophyButton;
		[SerializeField] private GameObject welcomeLabel;
		[SerializeField] private GameObject profilesButton;
		[SerializeField] private GameObject gameNameText;
		
		[SerializeField] private GameObject extraButton;
		
		[SerializeField] private GnomesGarden.GUI.BaseViewer extraWindow;
		[SerializeField] private GameObject dataPrivacy;

		protected override void Awake()
		{
			base.Awake();
			
			// Hidden as soon as the menu wakes, before Start runs.
			extraButton.SetActive( false );
		}

		void Start()
		{
			// On mobile, FadeIn also creates a default profile instead of opening NewPlayerPanel,
			// so no profile UI is needed.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{				
				exitButton.SetActive(false);
				welcomeLabel.SetActive(false);
				profilesButton.SetActive(false);
			}
			
			StartCoroutine(FadeIn());
			
			AudioManager.I.PlayMusic(AudioClipId.music_main_menu);

			if (!wqGlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled)
			{
				trophyButton.SetActive(false);
			}

			// The field is optional: Unity's bool conversion treats an unassigned object as false.
			if (gameNameText)
			{
				gameNameText.SetActive(ProjectSettings.I.showLocalizedGameName);
			}
		}
		
		public void OpenPlayerPanel()
		{
			windowManager.ShowWnd("PlayersPanel");
			extraWindow.Hide();
		}

		public void OpenAchievementsPanel()
		{
			windowManager.ShowWnd("AchievementsPanel");
			extraWindow.Hide();
		}
		
		public void OpenSettingsPanel()
		{
			windowManager.ShowWnd("SettingsPanel");
			extraWindow.Hide();
		}
		
		public void MoveToMap()
		{
			windowManager.HideAll();
			// Windows are hidden first, so the fade covers an empty menu. The scene change happens
			// only at the end of FadeOut.
			StartCoroutine(FadeOut(0));
		}

		public void AcceptDataPrivacy()
		{
			dataPrivacy.gameObject.SetActive( false );
			// The value 1 stored under "DataPrivacy" persists across launches through PlayerPrefs.
			PlayerPrefs.SetInt("DataPrivacy",1);
		}
		
		public void OnButtonQuit_Click()
		{
			GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("title_txt_exit_header");
			GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("title_dlg_exit_confirm");
			
			// GUIPanelsParams is static and shared with other panels, so these callbacks stay only
			// until another caller overwrites them.
			GUIPanelsParams.OnConfirmYes = OnQuitConfirmYes_Clicked;
			GUIPanelsParams.OnConfirmNo = OnQuitConfirmNo_Clicked;

			windowManager.ChangeWndTo("ConfirmPanel");
		}

		void OnQuitConfirmYes_Clicked()
		{
			windowManager.HideWnd("ConfirmPanel");
			
			// The profile is saved before Application.Quit so progress made in this session is
			// kept.
			Player.Instance.Save();
			
			Application.Quit();
		}

		void OnQuitConfirmNo_Clicked()
		{
			windowManager.HideWnd("ConfirmPanel");
		}
		
		
		IEnumerator FadeIn()
		{
			Color col = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			shadowScene.color = col;
			shadowScene.gameObject.SetActive(true);
			
			bottomPanelAnim.Play("bottom_panel_show");
			
			while (col.a > 0.0f)
			{
				shadowScene.color = col;
				// At 1.5 alpha per second the fade takes about 0.67 s. For example, at 60 fps the
				// alpha drops about 0.025 per frame, roughly 40 frames. Mathf.Max clamps it to
				// exactly 0, so the loop ends.
				col.a = Mathf.Max(0.0f, col.a - 1.5f*Time.deltaTime);
				yield return null;
			}
			
			shadowScene.gameObject.SetActive(false);
			
			// With no selected profile, mobile silently adds one named "Player" and desktop asks
			// for a name.
			if (string.IsNullOrEmpty(Player.Instance.SelectedId))
			{
				if(Application.platform == RuntimePlatform.Android|| Application.platform == RuntimePlatform.IPhonePlayer)
					Player.I.AddPlayer("Player");
				else
					windowManager.ShowWnd("NewPlayerPanel");
			}
		}
		
		IEnumerator FadeOut(int mode)
		{
			Color col = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			shadowScene.gameObject.SetActive(true);

			bottomPanelAnim.Play("bottom_panel_hide");

			while (col.a < 1.0f)
			{
				shadowScene.color = col;
				// At 2 alpha per second the screen is fully black after about 0.5 s.
				col.a = Mathf.Min(1.0f, col.a + 2.0f*Time.deltaTime);
				yield return null;
			}
			
			int showIndex = Player.I.MaxAvailableLevel;
			
			// The first comic plays only when level 1 is the highest available and its flag is
			// still 0. The flag is set and saved so it does not repeat.
			if (showIndex == 1 && Player.I.comicsShowed[0]==0)
			{
				Player.I.NextScene = "Comics01";
				Player.I.comicsShowed[0] = 1;
				Player.I.Save();
			}
			else
			{
				Player.I.NextScene = "MetaMap";
			}
			
			// Every branch loads "Loader"; the real destination travels in NextScene.
			Application.LoadLevel("Loader");
		}
	}
}
