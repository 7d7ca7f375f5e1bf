/*
 * Maps the game's enum values to fixed data: how long each action takes, which category an
 * ObjectType falls in, the next upgrade level of a building, and string keys for objects, tasks
 * and achievements. Everything is static and holds no state, so calls can be made in any order;
 * the only outside state read is Player.Instance and GameLogicManager.EXTRA_LEVEL_INDEX, for one
 * object type. The category tests build on each other: IsObstacle and IsProductionBuilding OR
 * together narrower tests. GetUpgradeType uses those tests to decide which types may be upgraded,
 * then derives the next type from the two-digit suffix of the enum member's name. The int
 * overloads cast their argument and forward to the enum versions, so integers with no matching
 * member fall to the default branch.
 */
namespace TimeManagerEngine
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    /// <summary>
    /// Static holder for lookup tables written as switch statements and boolean tests; nothing here
    /// is cached or mutated between calls.
    /// </summary>
    public static class GameConsts
    {
        /// <summary>
        /// Looks up a fixed duration per action kind, in whatever unit the caller's timer uses. Any
        /// action with no case, including an integer cast to ActionType with no matching member,
        /// falls to the default and gets 0, so a new ActionType takes no time until a case is added
        /// here.
        /// </summary>
        public static float GetActionTime(ActionType act)
        {
            switch (act)
            {
                // Build, upgrade, demolish and shower each return their own literal 5, so changing
                // one of them leaves the others as they are.
                case ActionType.Act_Obj_Build:
                    return 5f;

                case ActionType.Act_Obj_Upgrade:
                    return 5f;

                // Working an object and removing an obstacle share the middle value 3, between the
                // 0.1 resource pickup and the 5 of building.
                case ActionType.Act_Obj_Work:
                    return 3f;

                case ActionType.Act_Obj_Demolish:
                    return 5f;

                // Taking a resource is the shortest listed action: 0.1 is one fiftieth of the 5
                // used for building.
                case ActionType.Act_Res_Take:
                    return 0.1f;

                case ActionType.Act_Obst_Remove:
                    return 3f;

                // Speeding up production is the longest listed action: 20 is four times a build.
                case ActionType.Act_Obj_SpeedUpProduction:
                    return 20f;

                case ActionType.Act_Obj_Shower:
                    return 5f;

                // Zero for every other ActionType.
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// True only for the single Obj_BuildingPlace member.
        /// </summary>
        public static bool IsBuildingPlace(ObjectType objType)
        {
            return (objType == ObjectType.Obj_BuildingPlace);
        }

        /// <summary>
        /// Compares underlying enum values, so it matches every member whose value lies from
        /// Obj_House01 to Obj_House03 inclusive. It gives the same result as IsWorkerHouse only
        /// while those three are the only members in that value range; a member declared between
        /// them would also count as a house here.
        /// </summary>
        public static bool IsHouse(ObjectType objType)
        {
            return ((objType >= ObjectType.Obj_House01) && (objType <= ObjectType.Obj_House03));
        }

        /// <summary>
        /// Tests each of the three levels by equality rather than by range, so the result does not
        /// depend on the order in which the enum members are declared.
        /// </summary>
        public static bool IsFiremanHouse(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_FiremanHouse01) || ((objType == ObjectType.Obj_FiremanHouse02) || (objType == ObjectType.Obj_FiremanHouse03)));
        }

        /// <summary>
        /// Same three members as IsHouse, but tested one by one by equality.
        /// </summary>
        public static bool IsWorkerHouse(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_House01) || ((objType == ObjectType.Obj_House02) || (objType == ObjectType.Obj_House03)));
        }

        /// <summary>
        /// Three wizard levels, tested by equality like the fireman houses.
        /// </summary>
        public static bool IsWizardHouse(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_WizardHouse01) || ((objType == ObjectType.Obj_WizardHouse02) || (objType == ObjectType.Obj_WizardHouse03)));
        }

        public static bool IsHumoristHouse(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_HumoristHouse01) || ((objType == ObjectType.Obj_HumoristHouse02) || (objType == ObjectType.Obj_HumoristHouse03)));
        }

        /// <summary>
        /// Inclusive value range from Obj_devocote01 to Obj_devocote03, with the same dependence on
        /// declaration order as IsHouse.
        /// </summary>
        public static bool IsDevocote(ObjectType objType)
        {
            return ((objType >= ObjectType.Obj_devocote01) && (objType <= ObjectType.Obj_devocote03));
        }

        /// <summary>
        /// Matches two levels only, so GetUpgradeType can turn Obj_Sheepfold01 into Obj_Sheepfold02
        /// and returns Obj_None for level 02 unless an Obj_Sheepfold03 member exists.
        /// </summary>
        public static bool Sheepfold(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_Sheepfold01) || (objType == ObjectType.Obj_Sheepfold02));
        }

        /// <summary>
        /// True only for the single Obj_Sheep member; there are no numbered levels.
        /// </summary>
        public static bool Sheep(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Sheep);
        }

        public static bool IsMushroom(ObjectType objType)
        {
            return (objType == ObjectType.Obj_mushroom_house);
        }

        /// <summary>
        /// IsMill, IsSawmill, IsQuarry and IsMine all use inclusive value ranges over their 01 to
        /// 03 members, so each depends on those members being declared next to each other.
        /// </summary>
        public static bool IsMill(ObjectType objType)
        {
            return ((objType >= ObjectType.Obj_Mill01) && (objType <= ObjectType.Obj_Mill03));
        }

        public static bool IsSawmill(ObjectType objType)
        {
            return ((objType >= ObjectType.Obj_Sawmill01) && (objType <= ObjectType.Obj_Sawmill03));
        }

        public static bool IsQuarry(ObjectType objType)
        {
            return ((objType >= ObjectType.Obj_Quarry01) && (objType <= ObjectType.Obj_Quarry03));
        }

        public static bool IsMine(ObjectType objType)
        {
            return ((objType >= ObjectType.Obj_Mine01) && (objType <= ObjectType.Obj_Mine03));
        }

        /// <summary>
        /// Four farm members, tested by equality; GetUpgradeType sends every one of them to
        /// Obj_Farm01 rather than to a next level.
        /// </summary>
        public static bool IsFarm(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_Farm01) || ((objType == ObjectType.Obj_Farm02) || ((objType == ObjectType.Obj_Farm03) || (objType == ObjectType.Obj_Farm04))));
        }

        /// <summary>
        /// A type counts as an obstacle when any of nine narrower Obst tests matches or it is
        /// Obst_MovableObst. Obst_Bees has its own test, IsObst_Bees, and is not part of this set,
        /// so code that also needs bees must check them on its own.
        /// </summary>
        public static bool IsObstacle(ObjectType objType)
        {
            return (IsObst_Bridge(objType) || (IsObst_Pit(objType) || (IsObst_Stone(objType) || (IsObst_Swamp(objType) || (IsObst_Wood(objType) || (IsObst_Sleepyhead(objType) || (IsObst_Troll(objType) || (IsObst_Waterlily(objType) || (IsObst_Fern(objType) || (objType == ObjectType.Obst_MovableObst))))))))));
        }

        /// <summary>
        /// Decides by the member's name instead of by a list: any ObjectType member whose name
        /// begins with Res_ counts, including members added later. An integer cast to ObjectType
        /// with no matching member prints as digits and returns false. Renaming a member changes
        /// the result, and each call builds a new string.
        /// </summary>
        public static bool IsResource(ObjectType objType)
        {
            return objType.ToString().StartsWith("Res_");
        }

        /// <summary>
        /// IsFood, IsWood, IsStone and IsGem each test one resource member; these four are also the
        /// Res_ members that ObjectTypeToInfoName gives keys to.
        /// </summary>
        public static bool IsFood(ObjectType objType)
        {
            return (objType == ObjectType.Res_Food);
        }

        public static bool IsWood(ObjectType objType)
        {
            return (objType == ObjectType.Res_Wood);
        }

        public static bool IsStone(ObjectType objType)
        {
            return (objType == ObjectType.Res_Stone);
        }

        public static bool IsGem(ObjectType objType)
        {
            return (objType == ObjectType.Res_Gem);
        }

        /// <summary>
        /// Four bridge members, one more than the other numbered obstacles.
        /// </summary>
        public static bool IsObst_Bridge(ObjectType objType)
        {
            return ((objType == ObjectType.Obst_Bridge01) || ((objType == ObjectType.Obst_Bridge02) || ((objType == ObjectType.Obst_Bridge03) || (objType == ObjectType.Obst_Bridge04))));
        }

        /// <summary>
        /// Fern has a single member and is one of the nine tests OR-ed into IsObstacle.
        /// </summary>
        public static bool IsObst_Fern(ObjectType objType)
        {
            return (objType == ObjectType.Obst_Fern01);
        }

        /// <summary>
        /// Tests the same single member as IsWaterlily below; both return true only for
        /// Obst_Waterlily.
        /// </summary>
        public static bool IsObst_Waterlily(ObjectType objType)
        {
            return (objType == ObjectType.Obst_Waterlily);
        }

        /// <summary>
        /// Stone, wood, swamp and pit obstacles each have three levels, tested by equality.
        /// </summary>
        public static bool IsObst_Stone(ObjectType objType)
        {
            return ((objType == ObjectType.Obst_Stone01) || ((objType == ObjectType.Obst_Stone02) || (objType == ObjectType.Obst_Stone03)));
        }

        public static bool IsObst_Wood(ObjectType objType)
        {
            return ((objType == ObjectType.Obst_Wood01) || ((objType == ObjectType.Obst_Wood02) || (objType == ObjectType.Obst_Wood03)));
        }

        public static bool IsObst_Swamp(ObjectType objType)
        {
            return ((objType == ObjectType.Obst_Swamp01) || ((objType == ObjectType.Obst_Swamp02) || (objType == ObjectType.Obst_Swamp03)));
        }

        public static bool IsObst_Pit(ObjectType objType)
        {
            return ((objType == ObjectType.Obst_Pit01) || ((objType == ObjectType.Obst_Pit02) || (objType == ObjectType.Obst_Pit03)));
        }
        /// <summary>
        /// True only for Obj_DeadTree.
        /// </summary>
        public static bool IsDeadTree(ObjectType objType)
        {
            return (objType == ObjectType.Obj_DeadTree);
        }

        public static bool IsGrandmaHouse(ObjectType objType)
        {
            return (objType == ObjectType.Obj_grandma_house);
        }

        public static bool IsBigPortal(ObjectType objType)
        {
            return (objType == ObjectType.Obj_big_portal);
        }
        /// <summary>
        /// Like the single-member tests around it, each matches one enum value and takes no level
        /// into account.
        /// </summary>
        public static bool IsGardenTree(ObjectType objType)
        {
            return (objType == ObjectType.Obj_GardenTree);
        }

        public static bool IsStoneheadge(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Stoneheadge);
        }

        public static bool IsMagicTree(ObjectType objType)
        {
            return (objType == ObjectType.Obj_MagicTree);
        }

        /// <summary>
        /// Tests for the bee obstacle, which IsObstacle does not include.
        /// </summary>
        public static bool IsObst_Bees(ObjectType objType)
        {
            return (objType == ObjectType.Obst_Bees);
        }

        /// <summary>
        /// Checks the member spelled Obj_Behives.
        /// </summary>
        public static bool IsBeeHives(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Behives);
        }

        public static bool IsFishNet(ObjectType objType)
        {
            return (objType == ObjectType.Obj_FishNet);
        }

        public static bool IsTower(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Tower);
        }

        public static bool IsFinalHouse(ObjectType objType)
        {
            return (objType == ObjectType.Obj_final_house);
        }

        public static bool IsCastle(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Castle);
        }

        public static bool IsStatue(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Statue);
        }

        public static bool IsWharf(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Wharf);
        }

        /// <summary>
        /// Same test as IsObst_Waterlily.
        /// </summary>
        public static bool IsWaterlily(ObjectType objType)
        {
            return (objType == ObjectType.Obst_Waterlily);
        }

        /// <summary>
        /// Two portal levels; GetUpgradeType can turn Obj_Portal01 into Obj_Portal02.
        /// </summary>
        public static bool IsPortal(ObjectType objType)
        {
            return ((objType == ObjectType.Obj_Portal01) || (objType == ObjectType.Obj_Portal02));
        }

        public static bool IsCableway(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Cableway);
        }

        public static bool IsAltar(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Altar);
        }

        public static bool IsWaterColumn(ObjectType objType)
        {
            return (objType == ObjectType.Obj_WaterColumn);
        }
        public static bool IsWell(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Well);
        }

        /// <summary>
        /// A production building is a mill, mine, quarry or sawmill at any of their levels; farms
        /// are not included.
        /// </summary>
        public static bool IsProductionBuilding(ObjectType objType)
        {
            return (IsMill(objType) || (IsMine(objType) || (IsQuarry(objType) || IsSawmill(objType))));
        }

        public static bool IsHall(ObjectType objType)
        {
            return (objType == ObjectType.Obj_Hall);
        }

        /// <summary>
        /// IsGremlin and IsChest test members named with the kObject_Enemy_ prefix rather than Obj_
        /// or Obst_.
        /// </summary>
        public static bool IsGremlin(ObjectType objType)
        {
            return (objType == ObjectType.kObject_Enemy_Gremlin);
        }

        public static bool IsChest(ObjectType objType)
        {
            return (objType == ObjectType.kObject_Enemy_Chest);
        }

        /// <summary>
        /// Checks the member spelled Obst_Slepyhead.
        /// </summary>
        public static bool IsObst_Sleepyhead(ObjectType objType)
        {
            return (objType == ObjectType.Obst_Slepyhead);
        }

        /// <summary>
        /// True only for Obst_Troll.
        /// </summary>
        public static bool IsObst_Troll(ObjectType objType)
        {
            return (objType == ObjectType.Obst_Troll);
        }
        /// <summary>
        /// Returns the next level of a building by rewriting the last two characters of its enum
        /// name, or Obj_None when there is no next level. Farms are handled first and always give
        /// Obj_Farm01, whatever farm level is passed in.
        /// </summary>
        public static ObjectType GetUpgradeType(ObjectType type)
        {
            if (IsFarm(type))
            {
                return ObjectType.Obj_Farm01;
            }
            // Only worker, fireman, wizard and humorist houses, production buildings, devocotes,
            // portals and sheepfolds go on to the name-based step; obstacles, resources and every
            // other type return Obj_None here.
            if ((!IsHouse(type) && !IsFiremanHouse(type)) && (!IsWizardHouse(type) && (!IsProductionBuilding(type) && (!IsHumoristHouse(type) && (!IsDevocote(type) && (!IsPortal(type) && !Sheepfold(type)))))))
            {
                return ObjectType.Obj_None;
            }
            // The name is split into a two-character level suffix and the base before it:
            // Obj_Mill02 gives "02" and "Obj_Mill". Substring needs the name to have at least two
            // characters.
            string typeName = type.ToString();
            string levelText = typeName.Substring(typeName.Length - 2, 2);
            string baseName = typeName.Substring(0, typeName.Length - 2);
            int level = 0;
            // A suffix that does not parse as an integer returns Obj_None instead of building a
            // name from it.
            if (!int.TryParse(levelText, out level))
            {
                return ObjectType.Obj_None;
            }
            ObjectType upgradeType = ObjectType.Obj_None;
            // The level is incremented before formatting, and D2 pads it to two digits: Obj_Mill02
            // gives 3 and the name Obj_Mill03, and Obj_devocote01 gives Obj_devocote02.
            string upgradeName = baseName + (++level).ToString("D2");
            // The candidate name is checked against the enum's member names, case-sensitively,
            // before parsing. At the top level, such as Obj_Mill03 asking for Obj_Mill04, this
            // yields Obj_None when no such member exists instead of letting Enum.Parse throw.
            if (Enum.IsDefined(typeof(ObjectType), upgradeName))
            {
                upgradeType = (ObjectType) Enum.Parse(typeof(ObjectType), upgradeName);
            }
            return upgradeType;
        }

        /// <summary>
        /// Returns its argument unchanged; any integer comes back as passed, whether or not
        /// ObjectType has a member for it.
        /// </summary>
        public static int UpdateObjType(int oldObjType)
        {
            return oldObjType;
        }

        /// <summary>
        /// Maps an object type to a text key. Obj_BuildingPlace and every type without a case both
        /// give an empty string, so a caller cannot tell them apart by the result.
        /// </summary>
        public static string ObjectTypeToInfoName(ObjectType objType)
        {
            switch (objType)
            {
                case ObjectType.Obj_BuildingPlace:
                    return string.Empty;

                case ObjectType.Obj_Hall:
                    return "game_hnt_market";

                case ObjectType.Obj_House01:
                    return "game_hnt_build01_upgrade01";

                case ObjectType.Obj_House02:
                    return "game_hnt_build01_upgrade02";

                case ObjectType.Obj_House03:
                    return "game_hnt_build01_upgrade03";

                case ObjectType.Obj_WizardHouse01:
                    return "game_hnt_build02_upgrade01";

                case ObjectType.Obj_WizardHouse02:
                    return "game_hnt_build02_upgrade02";

                case ObjectType.Obj_WizardHouse03:
                    return "game_hnt_build02_upgrade03";

                case ObjectType.Obj_FiremanHouse01:
                    return "game_hnt_build03_upgrade01";

                case ObjectType.Obj_FiremanHouse02:
                    return "game_hnt_build03_upgrade02";

                case ObjectType.Obj_FiremanHouse03:
                    return "game_hnt_build03_upgrade03";

                // The three humorist house keys use the gnt prefix instead of hnt, so a search for
                // hnt keys will not find them.
                case ObjectType.Obj_HumoristHouse01:
                    return "game_gnt_build09_upgrade01";

                case ObjectType.Obj_HumoristHouse02:
                    return "game_gnt_build09_upgrade02";

                case ObjectType.Obj_HumoristHouse03:
                    return "game_gnt_build09_upgrade03";

                // Mill, sawmill, quarry and mine keys follow the same buildNN_upgradeNN pattern as
                // the houses, with the upgrade number equal to the member's level.
                case ObjectType.Obj_Mill01:
                    return "game_hnt_build04_upgrade01";

                case ObjectType.Obj_Mill02:
                    return "game_hnt_build04_upgrade02";

                case ObjectType.Obj_Mill03:
                    return "game_hnt_build04_upgrade03";

                // Levels 01 and 03 of the devocote return the same restore key, while level 02 has
                // its own key.
                case ObjectType.Obj_devocote01:
                    return "game_hnt_restore_pigeon";

                case ObjectType.Obj_devocote02:
                    return "game_hnt_populate_pigeon";

                case ObjectType.Obj_devocote03:
                    return "game_hnt_restore_pigeon";

                case ObjectType.Obj_Sawmill01:
                    return "game_hnt_build05_upgrade01";

                case ObjectType.Obj_Sawmill02:
                    return "game_hnt_build05_upgrade02";

                case ObjectType.Obj_Sawmill03:
                    return "game_hnt_build05_upgrade03";

                case ObjectType.Obj_Quarry01:
                    return "game_hnt_build06_upgrade01";

                case ObjectType.Obj_Quarry02:
                    return "game_hnt_build06_upgrade02";

                case ObjectType.Obj_Quarry03:
                    return "game_hnt_build06_upgrade03";

                case ObjectType.Obj_Mine01:
                    return "game_hnt_build07_upgrade01";

                case ObjectType.Obj_Mine02:
                    return "game_hnt_build07_upgrade02";

                case ObjectType.Obj_Mine03:
                    return "game_hnt_build07_upgrade03";

                // Farm01 uses an area key, while Farm02 to Farm04 use version keys numbered one
                // lower than their level: Farm02 maps to version01 and Farm04 to version03.
                case ObjectType.Obj_Farm01:
                    return "game_hnt_build_area08";

                case ObjectType.Obj_Farm02:
                    return "game_hnt_build08_version01";

                case ObjectType.Obj_Farm03:
                    return "game_hnt_build08_version02";

                case ObjectType.Obj_Farm04:
                    return "game_hnt_build08_version03";

                case ObjectType.Obj_DeadTree:
                    return "game_hnt_goal_object01";

                case ObjectType.Obj_GardenTree:
                    return "game_hnt_goal_object02";

                case ObjectType.Obj_Stoneheadge:
                    return "game_hnt_goal_object03";

                case ObjectType.Obj_WaterColumn:
                    return "game_hnt_goal_object04";

                case ObjectType.Obj_MagicTree:
                    return "game_hnt_goal_object05";

                case ObjectType.Obj_Behives:
                    return "game_hnt_goal_object06";

                // The only case that reads game state: the player's current level is compared with
                // GameLogicManager.EXTRA_LEVEL_INDEX. Levels below that index get the plain key,
                // and that index and above get the key with the ce suffix. The result can change
                // between calls as the player's level changes, and Player.Instance must be
                // available when this branch runs.
                case ObjectType.Obj_FishNet:
                    if (Player.Instance.CurrentLevel < GameLogicManager.EXTRA_LEVEL_INDEX)
                    {
                        return "game_hnt_goal_object07";
                    }
                    return "game_hnt_goal_object07ce";

                case ObjectType.Obj_Tower:
                    return "game_hnt_goal_object08";

                case ObjectType.Obj_Wharf:
                    return "game_hnt_goal_object11";

                // Portal01 and Portal02 each have their own key, although IsPortal treats both as
                // portals.
                case ObjectType.Obj_Portal01:
                    return "game_hnt_portal_grade";

                case ObjectType.Obj_Portal02:
                    return "game_hnt_portal";

                case ObjectType.Obj_big_portal:
                    return "game_hnt_big_portal";

                case ObjectType.Obj_grandma_house:
                    return "game_hnt_grandma_house";

                case ObjectType.Obj_mushroom_house:
                    return "game_hnt_mushroom";

                case ObjectType.Obj_final_house:
                    return "game_hnt_finalhouse";

                case ObjectType.Obj_Altar:
                    return "game_hnt_altar";

                case ObjectType.Obst_Waterlily:
                    return "game_hnt_obstacle07";

                case ObjectType.Obst_Bees:
                    return "game_hnt_obstacle05";

                // Stone and wood obstacle keys use resourceobstacle stems with an upgrade number
                // equal to the member's level.
                case ObjectType.Obst_Stone01:
                    return "game_hnt_resourceobstacle01_upgrade01";

                case ObjectType.Obst_Stone02:
                    return "game_hnt_resourceobstacle01_upgrade02";

                case ObjectType.Obst_Stone03:
                    return "game_hnt_resourceobstacle01_upgrade03";

                case ObjectType.Obst_Wood01:
                    return "game_hnt_resourceobstacle02_upgrade01";

                case ObjectType.Obst_Wood02:
                    return "game_hnt_resourceobstacle02_upgrade02";

                case ObjectType.Obst_Wood03:
                    return "game_hnt_resourceobstacle02_upgrade03";

                // Swamp and pit keys carry an _upgrade suffix, unlike the bridge keys below, which
                // use bare obstacle numbers.
                case ObjectType.Obst_Swamp01:
                    return "game_hnt_obstacle01_upgrade01";

                case ObjectType.Obst_Swamp02:
                    return "game_hnt_obstacle01_upgrade02";

                case ObjectType.Obst_Swamp03:
                    return "game_hnt_obstacle01_upgrade03";

                case ObjectType.Obst_Pit01:
                    return "game_hnt_obstacle02_upgrade01";

                case ObjectType.Obst_Pit02:
                    return "game_hnt_obstacle02_upgrade02";

                case ObjectType.Obst_Pit03:
                    return "game_hnt_obstacle02_upgrade03";

                // Bridge01 to Bridge04 map to obstacle01 to obstacle04 with no suffix.
                case ObjectType.Obst_Bridge01:
                    return "game_hnt_obstacle01";

                case ObjectType.Obst_Bridge02:
                    return "game_hnt_obstacle02";

                case ObjectType.Obst_Bridge03:
                    return "game_hnt_obstacle03";

                case ObjectType.Obst_Bridge04:
                    return "game_hnt_obstacle04";

                // Resource keys are numbered 01 to 04 in the order food, wood, stone, gem.
                case ObjectType.Res_Food:
                    return "game_hnt_resources01";

                case ObjectType.Res_Wood:
                    return "game_hnt_resources02";

                case ObjectType.Res_Stone:
                    return "game_hnt_resources03";

                case ObjectType.Res_Gem:
                    return "game_hnt_resources04";

                case ObjectType.Obj_Statue:
                    return "game_hnt_goal_object12";
                
                case ObjectType.Obj_Cableway:
                    return "game_hnt_monorail";

                case ObjectType.Obst_Troll:
                    return "game_hnt_obstacle08";

                case ObjectType.Obst_Slepyhead:
                    return "game_hnt_obstacle09";

                case ObjectType.Obj_Castle:
                    return "game_hnt_goal_object10";

                // MovableObst, Sheep, Sheepfold01 and Well use goal_object keys that do not follow
                // the 01 to 12 numbering of the others; Sheepfold02 has no case and gets an empty
                // string.
                case ObjectType.Obst_MovableObst:
                    return "game_hnt_goal_object1111";

                case ObjectType.Obj_Sheep:
                    return "game_hnt_goal_object666";

                case ObjectType.Obj_Sheepfold01:
                    return "game_hnt_goal_object667";

                case ObjectType.Obj_Well:
                    return "game_hnt_goal_object668";
                    
                // Empty string for any type without a case.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Casts without a range check; an integer with no TaskType member falls to the default of
        /// the enum overload and gives an empty string.
        /// </summary>
        public static string TaskToString(int task)
        {
            return TaskToString((TaskType) task);
        }
        /// <summary>
        /// Maps a task to a goal text key. Several tasks share a key, such as the three
        /// build_devocote levels, so a key cannot always be mapped back to a single task.
        /// </summary>
        public static string TaskToString(TaskType task)
        {
            switch (task)
            {
                case TaskType.gather_food:
                    return "goal_txt_goal01";

                case TaskType.gather_wood:
                    return "goal_txt_goal02";

                case TaskType.gather_stone:
                    return "goal_txt_goal03";

                case TaskType.gather_gem:
                    return "goal_txt_goal04";

                // Worker, wizard and fireman house tasks take consecutive keys in level order,
                // from goal05 to goal13.
                case TaskType.build_worker_house01:
                    return "goal_txt_goal05";

                case TaskType.build_worker_house02:
                    return "goal_txt_goal06";

                case TaskType.build_worker_house03:
                    return "goal_txt_goal07";

                case TaskType.build_wizard_house01:
                    return "goal_txt_goal08";

                case TaskType.build_wizard_house02:
                    return "goal_txt_goal09";

                case TaskType.build_wizard_house03:
                    return "goal_txt_goal10";

                case TaskType.build_fireman_house01:
                    return "goal_txt_goal11";

                case TaskType.build_fireman_house02:
                    return "goal_txt_goal12";

                case TaskType.build_fireman_house03:
                    return "goal_txt_goal13";

                case TaskType.build_mill01:
                    return "goal_txt_goal14";

                case TaskType.build_mill02:
                    return "goal_txt_goal15";

                case TaskType.build_mill03:
                    return "goal_txt_goal16";

                case TaskType.build_sawmill01:
                    return "goal_txt_goal17";

                case TaskType.build_sawmill02:
                    return "goal_txt_goal18";

                case TaskType.build_sawmill03:
                    return "goal_txt_goal19";

                case TaskType.build_quarry01:
                    return "goal_txt_goal20";

                case TaskType.build_quarry02:
                    return "goal_txt_goal21";

                case TaskType.build_quarry03:
                    return "goal_txt_goal22";

                case TaskType.build_mine01:
                    return "goal_txt_goal23";

                case TaskType.build_mine02:
                    return "goal_txt_goal24";

                case TaskType.build_mine03:
                    return "goal_txt_goal25";

                case TaskType.remove_stone:
                    return "goal_txt_goal26";

                case TaskType.remove_wood:
                    return "goal_txt_goal27";

                case TaskType.remove_swamp:
                    return "goal_txt_goal28";

                case TaskType.remove_pit:
                    return "goal_txt_goal29";

                case TaskType.build_bridge:
                    return "goal_txt_goal30";

                case TaskType.move_big_stone:
                    return "goal_txt_goal31";

                case TaskType.take_seed:
                    return "goal_txt_goal32";

                case TaskType.restore_beehive:
                    return "goal_txt_goal33";

                case TaskType.enable_portal:
                    return "goal_txt_goal34";

                case TaskType.restore_wharf:
                    return "goal_txt_goal35";

                case TaskType.feed_fire:
                    return "goal_txt_goal36";

                case TaskType.plant_tree:
                    return "goal_txt_goal37";

                case TaskType.plant_tree01:
                    return "goal_txt_goal38";

                case TaskType.plant_tree02:
                    return "goal_txt_goal39";

                case TaskType.plant_tree03:
                    return "goal_txt_goal40";

                case TaskType.plant_tree04:
                    return "goal_txt_goal41";

                case TaskType.plant_tree05:
                    return "goal_txt_goal42";

                case TaskType.plant_tree06:
                    return "goal_txt_goal43";

                case TaskType.plant_tree07:
                    return "goal_txt_goal44";

                case TaskType.restore_tree:
                    return "goal_txt_goal45";

                case TaskType.plant_waterlily:
                    return "goal_txt_goal46";

                case TaskType.build_megalith:
                    return "goal_txt_goal47";

                case TaskType.restore_farm:
                    return "goal_txt_goal48";

                case TaskType.burn_signal_fire:
                    return "goal_txt_goal49";

                // From restore_net on, the key numbers are one higher than the running count of
                // cases above.
                case TaskType.restore_net:
                    return "goal_txt_goal51";

                case TaskType.restore_lotus:
                    return "goal_txt_goal52";

                case TaskType.restore_altar:
                    return "goal_txt_goal53";

                case TaskType.plant_big_tree:
                    return "goal_txt_goal54";

                case TaskType.restore_well:
                    return "goal_txt_goal55";

                case TaskType.set_table:
                    return "goal_txt_goal56";

                // turn_on_scene and restore_castle both return goal57.
                case TaskType.turn_on_scene:
                    return "goal_txt_goal57";
                    
                // From here the keys are not in task order: build_statue is 60, build_cableway 61
                // and remove_troll 59.
                case TaskType.build_statue:
                    return "goal_txt_goal60";

                case TaskType.build_cableway:
                    return "goal_txt_goal61";

                case TaskType.remove_troll:
                    return "goal_txt_goal59";

                case TaskType.restore_castle:
                    return "goal_txt_goal57";
                    
                case TaskType.build_humorist_house01:
                    return "goal_txt_goal62";

                case TaskType.build_humorist_house02:
                    return "goal_txt_goal63";

                case TaskType.build_humorist_house03:
                    return "goal_txt_goal64";

                case TaskType.catch_sheep:
                    return "goal_txt_goal68";
                
                case TaskType.restore_sheepfold:
                    return "goal_txt_goal67";
                
                // All three build_devocote levels return goal66, whichever level is asked for.
                case TaskType.build_devocote03:
                    return "goal_txt_goal66";

                case TaskType.build_devocote01:
                    return "goal_txt_goal66";

                case TaskType.build_devocote02:
                    return "goal_txt_goal66";

                // The activate_well and grade_ tasks take consecutive keys from goal69 to goal75.
                case TaskType.activate_well:
                    return "goal_txt_goal69";
                
                case TaskType.grade_big_portal:
                    return "goal_txt_goal70";
                
                case TaskType.grade_grandma_house:
                    return "goal_txt_goal71";
                
                case TaskType.grade_mushroom_house:
                    return "goal_txt_goal72";
                
                case TaskType.grade_final_house:
                    return "goal_txt_goal73";
                
                case TaskType.grade_flower_altar:
                    return "goal_txt_goal74";
                
                case TaskType.grade_lighthouse:
                    return "goal_txt_goal75";
                
                // Empty string for any task without a case.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Casts without a range check; an integer with no AchievementType member gives two empty
        /// strings.
        /// </summary>
        public static void GetTrophieStrings(int type, out string title, out string body)
        {
            GetTrophieStrings((AchievementType) type, out title, out body);
        }

        /// <summary>
        /// Outputs a title key and a description key for an achievement. Both outs are set to empty
        /// before the switch, so they are assigned on every path, and a type without a case returns
        /// both empty.
        /// </summary>
        public static void GetTrophieStrings(AchievementType type, out string title, out string body)
        {
            title = string.Empty;
            body = string.Empty;
            switch (type)
            {
                // Each case sets both keys and returns at once; a case that set only one would
                // leave the other empty from the start of the method.
                case AchievementType.Sinker:
                    title = "achievements_txt_goal01_name";
                    body = "achievements_txt_goal01_description";
                    return;

                case AchievementType.Gardener:
                    title = "achievements_txt_goal02_name";
                    body = "achievements_txt_goal02_description";
                    return;

                case AchievementType.Builder:
                    title = "achievements_txt_goal03_name";
                    body = "achievements_txt_goal03_description";
                    return;

                case AchievementType.NatureUnity:
                    title = "achievements_txt_goal04_name";
                    body = "achievements_txt_goal04_description";
                    return;

                // The seven seed achievements use mission01 to mission07 keys in seed order.
                case AchievementType.FirstSeed:
                    title = "achievements_txt_mission01_name";
                    body = "achievements_txt_mission01_description";
                    return;

                case AchievementType.SecondSeed:
                    title = "achievements_txt_mission02_name";
                    body = "achievements_txt_mission02_description";
                    return;

                case AchievementType.ThirdSeed:
                    title = "achievements_txt_mission03_name";
                    body = "achievements_txt_mission03_description";
                    return;

                case AchievementType.FourthSeed:
                    title = "achievements_txt_mission04_name";
                    body = "achievements_txt_mission04_description";
                    return;

                case AchievementType.FifthSeed:
                    title = "achievements_txt_mission05_name";
                    body = "achievements_txt_mission05_description";
                    return;

                case AchievementType.SixthSeed:
                    title = "achievements_txt_mission06_name";
                    body = "achievements_txt_mission06_description";
                    return;

                case AchievementType.SeventhSeed:
                    title = "achievements_txt_mission07_name";
                    body = "achievements_txt_mission07_description";
                    return;

                case AchievementType.MusicLover:
                    title = "achievements_txt_goal05_name";
                    body = "achievements_txt_goal05_description";
                    return;

                case AchievementType.Pupil:
                    title = "achievements_txt_bonus01_name";
                    body = "achievements_txt_bonus01_description";
                    return;

                case AchievementType.TimeMasters:
                    title = "achievements_txt_bonus02_name";
                    body = "achievements_txt_bonus02_description";
                    return;

                case AchievementType.Architect:
                    title = "achievements_txt_goal06_name";
                    body = "achievements_txt_goal06_description";
                    return;

                case AchievementType.Lifeguard:
                    title = "achievements_txt_goal07_name";
                    body = "achievements_txt_goal07_description";
                    return;

                case AchievementType.Wizard:
                    title = "achievements_txt_goal08_name";
                    body = "achievements_txt_goal08_description";
                    return;

                case AchievementType.Boatman:
                    title = "achievements_txt_bonus03_name";
                    body = "achievements_txt_bonus03_description";
                    return;

                case AchievementType.FathersDaughter:
                    title = "achievements_txt_finishgame_name";
                    body = "achievements_txt_finishgame_description";
                    return;

                // The three Expert levels map to stars01 to stars03.
                case AchievementType.Expert01:
                    title = "achievements_txt_stars01_name";
                    body = "achievements_txt_stars01_description";
                    return;

                case AchievementType.Expert02:
                    title = "achievements_txt_stars02_name";
                    body = "achievements_txt_stars02_description";
                    return;

                case AchievementType.Expert03:
                    title = "achievements_txt_stars03_name";
                    body = "achievements_txt_stars03_description";
                    return;

                case AchievementType.AllTrophies:
                    title = "achievements_txt_alltrophies_name";
                    body = "achievements_txt_alltrophies_description";
                    return;

                // From here the title keys have no _name suffix, so title and body differ only by
                // _description.
                case AchievementType.Sheep:
                    title = "achievements_txt_sheep";
                    body = "achievements_txt_sheep_description";
                    return;

                case AchievementType.BigPortal:
                    title = "achievements_txt_big_portal";
                    body = "achievements_txt_big_portal_description";
                    return;

                case AchievementType.MovableObst:
                    title = "achievements_txt_brave_fireman";
                    body = "achievements_txt_brave_fireman_description";
                    return;

                case AchievementType.Fern:
                    title = "achievements_txt_fern";
                    body = "achievements_txt_fern_description";
                    return;

                case AchievementType.Mushroom:
                    title = "achievements_txt_mushroom";
                    body = "achievements_txt_mushroom_description";
                    return;

                // This title key has no txt_ segment, unlike its description key and the other
                // titles.
                case AchievementType.GardensofBabylon:
                    title = "achievements_gardenofbabylon";
                    body = "achievements_txt_gardenofbabylon_description";
                    return;

                case AchievementType.FlowerAltar:
                    title = "achievements_txt_floweraltar";
                    body = "achievements_txt_floweraltar_description";
                    return;

                case AchievementType.Lighthouse:
                    title = "achievements_txt_lighthouse";
                    body = "achievements_txt_lighthouse_description";
                    return;

                // Leaves both strings empty as set at the top.
                default:
                    return;
            }
        }
    }
}
