/*
 * Schedules and spawns the gremlins and chests described in level data. LoadData turns level
 * records into EnemyInfo entries and resolves their blocking objects and path points by id. Update
 * spawns each entry once its blocking objects are gone and its delay has elapsed in game time.
 * Spawned instances stay in enemyInstances until HandleEnemyDestroyed removes the entry from every
 * collection, so a destroyed enemy does not respawn. ClearAll resets everything and unsubscribes
 * from object destruction.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class EnemyManager : wqLocalSingletonBehaviour<EnemyManager>
    {	
        public event Action<Gremlin> gremlinWasCreated_event;
        public event Action gremlinWasDestroied_event;
        public event Action gremlinAchievement;
        public event Action<Chest> chestCreated_event;
        public event Action chestDestoyed;

        [Serializable]
        public class EnemyPathPoint
        {
            public PathPoint point;
            public int delay;
            public bool isOneShot;
        }

        [Serializable]
        public class EnemyPath
        {
            public List<EnemyPathPoint> points = new List<EnemyPathPoint>();
        }

        [Serializable]
        public class EnemyObjectToRemove
        {
            public BaseObject obj;
        }

        [Serializable]
        public class EnemyStartConditions
        {
            public List<EnemyObjectToRemove> objectsToRemove = new List<EnemyObjectToRemove>();
        }
        
        [Serializable]
        public class EnemyInfo
        {
            public int id;
            public ObjectType objectType;

            public EnemyPath path;
            public EnemyStartConditions conditions;

            public int delay;
            
            /// <summary>
            /// The default id comes from the hash code; LoadData overwrites it with the level's id.
            /// </summary>
            public EnemyInfo()
            {
                id = Mathf.Abs(GetHashCode());
                path = new EnemyPath();
                conditions = new EnemyStartConditions();
            }
        }

        /// <summary>
        /// Entries that are still waiting to spawn or are currently alive; an entry is removed only
        /// when its instance is destroyed.
        /// </summary>
        public List<EnemyInfo> enemies = new List<EnemyInfo>();
        public Dictionary<EnemyInfo, BaseMoveableObject> enemyInstances = new Dictionary<EnemyInfo, BaseMoveableObject>(); 
        /// <summary>
        /// Game seconds each eligible entry has accumulated toward its delay.
        /// </summary>
        Dictionary<EnemyInfo, float> delays = new Dictionary<EnemyInfo, float>();

        /// <summary>
        /// Clears every event so no subscriber is invoked or referenced after destruction.
        /// </summary>
        public override void OnDestroy()
        {
            gremlinWasCreated_event = null;
            gremlinWasDestroied_event = null;
            chestCreated_event = null;
            chestDestoyed = null;
            gremlinAchievement = null;
            
            base.OnDestroy();
        }

        public void ClearAll()
        {
            enemies.Clear();
            // Destroys live enemy objects before forgetting them, so none is left in the scene.
            enemyInstances.Values.Do(a => Destroy(a.gameObject));
            enemyInstances.Clear();

            delays.Clear();
            // Balances the subscription added in LoadData.
            GameLogicManager.Instance.event_beforeObjectDestroyed -= HandleObjectDestroyed;
        }

        public void LoadData(List<LDEnemyInfo> ldEnemies)
        {
            foreach (var ldEnemy in ldEnemies)
            {
                var enemyInfo = new EnemyInfo();

                enemyInfo.id = ldEnemy.id;
                enemyInfo.objectType = (ObjectType)ldEnemy.objectType;
                enemyInfo.delay = ldEnemy.delay;

                foreach (var ldObjToRemove in ldEnemy.conditions.objectsToRemove)
                {
                    var objectToRemove = new EnemyObjectToRemove();
                    // Ids are resolved during loading, so the objects and path points must already
                    // be loaded; Update later checks the stored references.
                    objectToRemove.obj = ObjectsManager.Instance.GetObjectById(ldObjToRemove.obj_id);
                    enemyInfo.conditions.objectsToRemove.Add(objectToRemove);
                }

                foreach (var ldPoint in ldEnemy.path.points)
                {
                    var pathPoint = new EnemyPathPoint();
                    pathPoint.delay = ldPoint.delay;
                    pathPoint.point = PathGraph.Instance.GetPathPointById(ldPoint.globalPathPoint_id);
                    pathPoint.isOneShot = ldPoint.isOneShot;

                    enemyInfo.path.points.Add(pathPoint);
                }
                
                // On every level except 12, each chest is kept with probability one half:
                // Random.Range with int bounds 0 and 2 returns 0 or 1.
                if (Player.I.CurrentLevel != 12 && enemyInfo.objectType == ObjectType.kObject_Enemy_Chest)
                {
                    if (UnityEngine.Random.Range(0,2) == 0)
                    {
                        Debug.LogWarning("Chest skipped");
                        continue;
                    }
                }

                enemies.Add(enemyInfo);
            }
            
            // From here on, any object about to be destroyed is removed from every entry's
            // blocking list.
            GameLogicManager.Instance.event_beforeObjectDestroyed += HandleObjectDestroyed;
        }

        void HandleObjectDestroyed(BaseObject obj)
        {
            enemies.Do(a =>
            {
                // Unblocks entries whose spawn waited on this object.
                a.conditions.objectsToRemove.RemoveAll(b => b.obj == obj);
            });
        }

        public void HandleEnemyDestroyed(BaseObject enemy, bool _giveAchievement = true)
        {
            if (enemy.IsGremlin)
            {
                // The info check ignores enemies not spawned through this manager, as well as
                // repeated calls.
                if (enemyInstances.ContainsKey((enemy as Gremlin).info))
                {
                    enemyInstances.Remove((enemy as Gremlin).info);
                    delays.Remove((enemy as Gremlin).info);
                    enemies.Remove((enemy as Gremlin).info);
                    if (gremlinWasDestroied_event != null)
                        gremlinWasDestroied_event();
                    
                    // Callers pass false to remove a gremlin without raising the achievement
                    // event.
                    if (_giveAchievement && gremlinAchievement != null)
                        gremlinAchievement();
                }
            }
            else if (enemy is Chest)
            {
                if (enemyInstances.ContainsKey((enemy as Chest).info))
                {
                    enemyInstances.Remove((enemy as Chest).info);
                    delays.Remove((enemy as Chest).info);
                    
                    enemies.Remove((enemy as Chest).info);
                    if (chestDestoyed != null)
                        chestDestoyed();
                }
            }   
        }

        private void Update()
        {
            // An entry is eligible when none of its blocking objects is still non-null, which also
            // covers an empty list and Unity objects already destroyed. Entries that already have
            // a live instance are dropped next.
            var canBeInstanced = enemies
                .Where(a => !a.conditions.objectsToRemove.Any(b => b.obj != null))
                .ToList();
            
            canBeInstanced.RemoveAll(a => enemyInstances.ContainsKey(a));
            
            foreach (var enemy in canBeInstanced)
            {
                if (!delays.ContainsKey(enemy))
                    delays.Add(enemy, 0f);

                // Example: a delay of 5 at scale 1 spawns after about 5 seconds of play; while the
                // game time scale is 0 the count does not grow.
                delays[enemy] += AppTimer.I.gameDTime;
                
                if (delays[enemy] >= enemy.delay)
                {
                    var prefab = ObjectsManager.I.GetPrefab(enemy.objectType);
                    var rootGO = Instantiate(prefab);
                    // The spawned object's type, its back-reference to the entry and its
                    // registration in enemyInstances are all set before the created event, so
                    // listeners see a fully linked enemy.
                    rootGO.GetComponent<BaseObject>().ObjectType = enemy.objectType;
                    
                    if (enemy.objectType == ObjectType.kObject_Enemy_Gremlin)
                    {
                        var gremlin = rootGO.GetComponent<Gremlin>();
                        gremlin.info = enemy;
                        gremlin.Init(enemy.objectType);
                        enemyInstances.Add(enemy, gremlin);
                        if (gremlinWasCreated_event != null)
                            gremlinWasCreated_event(gremlin);
                    }
                    else if (enemy.objectType == ObjectType.kObject_Enemy_Chest)
                    {
                        var chest = rootGO.GetComponent<Chest>();
                        chest.info = enemy;
                        chest.Init(enemy.objectType);
                        enemyInstances.Add(enemy, chest);
                        if (chestCreated_event != null)
                            chestCreated_event(chest);
                    }
                }
            }
        }
    }
}
