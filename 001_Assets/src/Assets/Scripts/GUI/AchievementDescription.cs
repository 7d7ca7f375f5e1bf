/*
 * Shows one shared popup with the localized title and body of an achievement, placed above or
 * below the pressed trophy. AchievementElement calls Show on press and Hide on release.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class AchievementDescription : wqLocalSingletonBehaviour<AchievementDescription>
	{
		const float ACHIEVEMENT_DESCRIPTION_Y_OFFSET = 180.0f;

		public tk2dTextMesh titleLabel;
		public tk2dTextMesh bodyLabel;
		public GameObject   panel;

		Vector3 targetPos = Vector3.zero;
		string strTitle    = string.Empty;
		string strBody     = string.Empty;

		public void Show(AchievementElement targetObj, float offsetDirection)
		{
			GameConsts.GetTrophieStrings (targetObj.type, out strTitle, out strBody);

			titleLabel.text = LocalizationManager.GetLocalizedString (strTitle);
			titleLabel.Commit ();

			bodyLabel.text = LocalizationManager.GetLocalizedString (strBody);
			bodyLabel.Commit ();

			targetPos = targetObj.transform.position;
			targetPos.z = transform.position.z;

			// offsetDirection scales the fixed 180-unit shift, so 1 puts the popup 180 units above
			// the trophy and -1 puts it 180 units below.
			targetPos.y += offsetDirection * ACHIEVEMENT_DESCRIPTION_Y_OFFSET;

			transform.position = targetPos;

			panel.SetActive (true);
		}

		public void Hide()
		{
			panel.SetActive (false);
		}
	}
}
