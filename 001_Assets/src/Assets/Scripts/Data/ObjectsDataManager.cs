/*
 * Reads a tab-separated action config from streaming assets once, in the Start coroutine, and
 * turns its cost and gives rows into dictionaries keyed by the private Act_Type_Raw enum. Each
 * public getter maps an ObjectType and ActionType to an Act_Type_Raw name with getRawActType, then
 * looks that key up in acts_costs, acts_gives or acts_time. Some getters return fixed amounts for
 * particular types instead of config values. The getters read the dictionaries, so they need Start
 * to have finished loading first; on mobile that happens on a later frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TimeManagerEngine
{
	public class ObjectsDataManager : wqLocalSingletonBehaviour<ObjectsDataManager>
	{
        /// <summary>
        /// Cost rows per action; filled by LoadCosts.
        /// </summary>
        Dictionary<Act_Type_Raw, ResourcesAmount> acts_costs;
        /// <summary>
        /// Reward rows per action; filled by LoadGives.
        /// </summary>
        Dictionary<Act_Type_Raw, ResourcesAmount> acts_gives;
		/// <summary>
		/// Durations per action, taken only from the cost rows, never from the gives rows.
		/// </summary>
		Dictionary<Act_Type_Raw, int> acts_time;
        const string configPath = "Config/config.tsv";

		private IEnumerator Start()
		{
			ConfigData confData = new ConfigData();
			confData.costs = null;
			confData.gives = null;
			string filepath = Path.Combine(Application.streamingAssetsPath, configPath);
			// On Android and iOS the file is read through WWW instead of File.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{ 
				if (!filepath.Contains("://"))
				{
					filepath = "file://" + filepath;
				}
				WWW www = new WWW(filepath);
				// Waits until the request completes, so parsing and loading happen on a later
				// frame.
				yield return www;
				confData = ConfigParser.GetConfigData(www.text);
				www.Dispose();
			}
			else
			{
				if (File.Exists(filepath))
				{
					confData = ConfigParser.GetConfigData(File.ReadAllText(filepath));
				}
			}
			// Costs must load before anything asks for times, because acts_time is built only
			// here.
			LoadCosts(confData.costs);
			LoadGives(confData.gives);
		}

        void LoadCosts(ODActionResourcesData data)
        {
			acts_costs = new Dictionary<Act_Type_Raw, ResourcesAmount>();
			acts_time = new Dictionary<Act_Type_Raw, int>();
			// Each row's name column is parsed into the enum and written back into a.type for
			// InitDictionary. A name that matches no member makes Enum.Parse throw, and a repeated
			// name makes Add throw.
			data.actions_resources.ForEach((ODActionResources a) => { a.type = (int)Enum.Parse(typeof(Act_Type_Raw), a.name); acts_time.Add((Act_Type_Raw)a.type, a.time); });
			InitDictionary(acts_costs, data);
		}

		void LoadGives(ODActionResourcesData data)
		{
			acts_gives = new Dictionary<Act_Type_Raw, ResourcesAmount>();
			// Same name-to-type step as LoadCosts, but the time column of gives rows is ignored.
			data.actions_resources.ForEach((ODActionResources a) => { a.type = (int)Enum.Parse(typeof(Act_Type_Raw), a.name); });
			InitDictionary(acts_gives, data);
		}

		/// <summary>
		/// Copies the eight resource columns of every row into a new ResourcesAmount under the
		/// row's type. A type that appears twice makes Add throw.
		/// </summary>
		void InitDictionary(Dictionary<Act_Type_Raw, ResourcesAmount> dict, ODActionResourcesData data)
		{
			dict.Clear();
			foreach (ODActionResources a in data.actions_resources)
			{
				ResourcesAmount res = new ResourcesAmount();
				res.food = a.food;
				res.wood = a.wood;
				res.stone = a.stone;
				res.gem = a.gem;
				res.worker = a.worker;
				res.fireman = a.fireman;
				res.wizard = a.wizard;
				res.humorist = a.humorist;
				dict.Add((Act_Type_Raw)a.type, res);
			}
		}

		/// <summary>
		/// Builds the enum member name as a string and parses it at the end. Level-based names take
		/// the last two characters of the ObjectType name. For example, a mill type whose name ends
		/// in "02" with Act_Obj_Build gives "act_build_" + "mill" + "02" = act_build_mill02.
		/// </summary>
		Act_Type_Raw getRawActType(ObjectType obj, ActionType act)
        {
			string ret = "act_";
            // Build and upgrade share the "act_build_" keys, so an upgrade is priced and timed by
            // the build entry of whatever type is passed in.
            if (act == ActionType.Act_Obj_Build || act == ActionType.Act_Obj_Upgrade)
            {
                ret += "build_";
                if (GameConsts.IsHouse(obj))
                {
                    ret += "worker_house";
                }
                else if (GameConsts.IsFiremanHouse(obj))
                {
                    ret += "fireman_house";
                }
                else if (GameConsts.IsWizardHouse(obj))
                {
                    ret += "wizard_house";
                }
                else if (GameConsts.IsHumoristHouse(obj))
                {
                    ret += "humorist_house";
                }
                else if (GameConsts.IsDevocote(obj))
                {
                    ret += "devocote";
                }
                else if (GameConsts.IsMill(obj))
                {
                    ret += "mill";
                }
                else if (GameConsts.IsMine(obj))
                {
                    ret += "mine";
                }
                else if (GameConsts.IsQuarry(obj))
                {
                    ret += "quarry";
                }
                else if (GameConsts.IsSawmill(obj))
                {
                    ret += "sawmill";
                }
                else if (GameConsts.IsFarm(obj))
                {
                    ret += "farm";
                }
                else if (GameConsts.IsDeadTree(obj))
                {
                    // Dead and garden trees replace the whole string, so the build_ prefix is
                    // discarded.
                    ret = "act_restore_tree";
                }
                else if (GameConsts.IsGardenTree(obj))
                {
                    // A garden tree's build is planting, and its upgrade is watering the seedbed.
                    if (act == ActionType.Act_Obj_Build)
                        ret = "act_plant_tree";
                    else if (act == ActionType.Act_Obj_Upgrade)
                        ret = "act_water_seedbed";
                }
                else
                {
                    // Returns early with a fixed member, skipping the suffix and the IsDefined
                    // check.
                    if (GameConsts.Sheepfold(obj))
                    {
                        return Act_Type_Raw.act_restore_sheepfold01;
                    }
                    // These special objects get a fixed full name with no level suffix. An object
                    // matched by no branch keeps "act_build_" plus a suffix, which normally names
                    // no member and ends as ACT_NONE.
                    if (GameConsts.IsStoneheadge(obj))
                    {
                        ret = "act_build_megalith";
                    }
                    else if (GameConsts.IsMagicTree(obj))
                    {
                        ret = "act_restore_big_tree";
                    }
                    else if (GameConsts.IsWaterColumn(obj) || GameConsts.IsWell(obj))
                    {
                        ret = "act_restore_well";
                    }
                    else if (GameConsts.IsBeeHives(obj))
                    {
                        ret = "act_restore_beehive";
                    }
                    else if (GameConsts.IsFishNet(obj))
                    {
                        ret = "act_restore_fishnet";
                    }
                    else if (GameConsts.IsTower(obj))
                    {
                        ret = "act_restore_signal_tower";
                    }
                    else if (GameConsts.IsWharf(obj))
                    {
                        ret = "act_restore_wharf";
                    }
                    else if (GameConsts.IsPortal(obj))
                    {
                        ret = "act_enable_portal";
                    }
                    else if (GameConsts.IsAltar(obj))
                    {
                        ret = "act_restore_altar";
                    }
                    else if (GameConsts.IsCableway(obj))
                    {
                        ret = "act_restore_cableway";
                    }
                    else if (GameConsts.IsStatue(obj))
                    {
                        ret = "act_restore_statue";
                    }
                    else if (GameConsts.IsCastle(obj))
                    {
                        ret = "act_restore_castle";
                    }
                }

                // The exclusion list mirrors the fixed-name branches above (farm included) so
                // those names are not given a two-character suffix. It must be kept in step with
                // them.
                if (!GameConsts.IsFarm(obj) && !GameConsts.IsDeadTree(obj) && !GameConsts.IsGardenTree(obj) && !GameConsts.IsStoneheadge(obj) && !GameConsts.IsMagicTree(obj) && !GameConsts.IsWaterColumn(obj) && !GameConsts.IsWell(obj) &&
                    !GameConsts.IsBeeHives(obj) && !GameConsts.IsFishNet(obj) && !GameConsts.IsTower(obj) && !GameConsts.IsWharf(obj) && !GameConsts.IsPortal(obj) && !GameConsts.IsAltar(obj) && !GameConsts.IsStatue(obj) && !GameConsts.IsCableway(obj) && !GameConsts.IsCastle(obj))
                {
                    string objName = obj.ToString();
                    ret += objName.Substring(objName.Length - 2, 2);
                }
            }
            else if (act == ActionType.Act_Res_Product)
            {
                // Production keys name the output resource, not the building. A quarry whose name
                // ends in "03" gives act_production_stone03.
                ret += "production_";
                if (GameConsts.IsMill(obj))
                {
                    ret += "food";
                }
                else if (GameConsts.IsSawmill(obj))
                {
                    ret += "wood";
                }
                else if (GameConsts.IsQuarry(obj))
                {
                    ret += "stone";
                }
                else if (GameConsts.IsMine(obj))
                {
                    ret += "gem";
                }
                else if (GameConsts.IsFarm(obj))
                {
                    ret += "farm";
                }
                // The suffix is appended for every object. An object matching no branch above
                // gives "act_production_" plus two characters, which usually resolves to ACT_NONE.
                string objName = obj.ToString();
                ret += objName.Substring(objName.Length - 2, 2);

            }
            else if (act == ActionType.Act_Res_Take)
            {
                // Gather keys have no level suffix; a food resource gives act_gather_food.
                ret += "gather_";
                if (GameConsts.IsFood(obj))
                {
                    ret += "food";
                }
                else if (GameConsts.IsWood(obj))
                {
                    ret += "wood";
                }
                else if (GameConsts.IsStone(obj))
                {
                    ret += "stone";
                }
                else if (GameConsts.IsGem(obj))
                {
                    ret += "gem";
                }
            }
            else if (act == ActionType.Act_Obst_Remove)
            {
                // Sleepyhead and troll obstacles map to fixed monster keys.
                if (GameConsts.IsObst_Sleepyhead(obj))
                {
                    ret = "act_kill_monster02";
                }
                else if (GameConsts.IsObst_Troll(obj))
                {
                    ret = "act_kill_monster04";
                }
                else if (GameConsts.IsObst_Waterlily(obj))
                {
                    // Appends to "act_", giving act_plant_waterlily.
                    ret += "plant_waterlily";
                }
                else
                { 
					ret += "remove_";
					if (GameConsts.IsObst_Bridge(obj))
					{
						ret += "bridge";
					}
					else if (GameConsts.IsObst_Stone(obj))
					{
						ret += "stone";
					}
					else if (GameConsts.IsObst_Wood(obj))
					{
						ret += "wood";
					}
					else if (GameConsts.IsObst_Swamp(obj))
					{
						ret += "swamp";
					}
					else if (GameConsts.IsObst_Pit(obj))
					{
						ret += "pit";
					}
                    else if (GameConsts.IsObst_Fern(obj))
                    {
                        ret += "fern";
                    }
                    // A stone obstacle whose name ends in "01" gives act_remove_stone01.
                    string objName = obj.ToString();
					ret += objName.Substring(objName.Length - 2, 2);
				}
			} else if (act == ActionType.Act_Obj_SpeedUpProduction)
            {
                ret += "speedup_production";
            }
			
			// Overrides whatever was built, using the enum member's own name as the string.
			if (act == ActionType.Act_Movable_Catch)
			{
				ret = "" + Act_Type_Raw.act_catch_sheep;
			}
			Act_Type_Raw ret_act_type = Act_Type_Raw.ACT_NONE;
			// IsDefined needs an exact, case-sensitive member name. An unmatched string yields
			// ACT_NONE instead of letting Enum.Parse throw.
			if (Enum.IsDefined(typeof(Act_Type_Raw), ret))
			{
				ret_act_type = (Act_Type_Raw)Enum.Parse(typeof(Act_Type_Raw), ret);
			}
			return ret_act_type;
		}

        /// <summary>
        /// Fixed prices for the listed types take precedence over the config. Any other type uses
        /// the build key, and a type with no config row gets a new ResourcesAmount with nothing
        /// added.
        /// </summary>
        public ResourcesAmount GetBuildingCost(ObjectType type)
        {
			ResourcesAmount amount = new ResourcesAmount();
            if (type == ObjectType.Obj_Well)
                return new ResourcesAmount() { food = 3, stone = 5, worker = 1 };
			if (type == ObjectType.Obj_big_portal)
				return new ResourcesAmount() { food = 7, gem = 5, stone = 5, worker = 2 };
			if (type == ObjectType.Obj_grandma_house)
				return new ResourcesAmount() { food = 10, stone = 5, wood = 15, worker = 3 };
			if (type == ObjectType.Obj_mushroom_house)
				return new ResourcesAmount() { food = 10, stone = 5, wood = 10, worker = 3 };
			if (type == ObjectType.Obj_final_house)
				return new ResourcesAmount() { food = 10, stone = 10, wood = 10, worker = 2 };
			if (type == ObjectType.Obj_Portal01 || type == ObjectType.Obj_Portal02)
				return new ResourcesAmount() { wizard = 1, gem = 3 };
			Act_Type_Raw actType = getRawActType(type, ActionType.Act_Obj_Build);
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
         }

        public ResourcesAmount GetMovableCatchCost()
		{
			// Fixed amount that does not come from the config.
			return new ResourcesAmount() { fireman = 1 };
		}

		public ResourcesAmount GetObstRemoveCost(ObjectType type)
		{
            // Movable obstacles have a fixed price of one worker.
            if (type == ObjectType.Obst_MovableObst)
                return new ResourcesAmount() { worker = 1 };
            ResourcesAmount amount = new ResourcesAmount();
			Act_Type_Raw actType = Act_Type_Raw.ACT_NONE;
			// Resources lying on the map are priced with their gather key; every other obstacle
			// uses its remove key.
			if (GameConsts.IsResource(type))
			{
				actType = getRawActType(type, ActionType.Act_Res_Take);
			} else
			{ 
				actType = getRawActType(type, ActionType.Act_Obst_Remove);
			}
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}

		public int GetProductionTime(ObjectType type)
		{
			Act_Type_Raw actType = getRawActType(type, ActionType.Act_Res_Product);
			// A missing key, ACT_NONE included, makes the indexer throw; the catch turns that into
			// a default of 1. GetActionTime returns 0 in the same case.
			try
			{
				return acts_time[actType];
			}
			catch (Exception)
			{
				return 1;
			}
		}

		public int GetActionTime(ObjectType type, ActionType action)
		{
			if (action == ActionType.Act_Obj_Upgrade)
			{
				// For these types the upgrade time is read from the build entry of the type that
				// GameConsts.GetUpgradeType returns. This matches how GetUpgradeCost picks its
				// key.
				if (GameConsts.IsProductionBuilding(type) || GameConsts.IsHouse(type) || GameConsts.IsFiremanHouse(type) || GameConsts.IsWizardHouse(type) || GameConsts.IsHumoristHouse(type))
				{
					type = GameConsts.GetUpgradeType(type);
				}
			}
			if (action == ActionType.Act_Obj_Build)
			{
				// Building a portal is likewise timed by the entry of its upgrade type.
				if (GameConsts.IsPortal(type))
				{
					type = GameConsts.GetUpgradeType(type);
				}
			}
			Act_Type_Raw actType = getRawActType(type, action);
			if (acts_time.ContainsKey(actType) )
				return acts_time[actType];
			return 0;
		}

		public ResourcesAmount GetAltarReward(ObjectType type)
		{
			// Starts from a new amount built from the altar's gives row; the indexer throws if the
			// config has no such row.
			ResourcesAmount ret = new ResourcesAmount(acts_gives[Act_Type_Raw.act_production_altar]);
			switch (type)
			{
				// Keeps only the resource matching the chosen type. Any other type keeps all four
				// resources of the row.
				case ObjectType.Res_Food: ret.gem = 0; ret.wood = 0; ret.stone = 0; break;
				case ObjectType.Res_Gem: ret.food = 0; ret.wood = 0; ret.stone = 0; break;
				case ObjectType.Res_Wood: ret.food = 0; ret.gem = 0; ret.stone = 0; break;
				case ObjectType.Res_Stone: ret.food = 0; ret.gem = 0; ret.wood = 0; break;
				default: break;
			}
			return ret;
		}

		public ResourcesAmount GetReward(ObjectType type, ActionType action)
		{
			ResourcesAmount amount = new ResourcesAmount();
			// Demolish returns the same amounts as build.
			if (action == ActionType.Act_Obj_Build || action == ActionType.Act_Obj_Demolish)
			{
				if (GameConsts.IsHouse(type))
				{
					// The unit count comes from the digit in the type's name: "2" gives 2, "3"
					// gives 3, otherwise 1. Because "2" is tested first, a name containing both
					// digits gets 2.
					amount.worker = 1;
					if (type.ToString().Contains("2"))
						amount.worker = 2;
					else if (type.ToString().Contains("3"))
						amount.worker = 3;
				} else if (GameConsts.IsFiremanHouse(type))
				{
					amount.fireman = 1; 
					if (type.ToString().Contains("2"))
						amount.fireman = 2;
					else if (type.ToString().Contains("3"))
						amount.fireman = 3;
				} else if (GameConsts.IsWizardHouse(type))
				{
					amount.wizard = 1;
					if (type.ToString().Contains("2"))
						amount.wizard = 2;
					else if (type.ToString().Contains("3"))
						amount.wizard = 3;
				}
				else if (GameConsts.IsHumoristHouse(type))
				{
					amount.humorist = 1;
					if (type.ToString().Contains("2"))
						amount.humorist = 2;
					else if (type.ToString().Contains("3"))
						amount.humorist = 3;
				}
				else
				{
					Act_Type_Raw actType = getRawActType(type, ActionType.Act_Obj_Build);
                    if (acts_gives.ContainsKey(actType))
						amount.AddResources(acts_gives[actType]);
				}
			} else if (action == ActionType.Act_Obst_Remove || action == ActionType.Act_Res_Take)
			{
				// A resource being removed as an obstacle is paid out as a gather, matching
				// GetObstRemoveCost.
				if (action == ActionType.Act_Obst_Remove && GameConsts.IsResource(type))
				{
					action = ActionType.Act_Res_Take;
				}
				Act_Type_Raw actType = getRawActType(type, action);
                if (acts_gives.ContainsKey(actType))
                    amount.AddResources(acts_gives[actType]);
            } else if (action == ActionType.Act_Res_Product ||action == ActionType.Act_Obj_Work)
			{
                // Work is paid from the same production key as Act_Res_Product.
                if (action == ActionType.Act_Obj_Work)
                    action = ActionType.Act_Res_Product;
                Act_Type_Raw actType = getRawActType(type, action);
                if (acts_gives.ContainsKey(actType))
                    amount.AddResources(acts_gives[actType]);
            }
			return amount;
        }

        public ResourcesAmount GetUpgradeCost(ObjectType type, int curLevel)
        {
            ResourcesAmount amount = new ResourcesAmount();
            // The key is the build entry of the next-level type. The config row wins, and the
            // fixed amounts below apply only when the config has no row for that key.
            type = GameConsts.GetUpgradeType(type);
            Act_Type_Raw actType = getRawActType(type, ActionType.Act_Obj_Upgrade);
            if (acts_costs.ContainsKey(actType))
                amount.AddResources(acts_costs[actType]);
			else if (type == ObjectType.Obj_devocote02)
				amount.AddResources(new ResourcesAmount() { worker = 1, food = 5, wood = 5 });
			else if (type == ObjectType.Obj_devocote03)
				amount.AddResources(new ResourcesAmount() { fireman = 1 });
			else if (type == ObjectType.Obj_Portal01 || type == ObjectType.Obj_Portal02)
				amount.AddResources(new ResourcesAmount() { food = 5, stone = 5 });
			else if (type == ObjectType.Obj_mushroom_house)
				amount.AddResources(new ResourcesAmount() { gem = 3, wizard = 3 });
			else if (type == ObjectType.Obj_final_house)
				amount.AddResources(new ResourcesAmount() { gem = 20, food = 20, wizard = 3 });
			return amount;
        }

        public ResourcesAmount GetTreeGrowCost()
        {
            ResourcesAmount amount = new ResourcesAmount();
            // Resolves to act_water_seedbed through the garden-tree branch.
            Act_Type_Raw actType = getRawActType(ObjectType.Obj_GardenTree, ActionType.Act_Obj_Upgrade);
            if (acts_costs.ContainsKey(actType))
                amount.AddResources(acts_costs[actType]);
            return amount;
        }

		public ResourcesAmount GetTreeRestoreCost()
		{
			ResourcesAmount amount = new ResourcesAmount();
			// Resolves to act_restore_tree through the dead-tree branch.
			Act_Type_Raw actType = getRawActType(ObjectType.Obj_DeadTree, ActionType.Act_Obj_Build);
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}

		public float GetStunCooldownTime()
		{
			// Checks acts_costs but reads acts_time. Both are filled from the same cost rows, so
			// the key is present in either both or neither.
			if (acts_costs.ContainsKey(Act_Type_Raw.act_stun_delay))
				return acts_time[Act_Type_Raw.act_stun_delay];
			return 0;
		}

		public ResourcesAmount GetGremlinKillCost()
		{
			ResourcesAmount amount = new ResourcesAmount();
			// The remaining getters use fixed keys and return a new ResourcesAmount with nothing
			// added when the config lacks the row.
			Act_Type_Raw actType = Act_Type_Raw.act_kill_monster01;
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}

		public ResourcesAmount GetSignalTowerBurnCost()
		{
			ResourcesAmount amount = new ResourcesAmount();
			Act_Type_Raw actType = Act_Type_Raw.act_burn_signal_fire;
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}

		public ResourcesAmount GetWaterlilyPlantCost()
		{
			ResourcesAmount amount = new ResourcesAmount();
			Act_Type_Raw actType = Act_Type_Raw.act_plant_waterlily;
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}

		public ResourcesAmount GetRemoveKrakenCost()
		{
			ResourcesAmount amount = new ResourcesAmount();
			Act_Type_Raw actType = Act_Type_Raw.act_kill_kraken;
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}
		public ResourcesAmount GetSpeedUpProductionCost()
		{
			ResourcesAmount amount = new ResourcesAmount();
			Act_Type_Raw actType = Act_Type_Raw.act_speedup_production;
			if (acts_costs.ContainsKey(actType))
				amount.AddResources(acts_costs[actType]);
			return amount;
		}

		/// <summary>
		/// Member names must equal both the config's name column and the strings getRawActType
		/// builds. ACT_NONE is the result for any unresolved name.
		/// </summary>
		enum Act_Type_Raw
		{
			ACT_NONE = 0,
			act_gather_food = 1,
			act_gather_wood = 2,
			act_gather_stone = 3,
			act_gather_gem = 4,
			act_remove_stone01 = 5,
			act_remove_stone02 = 6,
			act_remove_stone03 = 7,
			act_remove_wood01 = 8,
			act_remove_wood02 = 9,
			act_remove_wood03 = 10,
			act_remove_swamp01 = 11,
			act_remove_swamp02 = 12,
			act_remove_swamp03 = 13,
			act_remove_pit01 = 14,
			act_remove_pit02 = 15,
			act_remove_pit03 = 16,
			act_remove_bridge01 = 17,
			act_remove_bridge02 = 18,
			act_remove_bridge03 = 19,
			act_build_worker_house01 = 20,
			act_build_worker_house02 = 21,
			act_build_worker_house03 = 22,
			act_build_wizard_house01 = 23,
			act_build_wizard_house02 = 24,
			act_build_wizard_house03 = 25,
			act_build_fireman_house01 = 26,
			act_build_fireman_house02 = 27,
			act_build_fireman_house03 = 28,
			act_build_mill01 = 29,
			act_build_mill02 = 30,
			act_build_mill03 = 31,
			act_build_devocote01 = 32,
			act_build_devocote02 = 33,
			act_build_devocote03 = 34,
			act_build_sawmill01 = 35,
			act_build_sawmill02 = 36,
			act_build_sawmill03 = 37,
			act_build_quarry01 = 38,
			act_build_quarry02 = 39,
			act_build_quarry03 = 40,
			act_build_mine01 = 41,
			act_build_mine02 = 42,
			act_build_mine03 = 43,
			act_plant_tree = 44,
			act_restore_sheepfold01 = 45,
			act_restore_beehive = 46,
			act_enable_portal = 47,
			act_restore_wharf = 48,
			act_feed_fire = 49,
			act_restore_tree = 50,
			act_plant_waterlily = 51,
			act_build_megalith = 52,
			act_build_farm = 53,
			act_restore_signal_tower = 54,
			act_burn_signal_fire = 55,
			act_restore_lotus = 56,
			act_restore_altar = 57,
			act_plant_big_tree = 58,
			act_restore_well = 59,
			act_water_seedbed = 60,
			act_extinguish_building = 61,
			act_kill_monster01 = 62,
			act_kill_monster02 = 63,
			act_kill_monster03 = 64,
			act_open_big_lotus = 65,
			act_restore_big_tree = 66,
			act_production_food01 = 67,
			act_production_food02 = 68,
			act_production_food03 = 69,
			act_production_wood01 = 70,
			act_production_wood02 = 71,
			act_production_wood03 = 72,
			act_production_stone01 = 73,
			act_production_stone02 = 74,
			act_production_stone03 = 75,
			act_production_gem01 = 76,
			act_production_gem02 = 77,
			act_production_gem03 = 78,
			act_production_altar = 79,
			act_production_farm01 = 80,
			act_production_farm02 = 81,
			act_production_farm03 = 82,
			act_production_farm04 = 83,
			act_stun_delay = 84,
			act_remove_bridge04 = 85,
			act_restore_fishnet = 86,
			act_set_table = 87,
			act_turn_on_scene = 88,
			act_catch_sheep = 89,
			act_kill_kraken = 90,
			act_restore_statue = 91,
			act_kill_monster04 = 92,
			act_restore_cableway = 93,
			act_speedup_production = 94,
			act_build_humorist_house01 = 95,
			act_build_humorist_house02 = 96,
			act_build_humorist_house03 = 97,
			act_restore_castle = 98,
			act_remove_fern01 = 99,
		}
	}
}
