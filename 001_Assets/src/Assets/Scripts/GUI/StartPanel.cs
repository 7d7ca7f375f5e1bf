/*
 * Fills the level start window from the current level with a header, a description, a picture
 * chosen by level range and one line per active task. OK hides the window and shows the game
 * panel.
 */
using UnityEngine;
namespace TimeManagerEngine
{
	public class StartPanel : wqWindowCustomClip
	{
		public tk2dTextMesh textTitle;
		public tk2dTextMesh startLevelText;

		public tk2dSpriteCollectionData startPicturesAtlas;
		public tk2dBaseSprite startPictureSprite;

		public tk2dTextMesh[] tasks;

		private int i;
		private void OnEnable ()
		{
			textTitle.text = string.Format (LocalizationManager.GetLocalizedString ("goal_txt_header"), Player.Instance.CurrentLevel);
			textTitle.Commit ();

			// The key uses the level padded to two digits, so level 7 reads start_txt_level07.
			startLevelText.text = LocalizationManager.GetLocalizedString ("start_txt_level" + Player.Instance.CurrentLevel.ToString ("00"));
			startLevelText.Commit ();
			string useAtlas = "";
			// Levels up to 12 use sp_world01, 13 to 24 use sp_world02, up to 37 use sp_world03, up
			// to 49 use sp_world04 and up to 59 use sp_world05. Level 60 and above falls back to
			// sp_world01.
			if (Player.I.CurrentLevel<=12)
			{
				useAtlas = "sp_world01";
			}
			else if(Player.I.CurrentLevel<=24)
			{
				useAtlas = "sp_world02";
			}
			else if (Player.I.CurrentLevel<=37)
			{
				useAtlas = "sp_world03";
			}
			else if(Player.I.CurrentLevel<=49)
			{
				useAtlas = "sp_world04";
			}
			else if(Player.I.CurrentLevel<=59)
			{
				useAtlas = "sp_world05";
			}
			else
			{
				useAtlas = "sp_world01";
			}
			startPictureSprite.SetSprite (startPicturesAtlas, useAtlas);

			for (i = 0; i<wqLocalSingletonBehaviour<TaskManager>.Instance.taskType.Length;i++)
			{
				// Each slot's parent is hidden first and shown only for a task type other than
				// NONE. The tasks array must be at least as long as taskType.
				tasks[i].transform.parent.gameObject.SetActive(false);
				if (wqLocalSingletonBehaviour<TaskManager>.Instance.taskType[i]!= (int)TaskType.NONE)
				{
                  tasks[i].text = "^c620F" + LocalizationManager.GetLocalizedString(GameConsts.TaskToString(wqLocalSingletonBehaviour<TaskManager>.Instance.taskType[i])) +
						"^cD12F (" + wqLocalSingletonBehaviour<TaskManager>.Instance.taskAmount[i] + ")";
					tasks[i].Commit();
					tasks[i].transform.parent.gameObject.SetActive(true);
				}
			}
		}

		public void OnButtonOk_Click ()
		{
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.windowManager.HideWnd (this, true, false);
			wqLocalSingletonBehaviour<GameGUIManager>.Instance.ShowGamePanel ();
		}

	}
}
