/*
 * Shows the localized greeting followed by the selected profile id. It is refreshed through
 * event_selectedIdChanged, and the handler is removed in OnDestroy.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class WelcomeLabel : MonoBehaviour
	{
		public tk2dTextMesh label;
		
		void Awake()
		{
			Player.Instance.event_selectedIdChanged += UpdateLabel;
			UpdateLabel(Player.Instance.SelectedId);
		}

		void OnDestroy()
		{
			Player.Instance.event_selectedIdChanged -= UpdateLabel;
		}

		void UpdateLabel(string id)
		{
			string curText = LocalizationManager.GetLocalizedString("title_txt_hello");
			// A null id leaves the greeting alone.
			if (id != null)
				curText += id;
			label.text = curText;
		}
	}
}
