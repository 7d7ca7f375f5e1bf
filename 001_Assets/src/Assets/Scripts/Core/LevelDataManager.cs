/*
 * Describes the JSON layout of a level file and loads that data into the game's managers. The LD
 * classes are plain containers that Newtonsoft.Json fills by matching member names. Their
 * constructors create empty collections, so a section missing from the file leaves an empty list
 * or zeroed object. LevelDataManager's Start coroutine reads the file for Player.I.CurrentLevel.
 * LoadLevel then resets the managers, deserializes the text, grants starting resources and hands
 * each section to its manager, finishing with GameLogicManager.I.OnLevelStart. IsBuildingPresent
 * answers from the building counts in the start condition.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Holds the starting resources and, for each building line, a count that IsBuildingPresent
    /// reads as the highest pre-built level of that line. It also holds the list of boosts passed
    /// to BoostsManager.
    /// </summary>
    public class LDStartCondition
    {
        public LDStartCondition()
        {
            Clear();
        }

        public int food { get; set; }
        public int wood { get; set; }
        public int stone { get; set; }
        public int gem { get; set; }

        public int house01 { get; set; }
        public int devocote01 { get; set; }
        public int mill01 { get; set; }
        public int sawmill01 { get; set; }
        public int quarry01 { get; set; }
        public int mine01 { get; set; }
        public int barracks01 { get; set; }
        public int magichouse01 { get; set; }
        public int humoristhouse01 { get; set; }
        public List<int> availableBoosts { get; set; }

        /// <summary>
        /// availableBoosts gets a fresh list instead of being emptied. A list handed out earlier,
        /// for example to BoostsManager, is therefore left unchanged.
        /// </summary>
        public void Clear()
        {
            food = 0;
            wood = 0;
            stone = 0;
            gem = 0;

            house01 = 0;
            mill01 = 0;
            sawmill01 = 0;
            quarry01 = 0;
            mine01 = 0;
            barracks01 = 0;
            magichouse01 = 0;
            humoristhouse01 = 0;
            devocote01 = 0;

            availableBoosts = new List<int>();
        }
    }

    /// <summary>
    /// Holds four integers passed unchanged to TaskManager.I.LoadData; Clear zeroes all of them.
    /// </summary>
    public class LDEndCondition
    {
        public LDEndCondition()
        {
            Clear();
        }

        public int end_condition_total { get; set; }
        public int end_condition_amount03 { get; set; }
        public int end_condition_amount02 { get; set; }
        public int end_condition_amount01 { get; set; }

        public void Clear()
        {
            end_condition_total = 0;
            end_condition_amount03 = 0;
            end_condition_amount02 = 0;
            end_condition_amount01 = 0;
        }
    }

    public class LDTask
    {
        public LDTask()
        {
        }

        public int task_type { get; set; }
        public int task_amount { get; set; }
    }

    public class LDGridCell
    {
        public LDGridCell()
        {
        }

        public int cell_type { get; set; }
        public int cell_index { get; set; }
        public int index_i { get; set; }
        public int index_j { get; set; }
    }

    /// <summary>
    /// Path points are addressed by id. Each LDPathJoint stores two such ids, and both lists go
    /// together to PathGraph.I.LoadData.
    /// </summary>
    public class LDPathPoint
    {
        public LDPathPoint()
        {
        }

        public int id { get; set; }
        public float pos_x { get; set; }
        public float pos_y { get; set; }
    }

    public class LDPathJoint
    {
        public LDPathJoint()
        {
        }

        public int id { get; set; }
        public int point_id01 { get; set; }
        public int point_id02 { get; set; }
    }

    /// <summary>
    /// One placed object, handed to ObjectsManager.I.LoadData. object_pointId is an integer id, and
    /// payload and spawnPoint are read as given.
    /// </summary>
    public class LDObject
    {
        public LDObject()
        {
        }

        public int id { get; set; }
        public int type { get; set; }
        public float pos_x { get; set; }
        public float pos_y { get; set; }
        public int object_pointId { get; set; }
        public int additionalInfo_1 { get; set; }
        public int additionalInfo_2 { get; set; }
        public string payload { get; set; }
        public JsonVector3 spawnPoint { get; set; }
    }

    public class LDEnvObject
    {
        public LDEnvObject()
        {
        }

        public int id { get; set; }
        public int type { get; set; }
        public float pos_x { get; set; }
        public float pos_y { get; set; }
    }

    /// <summary>
    /// An enemy path step refers to a path point through globalPathPoint_id rather than holding a
    /// position of its own.
    /// </summary>
    public class LDEnemyPathPoint
    {
        public LDEnemyPathPoint()
        {
        }

        public int globalPathPoint_id { get; set; }
        public int delay { get; set; }
        public bool isOneShot { get; set; }
    }

    public class LDEnemyPath
    {
        public LDEnemyPath()
        {
            points = new List<LDEnemyPathPoint>();
        }

        public List<LDEnemyPathPoint> points { get; set; }
    }

    public class LDEnemyObjectToRemove
    {
        public LDEnemyObjectToRemove()
        {
        }

        public int obj_id { get; set; }
    }

    public class LDEnemyStartConditions
    {
        public LDEnemyStartConditions()
        {
            objectsToRemove = new List<LDEnemyObjectToRemove>();
        }

        public List<LDEnemyObjectToRemove> objectsToRemove { get; set; }
    }

    /// <summary>
    /// The constructor creates an empty path and conditions, so an entry without those sections
    /// still has non-null members.
    /// </summary>
    public class LDEnemyInfo
    {
        public LDEnemyInfo()
        {
            path = new LDEnemyPath();
            conditions = new LDEnemyStartConditions();
        }

        public int id { get; set; }
        public LDEnemyPath path { get; set; }
        public LDEnemyStartConditions conditions { get; set; }
        public int delay { get; set; }

        /// <summary>
        /// This is a public field rather than a property. Newtonsoft.Json reads public fields by
        /// default, so it is filled from the JSON as well.
        /// </summary>
        public int objectType;
    }

    public class LDLevel
    {
        /// <summary>
        /// Every member is created here, which lets Clear call into each of them on a freshly
        /// constructed level.
        /// </summary>
        public LDLevel()
        {
            start_condition = new LDStartCondition();
            end_condition = new LDEndCondition();
            level_tasks = new List<LDTask>();
            grid_cells = new List<LDGridCell>();
            path_points = new List<LDPathPoint>();
            path_joints = new List<LDPathJoint>();
            objects = new List<LDObject>();
            env_objects = new List<LDEnvObject>();
            enemies = new List<LDEnemyInfo>();
        }

        public LDStartCondition start_condition { get; set; }
        public LDEndCondition end_condition { get; set; }

        public List<LDTask> level_tasks { get; set; }
        public List<LDGridCell> grid_cells { get; set; }
        public List<LDPathPoint> path_points { get; set; }
        public List<LDPathJoint> path_joints { get; set; }
        public List<LDObject> objects { get; set; }
        public List<LDEnvObject> env_objects { get; set; }
        public List<LDEnemyInfo> enemies { get; set; }

        /// <summary>
        /// Empties the existing lists and nested objects in place rather than replacing them.
        /// </summary>
        public void Clear()
        {
            start_condition.Clear();
            end_condition.Clear();
            level_tasks.Clear();
            grid_cells.Clear();
            path_points.Clear();
            path_joints.Clear();
            objects.Clear();
            env_objects.Clear();
            enemies.Clear();
        }
    }

    public class LevelDataManager : wqLocalSingletonBehaviour<LevelDataManager>
    {

        /// <summary>
        /// Replaced by a new deserialized instance on every LoadLevel call.
        /// </summary>
        LDLevel levelData = new LDLevel();

        IEnumerator Start()
        {
            // Game time scale is set to 0 before the level file is read.
            AppTimer.I.gameTimeScale = 0;

            string filePath = string.Empty;
            string json = string.Empty;


            // The level number is zero-padded to two digits: level 7 reads Levels/level_07.txt,
            // and level 12 reads Levels/level_12.txt.
            filePath = Path.Combine(Application.streamingAssetsPath, "Levels/level_" + Player.I.CurrentLevel.ToString("D2") + ".txt");

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!filePath.Contains("://"))
                {
                    filePath = "file://" + filePath;
                }

                WWW www = new WWW(filePath);
                // The coroutine is suspended until the request finishes. The text is copied before
                // Dispose releases the request.
                yield return www;
                json = www.text;
                www.Dispose();
            }
            else
            {
                json = File.ReadAllText(filePath);
            }

            ClearLevel();

            levelData.Clear();
            LoadLevel(json);
        }

        /// <summary>
        /// Changes the level number and calls RestartLevel, which only clears ScheduleHelper's task
        /// list. This component reads a level file only in Start, or when LoadLevel is called
        /// directly.
        /// </summary>
        public void PrevLevel()
        {
            Player.I.CurrentLevel--;
            RestartLevel();
        }

        public void NextLevel()
        {
            Player.I.CurrentLevel++;
            RestartLevel();
        }

        public void RestartLevel()
        {
            ScheduleHelper.I.ClearTaskList();
        }

        /// <summary>
        /// The order matters. Managers are cleared first, including Player resources. Starting
        /// resources are then added, so they replace rather than add to leftovers from a previous
        /// level. Each manager gets its section, and GameLogicManager.I.OnLevelStart runs last,
        /// once every manager has its data.
        /// </summary>
        public void LoadLevel(string json)
        {
            ClearLevel();

            levelData.Clear();
            // Deserialization returns a new LDLevel. The Clear just before it affects only the
            // previous instance.
            levelData = JsonConvert.DeserializeObject<LDLevel>(json);

            InitStartParameters();

            TaskManager.I.LoadData(levelData.start_condition, levelData.end_condition, levelData.level_tasks);

            HexGrid.I.LoadData(levelData.grid_cells);
            EnvironmentManager.I.LoadData(levelData.env_objects);
            PathGraph.I.LoadData(levelData.path_points, levelData.path_joints);
            ObjectsManager.I.LoadData(levelData.objects);
            EnemyManager.I.LoadData(levelData.enemies);
            BoostsManager.I.LoadData(levelData.start_condition.availableBoosts);
            GameLogicManager.I.OnLevelStart();
        }

        private void ClearLevel()
        {
            Player.I.ResourcesHave.Clear();
            TaskManager.I.ClearAll();
            PathGraph.I.ClearAll();
            ObjectsManager.I.ClearAll();
            EnemyManager.I.ClearAll();
        }

        /// <summary>
        /// Only the four resource amounts are granted here. The building counts in the same start
        /// condition are read later by IsBuildingPresent.
        /// </summary>
        private void InitStartParameters()
        {
            ResourcesAmount addResources = new ResourcesAmount();
            addResources.food = levelData.start_condition.food;
            addResources.wood = levelData.start_condition.wood;
            addResources.stone = levelData.start_condition.stone;
            addResources.gem = levelData.start_condition.gem;

            Player.I.AddResources(addResources, null);
        }

        /// <summary>
        /// For a building line with start count n, levels 1 through n count as present. With
        /// house01 = 2, House01 and House02 return true and House03 returns false. Sheepfolds, the
        /// portal, and the second and third devocote levels are always true. Any type not listed
        /// returns false.
        /// </summary>
        public bool IsBuildingPresent(ObjectType objType)
        {
            switch (objType)
            {
                case ObjectType.Obj_Sheepfold01:
                case ObjectType.Obj_Sheepfold02:
                    return true;

                case ObjectType.Obj_Portal01:
                    return true;

                case ObjectType.Obj_House01:
                    return levelData.start_condition.house01 >= 1;
                case ObjectType.Obj_House02:
                    return levelData.start_condition.house01 >= 2;
                case ObjectType.Obj_House03:
                    return levelData.start_condition.house01 >= 3;

                case ObjectType.Obj_devocote01:
                    return levelData.start_condition.devocote01 >= 1;
                case ObjectType.Obj_devocote02:
                    return true; //это здания второго и третьего уровней строятся на месте ПЕРВОГО, ПОЭТОМУ их нужно зарегистрировать!!!
                case ObjectType.Obj_devocote03:
                    return true;

                case ObjectType.Obj_Mill01:
                    return levelData.start_condition.mill01 >= 1;
                case ObjectType.Obj_Mill02:
                    return levelData.start_condition.mill01 >= 2;
                case ObjectType.Obj_Mill03:
                    return levelData.start_condition.mill01 >= 3;

                case ObjectType.Obj_Sawmill01:
                    return levelData.start_condition.sawmill01 >= 1;
                case ObjectType.Obj_Sawmill02:
                    return levelData.start_condition.sawmill01 >= 2;
                case ObjectType.Obj_Sawmill03:
                    return levelData.start_condition.sawmill01 >= 3;

                case ObjectType.Obj_Quarry01:
                    return levelData.start_condition.quarry01 >= 1;
                case ObjectType.Obj_Quarry02:
                    return levelData.start_condition.quarry01 >= 2;
                case ObjectType.Obj_Quarry03:
                    return levelData.start_condition.quarry01 >= 3;

                case ObjectType.Obj_Mine01:
                    return levelData.start_condition.mine01 >= 1;
                case ObjectType.Obj_Mine02:
                    return levelData.start_condition.mine01 >= 2;
                case ObjectType.Obj_Mine03:
                    return levelData.start_condition.mine01 >= 3;

                case ObjectType.Obj_FiremanHouse01:
                    return levelData.start_condition.barracks01 >= 1;
                case ObjectType.Obj_FiremanHouse02:
                    return levelData.start_condition.barracks01 >= 2;
                case ObjectType.Obj_FiremanHouse03:
                    return levelData.start_condition.barracks01 >= 3;

                case ObjectType.Obj_WizardHouse01:
                    return levelData.start_condition.magichouse01 >= 1;
                case ObjectType.Obj_WizardHouse02:
                    return levelData.start_condition.magichouse01 >= 2;
                case ObjectType.Obj_WizardHouse03:
                    return levelData.start_condition.magichouse01 >= 3;

                case ObjectType.Obj_HumoristHouse01:
                    return levelData.start_condition.humoristhouse01 >= 1;
                case ObjectType.Obj_HumoristHouse02:
                    return levelData.start_condition.humoristhouse01 >= 2;
                case ObjectType.Obj_HumoristHouse03:
                    return levelData.start_condition.humoristhouse01 >= 3;
            }

            return false;
        }
    }
}
