/*
 * Builds and tracks the map objects of a level. LoadData instantiates one prefab per saved record
 * under this transform, initialises it and files it into objectsList plus typed registries for
 * houses, halls, water columns, beehives and bees. GetPrefab maps an ObjectType to the prefab to
 * spawn, and on extra levels it first checks a separate override table. When an action completes,
 * HandleWorkFinished removes, restores, upgrades or replaces the object, and CreateBuilding swaps
 * in a new object that keeps the old position, ID and path point. Path queries find which houses
 * can reach an object and whether their combined workers meet a requirement.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.MapObjects;
using GnomesGarden.Objects.MapObjects;
using UnityEngine;

namespace TimeManagerEngine
{
    public class ObjectsManager : wqLocalSingletonBehaviour<ObjectsManager>
    {
        /// <summary>
        /// Master list of spawned objects. LoadData and CreateBuilding append to it,
        /// HandleWorkFinished removes from it, and GetObjectById and ClearAll read it.
        /// </summary>
        [HideInInspector] public List<BaseObject> objectsList = new List<BaseObject>();
        /// <summary>
        /// Emptied by ClearAll; nothing in this class adds to it.
        /// </summary>
        [HideInInspector] public List<Sheepfold> sheepFolds = new List<Sheepfold>();

        public GameObject prefab_baseObject;

        public GameObject prefab_worker;
        public GameObject prefab_fireman;
        public GameObject prefab_wizard;
        public GameObject prefab_humorist;

        /// <summary>
        /// GetPrefab indexes these family lists by the enum's integer value minus a fixed
        /// per-family offset. Their order must follow the ObjectType values, and each list needs an
        /// entry for every type in its family.
        /// </summary>
        public List<GameObject> prefabs_houses;
        public List<GameObject> prefabs_wizardHouses;
        public List<GameObject> prefabs_firemanHouses;
        public List<GameObject> prefabs_humoristHouses;
        public GameObject prefab_hall;

        public List<GameObject> prefabs_mills;
        public List<GameObject> prefabs_sawmills;
        public List<GameObject> prefabs_quarries;
        public List<GameObject> prefabs_mines;

        public List<GameObject> prefabs_sheepFold;
        public GameObject prefab_sheep;

        public List<GameObject> prefabs_devocotes;

        public GameObject prefab_hidden_object;

        public GameObject prefab_obstacle;
        public GameObject prefab_buildingArea;
        public GameObject prefab_farm;
        public GameObject prefab_deadTree;
        public GameObject prefab_gardenTree;
        public GameObject prefab_stoneHeadge;
        public GameObject prefab_waterColumn;
        public GameObject prefab_magicTree;
        public GameObject prefab_bees;
        public GameObject prefab_beehives;
        public GameObject prefab_fishnet;
        public GameObject prefab_tower;
        public GameObject prefab_wharf;
        public GameObject prefab_waterlily;
        public GameObject prefab_portal;
        public GameObject prefab_portal_destroyed;
        public GameObject prefab_altar;
        public GameObject prefab_castle;
        public GameObject prefab_kraken;
        public GameObject prefab_statue;
        public GameObject prefab_cableway;
        public GameObject prefab_fern;
        public GameObject movableObst;
        public GameObject prefab_gremlin;

        public GameObject prefab_chest;
        public GameObject prefab_sleepyhead;
        public GameObject prefab_troll;
        public GameObject prefab_well;
        public GameObject granma_house;
        public GameObject big_portal;

        public wqCustomClip clip_fog_alpha;
        public wqCustomClip clip_fog_scale;

        /// <summary>
        /// Extra-level replacements read by TryGetExtraLevelPrefab, using the same index offsets as
        /// the matching regular lists in GetPrefab.
        /// </summary>
        [SerializeField] private List<GameObject> druidCE = new List<GameObject>();
        [SerializeField] private List<GameObject> fireStationnCE = new List<GameObject>();
        [SerializeField] private List<GameObject> humorstHouseCE = new List<GameObject>();
        [SerializeField] private List<GameObject> millsCE = new List<GameObject>();
        [SerializeField] private List<GameObject> minesCE = new List<GameObject>();
        [SerializeField] private List<GameObject> quarriesCE = new List<GameObject>();
        [SerializeField] private List<GameObject> samnillsCE = new List<GameObject>();

        /// <summary>
        /// Single extra-level replacements returned by TryGetExtraLevelPrefab; flowerAltarCE is the
        /// one used for fish-net types.
        /// </summary>
        [Header("Collection edition")]
        [SerializeField] private GameObject flowerAltarCE;
        [SerializeField] private GameObject mushroomCE;
        [SerializeField] private GameObject finalHouseCE;
        [SerializeField] private GameObject towerCE;

        public List<House> housesList = new List<House>();
        public List<Fireman> firemans;

        public List<WaterColumn> waterColumnsList = new List<WaterColumn>();

        /// <summary>
        /// Both dictionaries are keyed by additionalInfo_2, which pairs a beehive with the bees
        /// obstacle that has the same value. When a beehive is built, the bees under its key are
        /// hidden and removed.
        /// </summary>
        public Dictionary<int, Beehives> beehivesList = new Dictionary<int, Beehives>();
        public Dictionary<int, Bees> beesList = new Dictionary<int, Bees>();

        public List<BaseMapObject> hallsList;

        /// <summary>
        /// Deinitialises and immediately destroys each object in objectsList, then empties
        /// objectsList and every typed registry so none keeps a reference to a destroyed object.
        /// DestroyImmediate removes each GameObject during the call rather than at the end of the
        /// frame.
        /// </summary>
        public void ClearAll()
        {
            foreach (var obj in objectsList)
            {
                obj.DeInit(false);
                DestroyImmediate(obj.gameObject);
            }

            objectsList.Clear();

            housesList.Clear();
            hallsList.Clear();
            sheepFolds.Clear();
            
            waterColumnsList.Clear();

            beehivesList.Clear();
            beesList.Clear();

            firemans.Clear();
        }

        /// <summary>
        /// Calls DeInit(false) on every registered house but leaves them in housesList and
        /// objectsList and does not destroy them.
        /// </summary>
        public void DeInitHouses()
        {
            foreach (var house in housesList)
                house.DeInit(false);
        }

        /// <summary>
        /// Spawns one object per record, in list order, as a child of this manager. Registries are
        /// appended to rather than reset, so loading again without ClearAll adds to the objects
        /// already present.
        /// </summary>
        public void LoadData(List<LDObject> objects)
        {
            var position = Vector3.zero;
            GameObject go;
            BaseObject obj;
            foreach (var o in objects)
            {
                position.x = o.pos_x;
                position.y = o.pos_y;
                // Depth follows height: z is the manager's z plus y times 0.000001. For example, y
                // = 250 adds 0.00025, so an object higher on the map gets a larger z than one
                // below it.
                position.z = transform.position.z + position.y * 0.000001f;
                
                // The record's type is overwritten with the value from GameConsts.UpdateObjType.
                // That normalised value then drives the prefab choice, Init and the registry
                // checks.
                o.type = GameConsts.UpdateObjType(o.type);

                GameObject prefab = GetPrefab((ObjectType) o.type);

                go = GameObject.Instantiate(prefab, position, Quaternion.identity);
                go.transform.parent = transform;

                // The prefab must carry a BaseObject component; ID, extra info, spawn point and
                // path point are all set before Init runs.
                obj = go.GetComponent<BaseObject>();

                obj.ObjectID = o.id;
                obj.additionalInfo_1 = o.additionalInfo_1;
                obj.additionalInfo_2 = o.additionalInfo_2;

                var type = (ObjectType) o.type;
                // Movable obstacles read their path from the payload as comma-separated integers,
                // so "3,7,12" gives [3, 7, 12]. int.Parse throws on an empty entry or non-numeric
                // text, and that aborts the rest of the load.
                if (type == ObjectType.Obst_MovableObst)
                {
                    var movObj = (MovableObstacle) obj;
                    movObj.info = new MovableObstacleInfo
                    {
                        path = o.payload.Split(',').Select(int.Parse).ToList(),
                        minDelay = 5f,
                    };
                }

                // A record without a spawn point gets Vector3.zero.
                if (o.spawnPoint != null)
                {
                    obj.spawnPoint = new Vector3(o.spawnPoint.x, o.spawnPoint.y, o.spawnPoint.z);
                }
                else
                {
                    obj.spawnPoint = Vector3.zero;
                }
                // The path point is looked up by the record's object_pointId.
                // GetHousesWithPathesTo uses it as this object's end of every route.
                obj.ObjectPathPoint = PathGraph.I.GetPathPointById(o.object_pointId);
                
                obj.Init((ObjectType) o.type);

                objectsList.Add(obj);

                // All four house families go into housesList and get InitWorkers(null); upgrades
                // instead pass the house being replaced.
                if (obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse || obj.IsHumoristHouse)
                {
                    housesList.Add(obj as House);
                    var house = obj as House;
                    if (house != null)
                    {
                        house.InitWorkers(null);
                    }
                    else
                    {
                        Debug.LogError($"{obj} isn't house");
                    }
                }

                // Wells are registered alongside water columns, matching HandleWorkFinished, which
                // also handles wells as WaterColumn.
                if (obj.IsWaterColumn || obj.ObjectType == ObjectType.Obj_Well)
                    waterColumnsList.Add(obj as WaterColumn);

                // Only the first beehive and the first bees with a given additionalInfo_2 are
                // registered. Later duplicates stay in objectsList but cannot be reached through
                // these dictionaries.
                if (obj.IsBeeHives && !beehivesList.ContainsKey(obj.additionalInfo_2))
                    beehivesList.Add(obj.additionalInfo_2, obj as Beehives);

                if (obj.IsObst_Bees && !beesList.ContainsKey(obj.additionalInfo_2))
                    beesList.Add(obj.additionalInfo_2, obj as Bees);

                if (obj.IsHall)
                {
                    hallsList.Add(obj as BaseMapObject);
                }
            }

        }

        /// <summary>
        /// Tests run in order and the first match wins; if nothing matches, the result is
        /// prefab_baseObject. On extra levels a non-null result from TryGetExtraLevelPrefab is
        /// returned first. Family lists are indexed by the integer value minus the family offset,
        /// so a mill type with value 13 would read prefabs_mills[1].
        /// </summary>
        public GameObject GetPrefab(ObjectType objType)
        {
            if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
            {
                var extraalLevelPrefab = TryGetExtraLevelPrefab(objType);
                if (extraalLevelPrefab != null)
                {
                    return extraalLevelPrefab;
                }
            }

            // Tested before the family checks, so the movable obstacle never reaches the generic
            // obstacle test below.
            if (objType == ObjectType.Obst_MovableObst)
            {
                return movableObst;
            }

            if (GameConsts.IsHall(objType))
                return prefab_hall;

            if (GameConsts.IsHouse(objType))
                return prefabs_houses[(int) objType - 3];

            if (GameConsts.IsWizardHouse(objType))
                return prefabs_wizardHouses[(int) objType - 6];

            if (GameConsts.IsFiremanHouse(objType))
                return prefabs_firemanHouses[(int) objType - 9];

            if (GameConsts.IsHumoristHouse(objType))
                return prefabs_humoristHouses[(int) objType - 70];

            if (GameConsts.IsDevocote(objType))
                return prefabs_devocotes[(int) objType - 76];

            // The four production families share one outer test. A production type that matches
            // none of them carries on to the later checks.
            if (GameConsts.IsProductionBuilding(objType))
            {
                if (GameConsts.IsMill(objType))
                    return prefabs_mills[(int) objType - 12];

                if (GameConsts.IsSawmill(objType))
                    return prefabs_sawmills[(int) objType - 15];

                if (GameConsts.IsQuarry(objType))
                    return prefabs_quarries[(int) objType - 18];

                if (GameConsts.IsMine(objType))
                    return prefabs_mines[(int) objType - 21];
            }

            if (GameConsts.Sheepfold(objType))
                return prefabs_sheepFold[(int) objType - 79];

            if (GameConsts.Sheep(objType))
                return prefab_sheep;

            if (GameConsts.IsFarm(objType))
                return prefab_farm;

            // Sleepyhead and troll are tested before the generic obstacle and resource check, so
            // they get their own prefabs even if that check would also match them.
            if (GameConsts.IsObst_Sleepyhead(objType))
                return prefab_sleepyhead;

            if (GameConsts.IsObst_Troll(objType))
                return prefab_troll;

            if (GameConsts.IsObstacle(objType) || GameConsts.IsResource(objType))
                return prefab_obstacle;

            if (objType == ObjectType.Obj_BuildingPlace)
                return prefab_buildingArea;

            if (GameConsts.IsDeadTree(objType))
                return prefab_deadTree;

            if (GameConsts.IsGardenTree(objType))
                return prefab_gardenTree;

            if (GameConsts.IsStoneheadge(objType))
                return prefab_stoneHeadge;

            if (GameConsts.IsMagicTree(objType))
                return prefab_magicTree;

            if (GameConsts.IsWaterColumn(objType))
                return prefab_waterColumn;

            if (GameConsts.IsWell(objType))
                return prefab_well;

            if (GameConsts.IsGrandmaHouse(objType))
                return granma_house;

            if (GameConsts.IsBigPortal(objType))
                return big_portal;

            if (GameConsts.IsObst_Bees(objType))
                return prefab_bees;

            if (GameConsts.IsBeeHives(objType))
                return prefab_beehives;

            if (GameConsts.IsFishNet(objType))
                return prefab_fishnet;

            if (GameConsts.IsTower(objType))
                return prefab_tower;

            if (GameConsts.IsCastle(objType))
                return prefab_castle;

            if (GameConsts.IsWharf(objType))
                return prefab_wharf;

            if (GameConsts.IsWaterlily(objType))
                return prefab_waterlily;

            // Obj_Portal01 uses the destroyed-portal prefab; every other portal type uses
            // prefab_portal.
            if (GameConsts.IsPortal(objType))
            {
                if (objType == ObjectType.Obj_Portal01)
                    return prefab_portal_destroyed;

                return prefab_portal;
            }

            if (GameConsts.IsCableway(objType))
                return prefab_cableway;

            if (GameConsts.IsAltar(objType))
            {
                return prefab_altar;
            }

            if (GameConsts.IsStatue(objType))
            {
                return prefab_statue;
            }

            if (objType == ObjectType.kObject_Enemy_Gremlin)
            {
                return prefab_gremlin;
            }

            if (objType == ObjectType.kObject_Enemy_Chest)
            {
                return prefab_chest;
            }

            if (objType == ObjectType.Obj_Hidden)
            {
                return prefab_hidden_object;
            }

            return prefab_baseObject;
        }

        /// <summary>
        /// Returns the extra-level replacement for the families that have one, using the same
        /// offsets as GetPrefab. Any other type returns null, so the caller falls back to the
        /// regular lookup. Unlike GetPrefab, the mill, mine, quarry and sawmill tests here are not
        /// wrapped in a production-building test.
        /// </summary>
        private GameObject TryGetExtraLevelPrefab(ObjectType objType)
        {
            if (GameConsts.IsWizardHouse(objType))
            {
                return druidCE[(int) objType - 6];
            }

            if (GameConsts.IsFiremanHouse(objType))
            {
                return fireStationnCE[(int)objType - 9];
            }

            if (GameConsts.IsHumoristHouse(objType))
            {
                return humorstHouseCE[(int) objType - 70];
            }

            if (GameConsts.IsMill(objType))
            {
                return millsCE[(int)objType - 12];
            }

            if (GameConsts.IsMine(objType))
            {
                return minesCE[(int) objType - 21];
            }

            if (GameConsts.IsQuarry(objType))
            {
                return quarriesCE[(int)objType - 18];
            }

            if (GameConsts.IsSawmill(objType))
            {
                return samnillsCE[(int)objType - 15];
            }

            if (GameConsts.IsFishNet(objType))
            {
                return flowerAltarCE;
            }

            if (GameConsts.IsFinalHouse(objType))
            {
                return finalHouseCE;
            }

            if (GameConsts.IsMushroom(objType))
            {
                return mushroomCE;
            }

            if (GameConsts.IsTower(objType))
            {
                return towerCE;
            }

            return null;
        }

        /// <summary>
        /// Maps each reachable house's path to that house; a null house list means every registered
        /// house. A house that is itself the target gets a one-point path of length 1 without a
        /// graph query. A path whose length is approximately PathPointToFind.PNT_NO_WAY counts as
        /// unreachable and is left out, so an empty result means no listed house can reach the
        /// target.
        /// </summary>
        private Dictionary<PathInfo, House> GetHousesWithPathesTo(
            BaseObject target, 
            List<House> houses, 
            bool ignoreObstacles = false)
        {
            Dictionary<PathInfo, House> rez = new Dictionary<PathInfo, House>();

            if (houses == null)
            {
                houses = housesList;
            }

            foreach (var house in houses)
            {
                PathInfo path = null;
                if (house == target)
                {
                    path = new PathInfo();
                    path.Add(target.ObjectPathPoint);
                    path.length = 1;
                }
                else
                {
                    path = PathGraph.I.CalculatePath(house.ObjectPathPoint, target.ObjectPathPoint, ignoreObstacles);
                }
                if (!Mathf.Approximately(path.length, PathPointToFind.PNT_NO_WAY))
                {
                    rez.Add(path, house);
                }
            }
            return rez;
        }

        /// <summary>
        /// For each requested worker type, filters housesList on workerType and merges the
        /// reachable houses into one dictionary keyed by path. An empty type list gives an empty
        /// result.
        /// </summary>
        public Dictionary<PathInfo, House> GetPathesToPerformAction(BaseObject objToWork, List<ResourceType> neededHouseTypes, bool ignoreObstacles)
        {
            var rez = new Dictionary<PathInfo, House>();
            using (var enumerator = neededHouseTypes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var curHouseType = enumerator.Current;
                    List<House> houses = housesList.Where(a => a.workerType == curHouseType).ToList();
                    var dict = GetHousesWithPathesTo(objToWork, houses, ignoreObstacles);
                    dict.Do(a =>
                    {
                       rez.Add(a.Key, a.Value);
                    });
                }
            }
            return rez;
        }

        /// <summary>
        /// Obstacles are respected here. Workers from every reachable house are summed per worker
        /// type, and IsEnoughWorkers compares those totals with the requested amounts. For example,
        /// two reachable houses of one type with 2 workers each contribute 4 to that type.
        /// </summary>
        public bool PathExists(BaseObject objToWork, ResourcesAmount workersAmount)
        {
            var houses = GetPathesToPerformAction(objToWork, workersAmount.WorkersTypes, false);

            ResourcesAmount workers = new ResourcesAmount();

            houses.Values.Do(a =>
            {
                workers[a.workerType] += a.workersCount;
            });

            return workers.IsEnoughWorkers(workersAmount);
        }

        /// <summary>
        /// Applies the outcome of a completed action to obj. The action checks are separate ifs
        /// rather than one else chain, so under Act_Obj_Work a farm, a portal, a high-gradable
        /// object and an inactive well each run their own block. The upgrade and build branches
        /// report the resulting object to AfterObjectCreated.
        /// </summary>
        public void HandleWorkFinished(BaseMapObject obj, ActionType action)
        {
            var reward = GameLogicManager.I.GetReward(action, obj);
            
            if (obj.IsHall && action == ActionType.Act_Res_Take)
            {
                reward = null;
            }
            else
            {
                reward = GameLogicManager.I.GetReward(action, obj);
            }
            
            // Removing an obstacle or taking a resource destroys the object, except for halls,
            // which stay. Ferns are announced through BeforeObjectDestroyed but are not
            // deinitialised. Other objects leave objectsList only when DeInit reports success.
            if (action == ActionType.Act_Obst_Remove || action == ActionType.Act_Res_Take)
            {
                if (!obj.IsHall)
                {
                    GameLogicManager.I.BeforeObjectDestroyed(obj);
                    if (!(obj.IsFern))
                    {
                        if (obj.DeInit(true, 0.1f))
                        {
                            objectsList.Remove(obj);
                        }
                    }
                }
            }

            if (action == ActionType.Act_Res_Take && !obj.IsHall && (obj as Obstacle).creator != ObjectType.Obj_None)
            {
                if ((obj as Obstacle).creator == ObjectType.Obj_Altar)
                {
                    reward = ObjectsDataManager.I.GetAltarReward(obj.ObjectType);
                }
                else
                {
                    reward = ObjectsDataManager.I.GetReward((obj as Obstacle).creator, ActionType.Act_Res_Product);
                }
            }

            // Demolition announces the removal and drops the object from housesList and
            // objectsList. It then puts a building place at the same position, with the same ID
            // and path point.
            if (action == ActionType.Act_Obj_Demolish)
            {
                GameLogicManager.I.BeforeObjectDestroyed(obj);

                if (obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse || obj.IsHumoristHouse)
                    housesList.Remove(obj as House);

                objectsList.Remove(obj);
                
                obj.DeInit();
                CreateBuilding(obj, ObjectType.Obj_BuildingPlace);
            }

            // Upgrades change farms, high-gradable objects and garden trees in place. Every other
            // type is replaced by the type that GameConsts.GetUpgradeType returns.
            if (action == ActionType.Act_Obj_Upgrade)
            {
                BaseMapObject placed = null;

                if (obj.IsFarm)
                {
                    placed = obj;
                    ((Farm)obj).Restore();
                }
                else
                    if (obj.IsBigPortal || obj.IsGrandmaHouse || obj.IsMushroom || obj.IsFinalBuilding)
                {
                    placed = obj;
                    ((HighGradableObject)obj).Upgrade();
                }
                else
                    if (obj.IsGardenTree)
                {
                    placed = obj;
                    ((GardenTree)obj).SetState(GardenTree.State.tree);
                }
                else
                {
                    // The old object is deinitialised and removed from objectsList before its
                    // replacement is created at its position.
                    ObjectType objType = GameConsts.GetUpgradeType(obj.ObjectType);

                    obj.DeInit(true);
                    objectsList.Remove(obj);

                    placed = CreateBuilding(obj, objType);

                    // These type checks read the old object. The new house takes over its workers
                    // through InitWorkers, and the old house is dropped from housesList, where
                    // CreateBuilding has already added the new one.
                    if (obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse || obj.IsHumoristHouse)
                    {
                        (placed as House).InitWorkers((obj as House));
                        housesList.Remove(obj as House);
                    }
                    else if (obj.IsMill || obj.IsMine || obj.IsSawmill || obj.IsQuarry)
                    {
                        // A production building passes on its spawn point and current product. The
                        // product is reparented so it follows the new building's transform.
                        var productionBuilding = (placed as ProductionBuilding);
                        productionBuilding.spawnPoint = obj.spawnPoint;
                        productionBuilding.product = (obj as ProductionBuilding).product;

                        if (productionBuilding.product != null)
                        {
                            productionBuilding.product.transform.parent = productionBuilding.transform;
                        }
                    }
                }

                GameLogicManager.I.AfterObjectCreated(placed);
            }

            // Building restores most special objects in place; any other object is handled as a
            // BuildingArea and replaced by its objToBuild type.
            if (action == ActionType.Act_Obj_Build)
            {
                BaseMapObject placed = null;

                if (obj.IsDeadTree)
                {
                    (obj as DeadTree).Restore();
                    placed = obj;
                }
                else
                if (obj.IsGardenTree)
                {
                    (obj as GardenTree).SetState(GardenTree.State.sprout);
                    placed = obj;
                }
                else
                if (obj.IsStoneheadge)
                {
                    (obj as Stoneheadge).Restore();
                    placed = obj;
                }
                else
                if (obj.IsMagicTree)
                {
                    (obj as MagicTree).Restore();
                    placed = obj;
                }
                else
                if (obj.IsWaterColumn || obj.ObjectType == ObjectType.Obj_Well)
                {
                    (obj as WaterColumn).Restore();
                    placed = obj;
                }
                else
                if (obj.IsBeeHives)
                {
                    (obj as Beehives).Restore();
                    placed = obj;
                    // Building a beehive hides the bees that share its additionalInfo_2 key and
                    // removes them from objectsList once their DeInit succeeds; the bees stay in
                    // beesList.
                    if (beesList.ContainsKey(obj.additionalInfo_2))
                    {
                        beesList[obj.additionalInfo_2].HideBees();
                        if (beesList[obj.additionalInfo_2].DeInit(true, 0.5f))
                        {
                            objectsList.Remove(beesList[obj.additionalInfo_2]);
                        }
                    }
                }
                else
                if (obj.IsFishNet)
                {
                    (obj as FishNet).Restore();
                    placed = obj;
                }
                else
                if (obj.IsTower)
                {
                    (obj as Tower).Restore();
                    placed = obj;
                }
                else
                if (obj.IsWharf)
                {
                    (obj as Wharf).Restore();
                    placed = obj;
                }
                else
                if (obj.IsPortal)
                {
                    (obj as Portal).NextStep();
                    placed = obj;
                }
                else
                if (obj.IsCableway)
                {
                    (obj as Cableway).Restore();
                    placed = obj;
                }
                else
                if (obj.IsAltar)
                {
                    (obj as Altar).Restore();
                    placed = obj;
                }
                else
                if (obj.IsStatue)
                {
                    (obj as Statue).Restore();
                    placed = obj;
                }
                else
                if (obj.IsCastle)
                {
                    (obj as Castle).Restore();
                    placed = obj;
                }
                else
                if (obj.IsGrandmaHouse || obj.IsBigPortal || obj.IsMushroom || obj.IsFinalBuilding)
                {
                    (obj as HighGradableObject).Upgrade();
                    placed = obj;
                }
                else
                {
                    // Here obj is read as a BuildingArea, whose objToBuild names the type to
                    // create. The spawn point is copied afterwards because CreateBuilding does not
                    // copy it.
                    ObjectType objType = (obj as BuildingArea).objToBuild;

                    obj.DeInit(true, 0);
                    objectsList.Remove(obj);

                    placed = CreateBuilding(obj, objType);
                    placed.spawnPoint = obj.spawnPoint;

                    if (placed.IsHouse || placed.IsFiremanHouse || placed.IsWizardHouse || placed.IsHumoristHouse)
                    {
                        (placed as House).InitWorkers((obj as House));
                        reward = null;
                    }
                }

                GameLogicManager.I.AfterObjectCreated(placed);
            }

            // Working a farm advances its state and then runs InitFarm again.
            if (action == ActionType.Act_Obj_Work)
            {
                if (obj.IsFarm)
                {
                    Farm farm = (obj as Farm);

                    farm.NextState();

                    (obj as Farm).InitFarm();
                }
            }

            // Working a portal advances it one step, the same call the build branch makes.
            if (action == ActionType.Act_Obj_Work && obj.IsPortal)
            {
                Portal p = (Portal)obj;

                p.NextStep();
            }

            if (action == ActionType.Act_Obj_Work)
            {
                if (obj.IsBigPortal || obj.IsGrandmaHouse || obj.IsMushroom || obj.IsFinalBuilding)
                {
                    ((HighGradableObject)obj).Upgrade();
                }
            }

            if (action == ActionType.Act_Obj_Work && obj.UnactiveWell)
            {
                ((WaterColumn)obj).Activate();
                reward = null;
            }
        }

        public void HandleWorkStarted(BaseMapObject obj, ActionType action)
        {
            if (action == ActionType.Act_Obj_Upgrade || action == ActionType.Act_Obj_Build)
            {
                if (obj.IsDeadTree || obj.IsFarm)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Instantiates the prefab for objType at insteadOf's position, z included, and copies its
        /// ObjectID and path point before Init. Among the typed registries only housesList is
        /// updated, so callers handle spawn points, workers and any other registry. The result is
        /// null if the new component is not a BaseMapObject.
        /// </summary>
        private BaseMapObject CreateBuilding(BaseObject insteadOf, ObjectType objType)
        {
            GameObject prefab = GetPrefab(objType);

            GameObject go = GameObject.Instantiate(prefab, insteadOf.transform.position, Quaternion.identity);
            go.transform.parent = transform;

            var obj = go.GetComponent<BaseObject>();

            obj.ObjectID = insteadOf.ObjectID;
            obj.ObjectPathPoint = insteadOf.ObjectPathPoint;

            obj.Init(objType);

            objectsList.Add(obj);

            if (GameConsts.IsHouse(objType) || GameConsts.IsFiremanHouse(objType) || GameConsts.IsWizardHouse(objType) || GameConsts.IsHumoristHouse(objType))
            {
                housesList.Add(obj as House);
            }

            return obj as BaseMapObject;
        }

        #region BUTTONS HANDLERS

        /// <summary>
        /// Clicking the background clears the current selection in GameLogicManager.
        /// </summary>
        void OnBGColliderClicked()
        {
            GameLogicManager.I.ResetSelectedObject();
        }
        #endregion

        /// <summary>
        /// Linear search over objectsList. It returns null when no object has the ID, and the first
        /// match when several share it.
        /// </summary>
        public BaseObject GetObjectById(int id)
        {
            return objectsList.FirstOrDefault(a => a.ObjectID == id);
        }
    }
}
