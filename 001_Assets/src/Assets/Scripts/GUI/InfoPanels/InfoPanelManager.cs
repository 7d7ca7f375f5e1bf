/*
 * Shows a hint panel above a tapped map object, naming the object and listing what its next action
 * costs and what it yields. ShowInfoPanel picks a title and label set from the object's type and
 * state. The private InfoPanel method then hides any current panel, moves the shared container
 * next to the object, fills the two reused ResourcesAmount buffers and picks a panel variant by
 * how many resource types are needed. That variant's Show renders the buffers and re-renders them
 * on resource changes until HideInfoPanel hides it.
 */
using UnityEngine;
using Assets.Scripts.Objects.MapObjects;
using GnomesGarden.Objects.MapObjects;

namespace TimeManagerEngine
{
	public class InfoPanelManager : wqLocalSingletonBehaviour<InfoPanelManager>
	{
		public Transform panelsContainer;
		
		public InfoPanel[] panels;
		
		private Vector3 pos = Vector3.zero;
		private Vector3 panelOffset = new Vector3(0, 100, 0);
		
		/// <summary>
		/// The variant shown last, kept so the next request or HideInfoPanel can hide it; null when
		/// no panel is up.
		/// </summary>
		private InfoPanel currShowedPanel;
		private ActionType objAction;
		/// <summary>
		/// Both buffers are reused for every panel and passed by reference to InfoPanel.Show, which
		/// keeps them for its refresh, so they are cleared at the start of each fill.
		/// </summary>
		private ResourcesAmount resNeed = new ResourcesAmount ();
		private ResourcesAmount resGive = new ResourcesAmount ();
		
		private int i;
		private int counter;

		public void ShowInfoPanel (BaseMapObject obj)
		{
			// Types with a restored, activated or highest-state flag get a panel only while that
			// flag is unset. Once it is set, and for any type not listed here, nothing is called,
			// so a panel already on screen stays as it is.
			switch (obj.ObjectType)
			{
					
					// OBJECTS
				case ObjectType.Obj_Sheep:
					ShowInfoSheep(obj);
					break;
				case ObjectType.Obj_BuildingPlace:
					InfoBuild(obj);
					break;
				case ObjectType.Obj_House01:
				case ObjectType.Obj_House02:
				case ObjectType.Obj_WizardHouse01:
				case ObjectType.Obj_WizardHouse02:
				case ObjectType.Obj_FiremanHouse01:
				case ObjectType.Obj_FiremanHouse02:
				case ObjectType.Obj_Mill01:
				case ObjectType.Obj_Mill02:
				case ObjectType.Obj_Sawmill01:
				case ObjectType.Obj_Sawmill02:
				case ObjectType.Obj_Quarry01:
				case ObjectType.Obj_Quarry02:
				case ObjectType.Obj_Mine01:
				case ObjectType.Obj_Mine02:
				case ObjectType.Obj_HumoristHouse01:
				case ObjectType.Obj_HumoristHouse02:
				case ObjectType.Obj_devocote01:
				case ObjectType.Obj_devocote02:
					InfoBuild(obj);
					break;
				case ObjectType.Obj_Sheepfold01:
					if ((obj as Sheepfold).isRestored == false)
						InfoBuild(obj);
					break;
				case ObjectType.Obj_Portal01:
					if ((obj as Portal).Activated == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_House03:
				case ObjectType.Obj_WizardHouse03:
				case ObjectType.Obj_FiremanHouse03:

				case ObjectType.Obj_Mill03:
				case ObjectType.Obj_Sawmill03:
				case ObjectType.Obj_Quarry03:
				case ObjectType.Obj_Mine03:
				case ObjectType.Obj_HumoristHouse03:		
										
					InfoUpgrade(obj);
					break;
				case ObjectType.Obj_Farm01:
				case ObjectType.Obj_Farm02:
				case ObjectType.Obj_Farm03:
				case ObjectType.Obj_Farm04:	
					
					// A destroyed farm is offered as something to build, and a working one lists
					// its cost and yield.
					if ((obj as Farm).isDestroyed)
						InfoBuild(obj);
					else
						InfoGiveResources(obj);
					break;
					
					// OBSTACLES
					// stays on their place
				case ObjectType.Obst_Stone01:
				case ObjectType.Obst_Stone02:
				case ObjectType.Obst_Stone03:
				case ObjectType.Obst_Wood01:
				case ObjectType.Obst_Wood02:
				case ObjectType.Obst_Wood03:
					
					InfoGiveResources (obj);
					break;
					// remove without giving resources
				case ObjectType.Obst_Swamp01:
				case ObjectType.Obst_Swamp02:
				case ObjectType.Obst_Swamp03:
				case ObjectType.Obst_Pit01:
				case ObjectType.Obst_Pit02:
				case ObjectType.Obst_Pit03:
				case ObjectType.Obst_Bridge01:
				case ObjectType.Obst_Bridge02:
				case ObjectType.Obst_Bridge03:
				case ObjectType.Obst_Bridge04:
				case ObjectType.Obst_Slepyhead:
				case ObjectType.Obst_Waterlily:
				case ObjectType.Obst_Troll:
				case ObjectType.Obst_Fern01:
				case ObjectType.Obst_MovableObst:
					
					InfoNotGiveResources(obj);
					break;
					
					// RESOURCES
					// Resource manager resources
				case ObjectType.Res_Food:
				case ObjectType.Res_Wood:
				case ObjectType.Res_Stone:
				case ObjectType.Res_Gem:
					
					InfoGiveResources(obj);
					break;
				case ObjectType.Obj_DeadTree:
					
					if ((obj as DeadTree).isRestored == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Castle:
					
					if ((obj as Castle).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_GardenTree:
					
					// Any GardenTree state other than tree shows the panel that lists no yield.
					if ((obj as GardenTree).state != GardenTree.State.tree)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Stoneheadge:
					
					if ((obj as Stoneheadge).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				// A Well is also cast to WaterColumn. A destroyed one gets the no-yield panel, and
				// an intact one gets the build panel.
				case ObjectType.Obj_WaterColumn:
				case ObjectType.Obj_Well:
					
					if ((obj as WaterColumn).isDestroyed)
						InfoNotGiveResources(obj);
					else
						InfoBuild(obj);
					break;
				case ObjectType.Obj_MagicTree:
					
					if ((obj as MagicTree).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Behives:
					
					if ((obj as Beehives).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_FishNet:
					
					if ((obj as FishNet).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Tower:
					
					if ((obj as Tower).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Portal02:
					
					if ((obj as Portal).Activated == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_big_portal:
				case ObjectType.Obj_grandma_house:
				case ObjectType.Obj_mushroom_house:
				case ObjectType.Obj_final_house:
					
					// The four grade-up objects share HighGradableObject and show a panel until
					// HighestState is reached.
					if ((obj as HighGradableObject).HighestState == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Cableway:
					
					if ((obj as Cableway).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Wharf:
					
					if ((obj as Wharf).isRestore == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Altar:
					
					if ((obj as Altar).isRestored == false)
						InfoNotGiveResources(obj);
					break;
				case ObjectType.Obj_Statue:
					
					if ((obj as Statue).isRestore == false)
						InfoNotGiveResources(obj);
					break;
			}
		}
		
		/// <summary>
		/// The give label is left empty, and InfoPanel adds one sheepfold to the needs, so the hint
		/// shows a sheepfold as a requirement.
		/// </summary>
		public void ShowInfoSheep (BaseMapObject obj)
		{
			// Если не найдено ни одной уже восстановленной отары - добавляем панельку.
			if(wqLocalSingletonBehaviour<ObjectsManager>.I.sheepFolds.Find(p => p.isRestored == true) == null)
			{
				InfoPanel(obj, GameConsts.ObjectTypeToInfoName(obj.ObjectType), "game_hnt_sheep", string.Empty);
			}
		}

		/// <summary>
		/// Hide also unsubscribes that panel from resource changes. Forgetting the reference makes
		/// a second call do nothing.
		/// </summary>
		public void HideInfoPanel ()
		{
			if (currShowedPanel != null)
			{
				currShowedPanel.Hide();
				currShowedPanel = null;
			}
		}
		
		// ===========================================================
		// Implementation
		// ===========================================================
		
		private void InfoBuild (BaseMapObject obj)
		{
			// For a building place the title comes from the building it will become. Mill01 and
			// devocote01 share one title, and any other target falls through to the title of the
			// building place's own type.
			if (obj.ObjectType == ObjectType.Obj_BuildingPlace)
			{
				switch ((obj as BuildingArea).objToBuild)
				{

					case ObjectType.Obj_House01:
						InfoPanel(obj, "game_hnt_build_area01", "game_hnt_build", "game_hnt_give");
						return;

					case ObjectType.Obj_WizardHouse01:
						InfoPanel(obj, "game_hnt_build_area02", "game_hnt_build", "game_hnt_give");
						return;

					case ObjectType.Obj_FiremanHouse01:
						InfoPanel(obj, "game_hnt_build_area03", "game_hnt_build", "game_hnt_give");
						return;

					case ObjectType.Obj_Mill01:
					case ObjectType.Obj_devocote01:
						InfoPanel(obj, "game_hnt_build_area04", "game_hnt_build", "game_hnt_give");
						return;

					case ObjectType.Obj_Sawmill01:
						InfoPanel(obj, "game_hnt_build_area05", "game_hnt_build", "game_hnt_give");
						return;
					case ObjectType.Obj_Quarry01:
						InfoPanel(obj, "game_hnt_build_area06", "game_hnt_build", "game_hnt_give");
						return;
					case ObjectType.Obj_Mine01:
						InfoPanel(obj, "game_hnt_build_area07", "game_hnt_build", "game_hnt_give");
						return;
					case ObjectType.Obj_HumoristHouse01:
						InfoPanel(obj, "game_hnt_build_area09", "game_hnt_build", "game_hnt_give");
						return;
				}
			}
			
			InfoPanel (obj,GameConsts.ObjectTypeToInfoName (obj.ObjectType),"game_hnt_build","game_hnt_give");
		}
		
		private void InfoUpgrade (BaseMapObject obj)
		{
            InfoPanel (obj,GameConsts.ObjectTypeToInfoName (obj.ObjectType),"game_hnt_upgrade","game_hnt_give");
		}
		
		private void InfoGiveResources (BaseMapObject obj)
		{
			InfoPanel (obj,GameConsts.ObjectTypeToInfoName (obj.ObjectType),"game_hnt_need","game_hnt_give");
		}
		
		private void InfoNotGiveResources (BaseMapObject obj)
		{
			// A yellow waterlily and a fern use fixed titles instead of the type-based one. All
			// three cases leave the give label empty.
			if (obj.IsWaterlily && obj.additionalInfo_1 == (int)Waterlily.MovedDirection.WaterlilyYellow)
			{
				InfoPanel (obj,"game_hnt_obstacle06","game_hnt_need",string.Empty);
			}
			else if (obj.IsFern)
			{
				InfoPanel (obj,"game_hnt_obstacle10",
				           "game_hnt_need",string.Empty);
			}
			else
			{   
				InfoPanel (obj,GameConsts.ObjectTypeToInfoName (obj.ObjectType),"game_hnt_need",string.Empty);
			} 
		}
		
		/// <summary>
		/// Hiding the old panel first keeps only one panel subscribed to resource changes. The
		/// action comes from GameLogicManager with its second argument set to true, and the cost of
		/// that action seeds the need list.
		/// </summary>
		private void InfoPanel (BaseMapObject obj, string titleLabel, string needlabel, string giveLabel)
		{
			HideInfoPanel ();
			
			SetPosition(obj);

            objAction = GameLogicManager.I.GetAvailableAction (obj, true);
			
			// Clearing before filling keeps the previous object's amounts out of these shared
			// buffers.
			resNeed.Clear ();
			resGive.Clear ();

            resNeed.AddResources(GameLogicManager.I.GetResourcesAmountForAction(objAction, obj));
			
			// Sheep add one sheepfold on top of the action's cost.
			if(obj.IsSheep)
			{
				var sheepfoldNeed = new ResourcesAmount();
				sheepfoldNeed.sheepfold = 1;
				resNeed.AddResources(sheepfoldNeed);
			}
			
			
			// A building place shows the reward of the building it becomes: the Build reward for
			// the three house kinds and the Work reward for the others.
			if (obj.ObjectType == ObjectType.Obj_BuildingPlace)
			{
				if ( (obj as BuildingArea).objToBuild == ObjectType.Obj_House01
				    || (obj as BuildingArea).objToBuild == ObjectType.Obj_FiremanHouse01
				    || (obj as BuildingArea).objToBuild == ObjectType.Obj_WizardHouse01 )
				{
					resGive.AddResources (ObjectsDataManager.I.GetReward ((obj as BuildingArea).objToBuild, ActionType.Act_Obj_Build));
				}
				else
				{
					resGive.AddResources (ObjectsDataManager.I.GetReward ((obj as BuildingArea).objToBuild, ActionType.Act_Obj_Work));
				}
			}
			
			else
				
				if (obj.ObjectType == ObjectType.Obj_House01
				    || obj.ObjectType == ObjectType.Obj_House02
				    || obj.ObjectType == ObjectType.Obj_FiremanHouse01
				    || obj.ObjectType == ObjectType.Obj_FiremanHouse02
				    || obj.ObjectType == ObjectType.Obj_WizardHouse01
				    || obj.ObjectType == ObjectType.Obj_WizardHouse02)
			{
				// ObjectType + 1 is the next enum value, used here as the next level of the same
				// building. If LevelDataManager reports it present, that building's Build reward
				// is shown. Otherwise there is no upgrade to pay for, so the need list is emptied
				// and the object's own Build reward is shown.
				if (LevelDataManager.I.IsBuildingPresent (obj.ObjectType + 1))
				{
					resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType + 1, ActionType.Act_Obj_Build));
				} 
				else
				{
					resNeed.Clear ();
					resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType, ActionType.Act_Obj_Build));
				}
			}
			
			else

				if ( obj.ObjectType == ObjectType.Obj_House03 ||
					obj.ObjectType == ObjectType.Obj_FiremanHouse03 ||
					obj.ObjectType == ObjectType.Obj_WizardHouse03)
			{
				// Top-level houses have nothing left to pay for, so only their own Build reward is
				// listed.
				resNeed.Clear ();
				resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType, ActionType.Act_Obj_Build));
			}
			
			else

				if (obj.ObjectType == ObjectType.Obj_devocote01
				    || obj.ObjectType == ObjectType.Obj_devocote02
				    || obj.ObjectType == ObjectType.Obj_Mill01
				    || obj.ObjectType == ObjectType.Obj_Mill02
				    || obj.ObjectType == ObjectType.Obj_Sawmill01 
				    || obj.ObjectType == ObjectType.Obj_Sawmill02 
				    || obj.ObjectType == ObjectType.Obj_Quarry01 
				    || obj.ObjectType == ObjectType.Obj_Quarry02
				    || obj.ObjectType == ObjectType.Obj_Mine01 
				    || obj.ObjectType == ObjectType.Obj_Mine02)
			{
				// This is the same upgrade check as for houses, but it uses Work rewards for the
				// production buildings.
				if (LevelDataManager.I.IsBuildingPresent (obj.ObjectType + 1))
				{
					resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType + 1, ActionType.Act_Obj_Work));
				} 
				else
				{
					resNeed.Clear ();
					resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType, ActionType.Act_Obj_Work));
				}
			}
			
			else
				
				if (obj.ObjectType == ObjectType.Obj_Mill03
				    || obj.ObjectType == ObjectType.Obj_Sawmill03 
				    || obj.ObjectType == ObjectType.Obj_Quarry03 
				    || obj.ObjectType == ObjectType.Obj_Mine03)
			{
				resNeed.Clear ();
				resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType, ActionType.Act_Obj_Work));
			}
			
			else
				
				if (obj.ObjectType == ObjectType.Obj_Farm01
				    || obj.ObjectType == ObjectType.Obj_Farm02
				    || obj.ObjectType == ObjectType.Obj_Farm03
				    || obj.ObjectType == ObjectType.Obj_Farm04 )
			{
				resGive.AddResources (ObjectsDataManager.I.GetReward (obj.ObjectType, ActionType.Act_Obj_Work));
			}
			
			else if(obj as Obstacle != null && (obj as Obstacle).creator != ObjectType.Obj_None)
			{
				// Obstacles made by another object show that creator's reward. The altar has its
				// own lookup by obstacle type, and any other creator gives its Act_Res_Product
				// reward, with objAction set to match.
				if((obj as Obstacle).creator == ObjectType.Obj_Altar)
				{
					resGive.AddResources (ObjectsDataManager.I.GetAltarReward(obj.ObjectType));
				}
				else
				{
					objAction = ActionType.Act_Res_Product;
					resGive.AddResources (ObjectsDataManager.I.GetReward ((obj as Obstacle).creator, ActionType.Act_Res_Product));
				}
			}
			
			else
			{
				// Every other object takes the reward GameLogicManager gives for the chosen
				// action.
				resGive.AddResources (GameLogicManager.I.GetReward (objAction, obj));
			}
			
			
			// вычисляем сколько окон нам нужно (количество маленьких окошек)
			counter = 0;

            // Counts the resource types with a positive need, and panels is indexed by that count
            // minus one. For example, a need of 3 food and 2 wood gives a counter of 2 and selects
            // panels[1]. The panels array needs a variant for each count that can occur.
            for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
			{
				if (resNeed[i] > 0)
				{
					counter++;
				}
			}

			// With no needs at all the count becomes 1, so panels[0] is used.
			counter = Mathf.Max (counter, 1);
			
			currShowedPanel = panels[counter - 1];
			panels[counter - 1].Show (titleLabel, needlabel, giveLabel, resNeed, resGive);
		}

		/// <summary>
		/// Objects whose world x lies beyond plus or minus Screen.width / 3 are shifted 180 units
		/// inward. For example, on a 1024-pixel screen the limit is 341 because of integer
		/// division, so an object at x 400 puts the panel at x 220 before the upward offset is
		/// added.
		/// </summary>
		private void SetPosition(BaseMapObject obj)
		{
			Vector3 tempPos = obj.transform.position;

			if (obj.transform.position.x > Screen.width / 3)
			{
				tempPos.x -= 180;
			} 

			if (obj.transform.position.x < -Screen.width / 3)
			{
				tempPos.x += 180;
			}

			pos = tempPos;
			// panel size / 2 + arrow size
			pos += panelOffset;
			// The container keeps its own depth; only x and y follow the object.
			pos.z = panelsContainer.transform.position.z;
			panelsContainer.transform.position = pos;
		}
	}
}
