/*
 * Shows an upgrade badge on a building whose available action is an upgrade. The badge sprite
 * switches between enough and not enough resources each time the player's resources change.
 */
using UniRx;
using UnityEngine;

namespace TimeManagerEngine
{
	public class UpgradeableBuilding : MonoBehaviour
	{
		[SerializeField]
		tk2dSprite upgradeableIcon = null;

		BaseBuilding curBuilding;

		void Start()
		{
			curBuilding = GetComponent<BaseBuilding>();
			if (curBuilding == null) return;

			// Checked once at Start; a building that is not upgradable then keeps the badge hidden
			// and never subscribes to resource changes.
			ActionType checkActionType = GameLogicManager.I.GetAvailableAction(curBuilding, true);

			if (checkActionType != ActionType.Act_Obj_Upgrade)
			{
				upgradeableIcon.gameObject.SetActive(false);
			} 
			else 
			{
				upgradeableIcon.gameObject.SetActive(true);
				Player.I.event_resourcesAmountChanged += UpdateIcon;
				UpdateIcon(Player.I.ResourcesHave);
			}
		}

		void UpdateIcon(ResourcesAmount amount)
		{
			upgradeableIcon.SetSprite(GameLogicManager.I.CheckIfActionCanBeDone(ActionType.Act_Obj_Upgrade, curBuilding) ? "building_enough_resources_to_upgrade" : "building_not_enough_resources_to_upgrade");
		}

		/// <summary>
		/// Unsubscribes so the player event does not call into a destroyed building.
		/// </summary>
		void OnDestroy()
		{
			if (Player.I != null)
			{
				Player.I.event_resourcesAmountChanged -= UpdateIcon;
			}
		}
	}
}
