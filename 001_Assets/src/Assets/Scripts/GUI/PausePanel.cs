/*
 * Handles the pause window's buttons. Continue closes the window and sets the game time scale back
 * to 1. Restart, Map and Menu each store a localized title, a body and Yes/No callbacks in
 * GUIPanelsParams before switching to ConfirmPanel. The Yes callback performs the chosen action,
 * and No returns to PausePanel.
 */
using UnityEngine;
using TimeManagerEngine;
namespace TimeManagerEngine
{
	public class PausePanel : wqWindowCustomClip
	{
	
		public void  OnButtonContinue_Click ()
		{
			// This button goes through wqSingleWindowManager, while the other handlers use
			// GameGUIManager's window manager.
			wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd (this, true, false);
			wqGlobalSingletonBehaviour<AppTimer>.Instance.gameTimeScale = 1;
		}
		
		public void  OnButtonRestart_Click ()
		{

			GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString ("pause_txt_header_restart");
			GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString ("pause_dlg_confirm_restart");
			// The callbacks are stored before ChangeWndTo, and they replace whatever an earlier
			// confirmation left in GUIPanelsParams.
			GUIPanelsParams.OnConfirmYes = OnRestartConfirmYes_Clicked;
			GUIPanelsParams.OnConfirmNo = OnConfirmNo_Clicked;
			
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.ChangeWndTo ("ConfirmPanel", true, true, true);
		}
		
		public void OnButtonSettings_Clicked ()
		{
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.ChangeWndTo ("SettingsPanel", true, true, true);
		}
		
		public void  OnButtonMap_Clicked ()
		{
			GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString ("pause_txt_header_exit_to_map");
			GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString ("pause_dlg_confirm_exit_to_map");
			GUIPanelsParams.OnConfirmYes = OnMapConfirmYes_Clicked;
			GUIPanelsParams.OnConfirmNo = OnConfirmNo_Clicked;
		
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.ChangeWndTo ("ConfirmPanel", true, true, true);
		}
		
		public void  OnButtonMenu_Clicked ()
		{
			
			GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString ("pause_txt_header_exit_to_menu");
			GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString ("pause_dlg_confirm_exit_to_menu");
			GUIPanelsParams.OnConfirmYes = OnMenupConfirmYes_Clicked;
			GUIPanelsParams.OnConfirmNo = OnConfirmNo_Clicked;
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.ChangeWndTo ("ConfirmPanel", true, true, true);
		}

		public void OnRestartConfirmYes_Clicked ()
		{
			// The event name is m_RestartLevel with the current level number appended, so level 5
			// gives that prefix followed by 5. The window is hidden and the game view restored
			// before LevelDataManager restarts the level.
			AnalyticsEvents.SendEvent (AnalyticsEvents.m_RestartLevel + Player.I.CurrentLevel);
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd (this, true, false);
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToGame (true);
			wqLocalSingletonBehaviour<LevelDataManager>.Instance.RestartLevel ();
		}

		public void OnMapConfirmYes_Clicked ()
		{
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd (this, true, false);
			// Levels at or above EXTRA_LEVEL_INDEX return to the extra meta map, and lower levels
			// go to the regular one.
			if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
				wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToMetaMapExtra ();
			else
				wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToMetaMap ();
		}
		
		public void OnMenupConfirmYes_Clicked () 
		{
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd (this, true, false);
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToMainMenu ();
		}
		
		public void OnConfirmNo_Clicked () 
		{
			// Declining reopens the pause window rather than resuming play, so the time scale is
			// left unchanged.
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.ChangeWndTo ("PausePanel", true, true, true);
		}

	}
}
