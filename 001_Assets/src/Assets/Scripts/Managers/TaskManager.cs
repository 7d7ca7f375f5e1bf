/*
 * Tracks a level's goals as up to six task slots, each with a type, a target and a current count,
 * and reports when every slot reaches its target. LoadData fills the slots, maps each one to the
 * resource or object type it counts, and subscribes to player resource changes and to object
 * creation and destruction. Resource slots mirror the player's current amount, object slots
 * increment on matching objects, and callbacks such as OnWellActivated increment slots that no
 * event covers. Each change raises event_taskChanged and defers a completion check. ClearAll must
 * run before LoadData is called again.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
using System;
using System.Linq;
using Newtonsoft.Json.Utilities;

namespace TimeManagerEngine
{
	public class TaskManager : wqLocalSingletonBehaviour<TaskManager>
	{
		/// <summary>
		/// Copied from the level's end condition in LoadData; the 01 value is raised to at least
		/// the total.
		/// </summary>
		[HideInInspector] public int endConditionAmountTotal;
		[HideInInspector] public int endCodtitionAmount03; // 3
		[HideInInspector] public int endCodtitionAmount02; // 2
		[HideInInspector] public int endCodtitionAmount01; // 1

		private int i;
		/// <summary>
		/// Tasks beyond this count in the level data are ignored by LoadData.
		/// </summary>
		private static readonly int maxNumTasks = 6;
		/// <summary>
		/// Parallel arrays indexed by task slot: the TaskType as an int, the amount required and
		/// the amount reached so far. Unused slots stay at 0 of 0 and so count as complete.
		/// </summary>
		[HideInInspector] public int[] taskType = new int[maxNumTasks];
		[HideInInspector] public int[] taskAmount = new int[maxNumTasks];
		[HideInInspector] public int[] taskHaveAmount = new int[maxNumTasks];

		/// <summary>
		/// Maps a slot index to the resource whose current player amount that slot mirrors.
		/// </summary>
		private Dictionary<int, ResourceType> resoursesIndexes = new Dictionary<int, ResourceType>();
		/// <summary>
		/// Maps a slot index to the object type whose creation or removal increments that slot.
		/// enable_portal, activate_well and grade_lighthouse slots appear in neither map and
		/// advance only through their On… callbacks.
		/// </summary>
		private Dictionary<int, ObjectType> objectsIndexes = new Dictionary<int, ObjectType>();

		public TaskManager()
		{
		}

		/// <summary>
		/// event_tasksCompleted is raised by CheckIfTasksCompleted and Edt_ForceWin;
		/// event_taskChanged is raised after any slot count changes.
		/// </summary>
		public event Action event_tasksCompleted;
		public event Action event_taskChanged;

		/// <summary>
		/// Removes only the Player subscription; the GameLogicManager handlers are removed in
		/// ClearAll.
		/// </summary>
		public override void DoDestroy()
		{
			Player.I.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;

			base.DoDestroy();
		}
		/// <summary>
		/// Resets every slot and both maps and unsubscribes all three handlers. A following
		/// LoadData therefore starts from empty maps and subscribes each handler once.
		/// </summary>
		public void ClearAll()
		{
			endConditionAmountTotal = 0;
			endCodtitionAmount03 = 0;
			endCodtitionAmount02 = 0;
			endCodtitionAmount01 = 0;

			for (int i = 0; i < maxNumTasks; i++)
			{
				taskType[i] = 0;
				taskAmount[i] = 0;
				taskHaveAmount[i] = 0;
			}

			objectsIndexes.Clear();
			resoursesIndexes.Clear();

			Player.I.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;
			GameLogicManager.I.event_afterObjectCreated -= Handleevent_afterObjectCreated;
			GameLogicManager.I.event_beforeObjectDestroyed -= Handleevent_beforeObjectDestroyed;
		}

		/// <summary>
		/// Expects empty maps, as left by ClearAll, because AddToDictionaries uses Dictionary.Add
		/// and the handlers are added with +=.
		/// </summary>
		public void LoadData(LDStartCondition start_condition, LDEndCondition end_condition, List<LDTask> level_tasks)
		{
			endConditionAmountTotal = end_condition.end_condition_total;
			endCodtitionAmount03 = end_condition.end_condition_amount03;
			endCodtitionAmount02 = end_condition.end_condition_amount02;
			// For example, amount01 of 20 with a total of 35 stores 35.
			endCodtitionAmount01 = Mathf.Max(end_condition.end_condition_amount01, endConditionAmountTotal);

			// Slots from Count up to six keep the zeros left by ClearAll.
			for (int i = 0; i < level_tasks.Count; i++)
			{
				if (i >= maxNumTasks)
				{
					break;
				}

				taskType[i] = level_tasks[i].task_type;
				taskAmount[i] = level_tasks[i].task_amount;
				taskHaveAmount[i] = 0;
				// Dictionary.Add throws if the slot is already mapped.
				AddToDictionaries(i);
			}

			Player.I.event_resourcesAmountChanged += Handleevent_resourcesAmountChanged;
			GameLogicManager.I.event_afterObjectCreated += Handleevent_afterObjectCreated;
			GameLogicManager.I.event_beforeObjectDestroyed += Handleevent_beforeObjectDestroyed;

			// Lets listeners show the new task list right away, before any progress.
			event_taskChanged?.Invoke();
		}

		private void AddToDictionaries(int index)
		{
			// Gather tasks go to the resource map; build, restore, remove and grade tasks go to
			// the object map. NONE, enable_portal, activate_well and grade_lighthouse add nothing.
			switch ((TaskType)taskType[index])
			{
				case TaskType.NONE:
					break;
				case TaskType.build_fireman_house01:
					objectsIndexes.Add(index, ObjectType.Obj_FiremanHouse01);
					break;
				case TaskType.build_fireman_house02:
					objectsIndexes.Add(index, ObjectType.Obj_FiremanHouse02);
					break;
				case TaskType.build_fireman_house03:
					objectsIndexes.Add(index, ObjectType.Obj_FiremanHouse03);
					break;
				case TaskType.build_mill01:
					objectsIndexes.Add(index, ObjectType.Obj_Mill01);
					break;
				case TaskType.build_mill02:
					objectsIndexes.Add(index, ObjectType.Obj_Mill02);
					break;
				case TaskType.build_mill03:
					objectsIndexes.Add(index, ObjectType.Obj_Mill03);
					break;
				case TaskType.restore_sheepfold:
					objectsIndexes.Add(index, ObjectType.Obj_Sheepfold02);
					break;

				case TaskType.build_devocote01:
					objectsIndexes.Add(index, ObjectType.Obj_devocote01);
					break;
				case TaskType.build_devocote02:
					objectsIndexes.Add(index, ObjectType.Obj_devocote02);
					break;
				case TaskType.build_devocote03:
					objectsIndexes.Add(index, ObjectType.Obj_devocote03);
					break;
				case TaskType.build_mine01:
					objectsIndexes.Add(index, ObjectType.Obj_Mine01);
					break;

				case TaskType.build_mine02:
					objectsIndexes.Add(index, ObjectType.Obj_Mine02);
					break;
				case TaskType.build_mine03:
					objectsIndexes.Add(index, ObjectType.Obj_Mine03);
					break;
				case TaskType.build_quarry01:
					objectsIndexes.Add(index, ObjectType.Obj_Quarry01);
					break;
				case TaskType.build_quarry02:
					objectsIndexes.Add(index, ObjectType.Obj_Quarry02);
					break;
				case TaskType.build_quarry03:
					objectsIndexes.Add(index, ObjectType.Obj_Quarry03);
					break;
				case TaskType.build_sawmill01:
					objectsIndexes.Add(index, ObjectType.Obj_Sawmill01);
					break;
				case TaskType.build_sawmill02:
					objectsIndexes.Add(index, ObjectType.Obj_Sawmill02);
					break;
				case TaskType.build_sawmill03:
					objectsIndexes.Add(index, ObjectType.Obj_Sawmill03);
					break;
				case TaskType.build_wizard_house01:
					objectsIndexes.Add(index, ObjectType.Obj_WizardHouse01);
					break;
				case TaskType.build_wizard_house02:
					objectsIndexes.Add(index, ObjectType.Obj_WizardHouse02);
					break;
				case TaskType.build_wizard_house03:
					objectsIndexes.Add(index, ObjectType.Obj_WizardHouse03);
					break;
				case TaskType.build_worker_house01:
					objectsIndexes.Add(index, ObjectType.Obj_House01);
					break;
				case TaskType.build_worker_house02:
					objectsIndexes.Add(index, ObjectType.Obj_House02);
					break;
				case TaskType.build_worker_house03:
					objectsIndexes.Add(index, ObjectType.Obj_House03);
					break;
				case TaskType.build_humorist_house01:
					objectsIndexes.Add(index, ObjectType.Obj_HumoristHouse01);
					break;
				case TaskType.build_humorist_house02:
					objectsIndexes.Add(index, ObjectType.Obj_HumoristHouse02);
					break;
				case TaskType.build_humorist_house03:
					objectsIndexes.Add(index, ObjectType.Obj_HumoristHouse03);
					break;
				case TaskType.gather_food:
					resoursesIndexes.Add(index, ResourceType.Res_Food);
					break;
				case TaskType.gather_gem:
					resoursesIndexes.Add(index, ResourceType.Res_Gem);
					break;
				case TaskType.gather_stone:
					resoursesIndexes.Add(index, ResourceType.Res_Stone);
					break;
				case TaskType.gather_wood:
					resoursesIndexes.Add(index, ResourceType.Res_Wood);
					break;

				// When destroyed, bridge variants 02 to 04 are folded into Bridge01, so this one
				// entry counts all of them.
				case TaskType.build_bridge:
					objectsIndexes.Add(index, ObjectType.Obst_Bridge01);
					break;

				// Pit, wood, stone and swamp variants 02 and 03 are folded into 01 on destruction,
				// so these entries count every size.
				case TaskType.remove_pit:
					objectsIndexes.Add(index, ObjectType.Obst_Pit01);
					break;
				case TaskType.remove_wood:
					objectsIndexes.Add(index, ObjectType.Obst_Wood01);
					break;
				case TaskType.remove_stone:
					objectsIndexes.Add(index, ObjectType.Obst_Stone01);
					break;
				case TaskType.remove_swamp:
					objectsIndexes.Add(index, ObjectType.Obst_Swamp01);
					break;
				case TaskType.restore_tree:
					objectsIndexes.Add(index, ObjectType.Obj_DeadTree);
					break;
				case TaskType.restore_farm:
					objectsIndexes.Add(index, ObjectType.Obj_Farm01);
					break;
				case TaskType.burn_signal_fire:
					objectsIndexes.Add(index, ObjectType.Obj_Tower);
					break;
				case TaskType.build_megalith:
					objectsIndexes.Add(index, ObjectType.Obj_Stoneheadge);
					break;
				case TaskType.take_seed:
					objectsIndexes.Add(index, ObjectType.Obj_MagicTree);
					break;
				case TaskType.plant_tree:
					objectsIndexes.Add(index, ObjectType.Obj_GardenTree);
					break;
				case TaskType.restore_wharf:
					objectsIndexes.Add(index, ObjectType.Obj_Wharf);
					break;
				case TaskType.plant_waterlily:
					objectsIndexes.Add(index, ObjectType.Obst_Waterlily);
					break;
				case TaskType.enable_portal:
					break;
				case TaskType.restore_altar:
					objectsIndexes.Add(index, ObjectType.Obj_Altar);
					break;
				case TaskType.restore_beehive:
					objectsIndexes.Add(index, ObjectType.Obj_Behives);
					break;
				case TaskType.restore_well:
					objectsIndexes.Add(index, ObjectType.Obj_Well);
					break;
				case TaskType.restore_net:
					objectsIndexes.Add(index, ObjectType.Obj_FishNet);
					break;
				case TaskType.build_statue:
					objectsIndexes.Add(index, ObjectType.Obj_Statue);
					break;
				case TaskType.build_cableway:
					objectsIndexes.Add(index, ObjectType.Obj_Cableway);
					break;
				case TaskType.remove_troll:
					objectsIndexes.Add(index, ObjectType.Obst_Troll);
					break;
				case TaskType.restore_castle:
					objectsIndexes.Add(index, ObjectType.Obj_Castle);
					break;
				case TaskType.catch_sheep:
					objectsIndexes.Add(index, ObjectType.Obj_Sheep);
					break;

				case TaskType.grade_big_portal:
					objectsIndexes.Add(index, ObjectType.Obj_big_portal);
					break;
				case TaskType.grade_grandma_house:
					objectsIndexes.Add(index, ObjectType.Obj_grandma_house);
					break;
				case TaskType.grade_mushroom_house:
					objectsIndexes.Add(index, ObjectType.Obj_mushroom_house);
					break;
				case TaskType.grade_final_house:
					objectsIndexes.Add(index, ObjectType.Obj_final_house);
					break;
				case TaskType.activate_well:
					break;
				case TaskType.grade_flower_altar:
					objectsIndexes.Add(index, ObjectType.Obj_flower_altar);
					break;
				case TaskType.grade_lighthouse:
					break;
				default:
					// Only values with no case reach this point; the NONE check keeps empty slots
					// from logging.
					if (taskType[index] != (int)TaskType.NONE)
					{
						Debug.LogError("Case for " + (TaskType)taskType[index] + " undefined");
					}

					break;
			}
		}

		/// <summary>
		/// Sets each resource slot to the player's current total rather than adding the change. For
		/// example, food going from 40 to 55 sets the slot to 55. event_taskChanged is raised once
		/// per resource slot.
		/// </summary>
		private void Handleevent_resourcesAmountChanged(ResourcesAmount obj)
		{
			for (int i = 0; i < maxNumTasks; i++)
			{
				if (resoursesIndexes.ContainsKey(i))
				{
					taskHaveAmount[i] = Player.I.ResourcesHave[resoursesIndexes[i]];
					event_taskChanged?.Invoke();
				}
			}

			// Each call schedules its own completion check through Schedule.Action with a 0.1
			// argument.
			Schedule.Action(() =>
			{
				CheckIfTasksCompleted();
			},
				0.1f);
		}

		public void OnWellActivated()
		{
			// Finds the first slot with this type. If the level has no such task the index is not
			// a valid slot, and TryFinishTask ignores it.
			int index = taskType.IndexOf((int)TaskType.activate_well);
			TryFinishTask(index);
		}

		public void OnTrollDestroy()
		{
			int index = taskType.IndexOf((int)TaskType.remove_troll);
			TryFinishTask(index);
		}

		public void OnPortalActivated()
		{
			int index = taskType.IndexOf((int)TaskType.enable_portal);
			TryFinishTask(index);
		}

		public void OnBigPortalHighGrade()
		{
			int index = taskType.IndexOf((int)TaskType.grade_big_portal);
			TryFinishTask(index);
		}

		public void OnGrandmaHighGrade()
		{
			int index = taskType.IndexOf((int)TaskType.grade_grandma_house);
			TryFinishTask(index);
		}

		public void OnMushroomHighGrade()
		{
			int index = taskType.IndexOf((int)TaskType.grade_mushroom_house);
			TryFinishTask(index);
		}

		public void OnFinalHouseHighGrade()
		{
			int index = taskType.IndexOf((int)TaskType.grade_final_house);
			TryFinishTask(index);
		}

		public void OnFlowerAltarGrade()
		{
			int index = taskType.IndexOf((int)TaskType.grade_flower_altar);
			TryFinishTask(index);
		}

		public void OnLightHouseGrade()
		{
			int index = taskType.IndexOf((int)TaskType.grade_lighthouse);
			TryFinishTask(index);
		}

		/// <summary>
		/// Increments the slot by one and defers a completion check. An invalid index throws before
		/// the event is raised, and the empty catch leaves every count unchanged.
		/// </summary>
		private void TryFinishTask(int taskIndex)
		{
			try
			{
				taskHaveAmount[taskIndex]++;
				event_taskChanged?.Invoke();

				Schedule.Action(() =>
				{
					CheckIfTasksCompleted();
				},
					0.1f);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Counts a newly created object toward every slot mapped to its type.
		/// </summary>
		private void Handleevent_afterObjectCreated(BaseObject obj)
		{
			ObjectType type = obj.ObjectType;

			// Every farm counts as Obj_Farm01.
			if (obj.IsFarm)
			{
				type = ObjectType.Obj_Farm01;
			}

			// A garden tree counts only once it is in the tree state.
			if (obj.IsGardenTree && (obj as GardenTree).state != GardenTree.State.tree)
			{
				return;
			}
			// These buildings are not counted on creation; their slots advance through the
			// matching On…HighGrade callbacks.
			if (obj.IsGrandmaHouse || obj.IsBigPortal || obj.IsMushroom || obj.IsFinalBuilding)
			{
				return;
			}
			// More than one slot may map to the same type, and each of them is incremented.
			foreach (int index in objectsIndexes.Keys)
			{
				if (objectsIndexes[index] == type)
				{
					taskHaveAmount[index]++;
					event_taskChanged?.Invoke();
				}
			}

			Schedule.Action(() =>
			{
				CheckIfTasksCompleted();
			},
				0.1f);
		}

		/// <summary>
		/// Counts a removed object toward every slot mapped to its folded type.
		/// </summary>
		private void Handleevent_beforeObjectDestroyed(BaseObject obj)
		{
			ObjectType type = obj.ObjectType;
			// A waterlily whose additionalInfo_1 is 1 is not counted.
			if (obj.IsWaterlily && obj.additionalInfo_1 == 1)
			{
				return;
			}
			// Trolls are counted through OnTrollDestroy instead.
			if (obj.IsTroll)
			{
				return;
			}

			// For example, destroying an Obst_Stone03 advances a remove_stone slot.
			if (obj.ObjectType == ObjectType.Obst_Pit02 || obj.ObjectType == ObjectType.Obst_Pit03)
			{
				type = ObjectType.Obst_Pit01;
			}
			else if (obj.ObjectType == ObjectType.Obst_Wood02 || obj.ObjectType == ObjectType.Obst_Wood03)
			{
				type = ObjectType.Obst_Wood01;
			}
			else if (obj.ObjectType == ObjectType.Obst_Stone02 || obj.ObjectType == ObjectType.Obst_Stone03)
			{
				type = ObjectType.Obst_Stone01;
			}
			else if (obj.ObjectType == ObjectType.Obst_Swamp02 || obj.ObjectType == ObjectType.Obst_Swamp03)
			{
				type = ObjectType.Obst_Swamp01;
			}
			else if (obj.ObjectType == ObjectType.Obst_Bridge02 || obj.ObjectType == ObjectType.Obst_Bridge03 || obj.ObjectType == ObjectType.Obst_Bridge04)
			{
				type = ObjectType.Obst_Bridge01;
			}

			foreach (int index in objectsIndexes.Keys)
			{
				if (objectsIndexes[index] == type)
				{
					taskHaveAmount[index]++;
					event_taskChanged?.Invoke();
				}
			}

			Schedule.Action(() =>
			{
				CheckIfTasksCompleted();
			},
				0.1f);
		}

		/// <summary>
		/// Succeeds only when every one of the six slots has reached its target; unused slots pass
		/// at 0 of 0. The timer is stopped and completion raised only if something is subscribed to
		/// event_tasksCompleted.
		/// </summary>
		private bool CheckIfTasksCompleted()
		{
			for (int i = 0; i < taskAmount.Length; i++)
			{
				if (taskHaveAmount[i] < taskAmount[i])
				{
					return false;
				}
			}

			//all tasks complete

			if (event_tasksCompleted != null)
			{
				TimerPanel.Instance.StopTimer();
				event_tasksCompleted();
			}

			return true;
		}

		//for DEBUG
		public void Edt_ForceWin()
		{
			// Raises completion without checking the slots or stopping the timer.
			if (event_tasksCompleted != null)
			{
				event_tasksCompleted();
			}
		}
	}
}
