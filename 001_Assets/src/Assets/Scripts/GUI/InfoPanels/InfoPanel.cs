using UnityEngine;

/**
 * Class - панель с информацией об объекте.
 * Содержит всю необходимую информацию об объекте
 * На панели определённо может быть 1,2 или 3 окна
 *
 * 1)ОДНО ОКНО
 * Либо об затратах на действие, либо о выгоде
 *    
 * 2)ДВА ОКНА
 * Первое окно всегда объясняет что это за объект
 * Второе окно либо об затратах на действие, либо о выгоде
 *
 * 3)ТРИ ОКНА
 * Первое окно - описание объекта
 * Второе окно - описание необходимых ресурсов
 * Третье окно - описание выгоды
 */
namespace TimeManagerEngine
{
	public class InfoPanel : MonoBehaviour
	{
		public tk2dTextMesh textTitle, textNeed, textGive;
		public GameObject needGroup, giveGroup;
		public GameIconView[] needIcons;
		public tk2dTextMesh[] needValues;
		public GameIconView giveIcons; 
		public tk2dTextMesh giveValues;
		public Color enoughColor, notEnoughColor;
		
		private int counter = 0;
		private int i;
		private string titleLabel;
		private string needLabel;
		private string giveLabel;

		private ResourcesAmount need;
		private ResourcesAmount give;
		
		private bool resourcesChangedEventHandlerAssigned;

		private Vector3 textPos = Vector3.zero;
		private System.Collections.Generic.List<int>resIndexes = new System.Collections.Generic.List<int> ();

		/// <summary>
		/// Arguments are cached so UpdatePanel can redraw with the same data when player resources
		/// change.
		/// </summary>
		public void Show(string titleLabel, string needLabel, string giveLabel, ResourcesAmount need, ResourcesAmount give)
		{
			this.titleLabel = titleLabel;
			this.needLabel = needLabel;
			this.giveLabel = giveLabel;
			this.need = need;
			this.give = give;
			
			textTitle.text = LocalizationManager.GetLocalizedString(titleLabel);
			textTitle.Commit();
			textNeed.text = LocalizationManager.GetLocalizedString(needLabel);
			textNeed.Commit();
			textGive.text = LocalizationManager.GetLocalizedString(giveLabel);
			textGive.Commit();

			// передаём иконку выгоды в иконку выгоды интерфейса
			counter = 0;
            // Only the first type with a positive give is shown, because the panel has one give
            // slot.
            for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
            {
				if (give[i] > 0)
				{
					counter++;
					giveIcons.SetIcon((ResourceType) i);
					giveValues.text = give[i].ToString();
					giveValues.Commit();
					break;
				}
			}

			if (counter == 0) giveGroup.SetActive(false); else giveGroup.SetActive(true);

			// пропускаем нулевые значения в инициализации иконок
			resIndexes.Clear();
			for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				if (need[i] > 0)
				{
					// Эти ресурсы помещаем в начало очереди
					if ((i == (int)ResourceType.Res_Worker) || (i == (int)ResourceType.Res_Fireman) || (i == (int)ResourceType.Res_Wizard)) resIndexes.Insert(0, i); else resIndexes.Add(i);
				}
			}
			
			if (resIndexes.Count > 0) 
			{
				// отображавем нужные иконки
				for (i = 0; i < resIndexes.Count; i++)
				{
					// needIcons and needValues need a slot for every positive need;
					// InfoPanelManager picks panels[count - 1] for that.
					needIcons[i].SetIcon((ResourceType) resIndexes[i]);
					needValues[i].text = need[resIndexes[i]].ToString();
					needValues[i].Commit();
					
					// изменяем цвет текста    
					if (need[resIndexes[i]] <= Player.I.ResourcesHave[resIndexes[i]])
					{
						needValues[i].color = enoughColor;
					} else
					{
						needValues[i].color = notEnoughColor;
					}
				}
				// отображаем группу необходимых ресурсов
				needGroup.SetActive(true);
			} 
			else 
			{
				needGroup.SetActive(false);
			}

			// Title y is 6 when alone and 28 with one group (the group at -16). With both groups
			// it is 51, with need at 6 and give at -38.
			if (!needGroup.activeSelf && !giveGroup.activeSelf)
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 6;
				textTitle.transform.localPosition = textPos;
			} 
			else if (needGroup.activeSelf && !giveGroup.activeSelf)
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 28;
				textTitle.transform.localPosition = textPos;
				textPos = needGroup.transform.localPosition;
				textPos.y = -16;
				needGroup.transform.localPosition = textPos;
			} 
			else if (!needGroup.activeSelf && giveGroup.activeSelf)
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 28;
				textTitle.transform.localPosition = textPos;
				textPos = giveGroup.transform.localPosition;
				textPos.y = -16;
				giveGroup.transform.localPosition = textPos;
			} 
			else
			{
				textPos = textTitle.transform.localPosition;
				textPos.y = 51;
				textTitle.transform.localPosition = textPos;
				textPos = needGroup.transform.localPosition;
				textPos.y = 6;
				needGroup.transform.localPosition = textPos;
				textPos = giveGroup.transform.localPosition;
				textPos.y = -38;
				giveGroup.transform.localPosition = textPos;
			}
			
			gameObject.SetActive(true);
			
			// Subscribes only once, however often Show runs; redraws through UpdatePanel call Show
			// again and find the flag already set.
			if (!resourcesChangedEventHandlerAssigned)
			{
				Player.I.event_resourcesAmountChanged += UpdatePanel;
				resourcesChangedEventHandlerAssigned = true;
			}
		}
		
		/// <summary>
		/// Hide must be called to unsubscribe; deactivating the object alone keeps the handler.
		/// </summary>
		public void Hide()
		{
			if (resourcesChangedEventHandlerAssigned)
			{
				Player.I.event_resourcesAmountChanged -= UpdatePanel;
				resourcesChangedEventHandlerAssigned = false;
			}			
			
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The argument is ignored; the cached values are redrawn against the player's current
		/// resources.
		/// </summary>
		private void UpdatePanel(ResourcesAmount ra = null)
		{
			Show(titleLabel, needLabel, giveLabel, need, give);
		}
	}
}
