/*
 * Common base for map objects. It holds the tk2d sprite and atlas, the object type, two integer
 * parameters whose meaning depends on the type, and the path point the object stands on. Init
 * stores the type, switches to the atlas for the current world, picks a sprite from the type and
 * parameters, and adds a fake work point at the object's origin. DeInit removes the object from
 * its path point. It then either gives an obstacle its cleared look and keeps the object, or
 * schedules destruction. Most Is… properties just pass the type to GameConsts.
 */
using UnityEngine;
using TimeManagerEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.MapObjects;

/// <summary>
/// Maps an additionalInfo_1 value (index) to a sprite name; HiddenObject looks up its sprite this
/// way.
/// </summary>
[System.Serializable]
public class HiddenSprite
{
    public int index;
    public string spriteName;
}

namespace TimeManagerEngine
{
    public class BaseObject : MonoBehaviour
    {
        #region public vars
        [Header("BaseObject Fields")]
        public List<WorldSprite> WorldSprites = new List<WorldSprite>();
        public tk2dSpriteCollectionData objectsAtlas;
        public tk2dBaseSprite spriteObject;
        public tk2dUIItem uiItem;

        private int m_RewardMultiplier = 1;
        public int RewardMultiplier
        {
            get { return m_RewardMultiplier; }
            set
            {
                // Zero or negative values are stored as 1, so the multiplier is always at least 1.
                if (value <= 0) value = 1;
                m_RewardMultiplier = value;
            }
        }
        protected int objectID;
        public int ObjectID
        {
            get { return objectID; }
            set { objectID = value; }
        }

        [SerializeField]
        protected ObjectType objectType;
        public ObjectType ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        /// <summary>
        /// Meaning depends on the type. In the sprite names it selects the bridge side, portal
        /// state, well destruction or dead-tree variant.
        /// </summary>
        [HideInInspector]
        public int additionalInfo_1;
        [HideInInspector]
        public int additionalInfo_2;

        public Vector3 spawnPoint;
        protected PathPoint objectPathPoint;
        public PathPoint ObjectPathPoint
        {
            get
            {
                return objectPathPoint;
            }
            set
            {
                // OnPathPointChanged fires only when the reference changes, but registration below
                // runs on every set, and Contains keeps the list free of duplicates. The previous
                // point's list is not updated here; removal happens in DeInit.
                if (objectPathPoint != value)
                {
                    objectPathPoint = value;
                    OnPathPointChanged();
                }
                if (objectPathPoint != null)
                {
                    if (!ObjectPathPoint.PointObjects.Contains(this))
                    {
                        objectPathPoint.PointObjects.Add(this);
                    }
                }
            }
        }

        [System.NonSerialized]
        public ActionType currentAction_passive;

        public WorkPoint fakeWorkPoint;
        #endregion

        /// <summary>
        /// Hook for subclasses. It is called after the new point is stored and before the object is
        /// added to that point's PointObjects.
        /// </summary>
        protected virtual void OnPathPointChanged()
        {
        }

        #region public methods
        /// <summary>
        /// Reinitializes the atlas for right world.
        /// </summary>
        protected virtual void ReInitAtlasForCurrentWorld()
        {
            var data = WorldSprites.Find(p => p.worldId == WorldUtils.ActualWorld);
            if (data != null)
            {
                objectsAtlas = data.collection;
                // The sprite is rebuilt only when its collection actually differs, which avoids a
                // rebuild on every Init.
                if (spriteObject != null && spriteObject.Collection != objectsAtlas)
                {
                    spriteObject.Collection = objectsAtlas;
                    spriteObject.Build();
                }
            }
        }

        /// <summary>
        /// Sets the initial sprite.
        /// </summary>
        protected virtual void SetInitialSprite()
        {
            string spriteName = GetSpriteName(objectType, additionalInfo_1, additionalInfo_2);
            // Types unknown to GetSpriteName give an empty name, and the sprite already set on the
            // object is kept.
            if (!string.IsNullOrEmpty(spriteName))
            {
                spriteObject.SetSprite(objectsAtlas, spriteName);
            }
        }

        public virtual void Init(ObjectType objType)
        {
            objectType = objType;
            ReInitAtlasForCurrentWorld();
            // Obj_None objects only mark a position, so their renderer is hidden. Both branches
            // assume a Renderer component is present.
            if (objType == ObjectType.Obj_None)
            {
                // path object is a positional object
                GetComponent<Renderer>().enabled = false;
            }
            else if (spriteObject != null)
            {
                SetInitialSprite();
                GetComponent<Renderer>().enabled = true;
            }

            // Each Init adds another child GameObject as the fake work point's visual, placed at
            // the object's own position.
            fakeWorkPoint = new WorkPoint();
            fakeWorkPoint.visualPoint = new GameObject("fakeWorkPoint").transform;
            fakeWorkPoint.visualPoint.parent = transform;
            fakeWorkPoint.visualPoint.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Returns true only when destruction was scheduled, or when gameObject is already null.
        /// The obstacle branches return false and leave the object in place with its cleared look.
        /// </summary>
        public virtual bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            // A waterlily with additionalInfo_1 == 1 stays registered on its path point, because
            // its first DeInit only reverts it to the other form. Every other object is
            // unregistered.
            if (!GameConsts.IsObst_Waterlily(objectType) || additionalInfo_1 != 1)
            {
                if (objectPathPoint != null)
                {
                    objectPathPoint.PointObjects.Remove(this);
                }
            }
            if (GameConsts.Sheep(objectType))
            {
                if (objectPathPoint != null)
                {
                    objectPathPoint.PointObjects.Remove(this);
                }
            }
            if (GameConsts.IsObst_Troll(objectType))
            {
                TaskManager.Instance.OnTrollDestroy();
            }
            // Obstacle
            if (GameConsts.IsObst_Bridge(objectType))
            {
                // bridge
                spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name.Replace("_broken", string.Empty));
                // The bridge sprite drops its "_broken" suffix, for example
                // obst_bridge02_left_broken becomes obst_bridge02_left. The collider is turned off
                // so the cleared obstacle no longer takes physics hits or raycasts.
                gameObject.GetComponent<Collider>().enabled = false;
            }
            else if (GameConsts.IsObst_Pit(objectType))
            {
                // pit
                spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name + "_engulf");
                // The pit and swamp branches append a suffix to the current sprite name instead of
                // choosing a new name.
                gameObject.GetComponent<Collider>().enabled = false;
            }
            else if (GameConsts.IsObst_Swamp(objectType))
            {
                spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name + "_bridge");
                gameObject.GetComponent<Collider>().enabled = false;
            }
            else if (GameConsts.IsObst_Waterlily(objectType))
            {
                // kraken
                if (additionalInfo_1 == 1)
                {
                    // Fire kraken
                    additionalInfo_1 = 0;
                    // Resetting additionalInfo_1 to 0 means a later DeInit takes the other branch,
                    // which plays a plant animation. In this branch the collider stays enabled.
                    GetComponent<MeshRenderer>().enabled = true;
                    Destroy(transform.Find("kraken").gameObject);
                }
                else
                {
                    // Wind kraken
                    var deadSpriteAnimator = gameObject.GetComponent<tk2dSpriteAnimator>();
                    // The integer Random.Range excludes 4, so one of plant1, plant2 or plant3 is
                    // played.
                    deadSpriteAnimator.Play("plant" + Random.Range(1, 4));
                    gameObject.GetComponent<Collider>().enabled = false;
                }

            }
            else if (destroy)
            {
                // nothing to do, destroy
                if (gameObject == null)
                {
                    // Checks Unity's destroyed-object equality.
                    return true;
                }
                if (gameObject.GetComponent<Collider>() != null)
                {
                    gameObject.GetComponent<Collider>().enabled = false;
                }
                // The collider is disabled at once, and the GameObject is destroyed only after
                // destroyDelay seconds through DestroySelf.
                Schedule.Action(DestroySelf, destroyDelay);
                return true;
            }
            return false;
        }

        void DestroySelf()
        {
            Schedule.RemoveAction(DestroySelf);
            Destroy(gameObject);
        }

        #endregion
        #region private methods



        /// <summary>
        /// Builds the sprite name from the type and the two parameters. For bridges, Obst_Bridge03
        /// with additionalInfo1 0 gives obst_bridge03_left_broken, and any other bridge type uses
        /// the bridge01 base. For portals, additionalInfo1 1 with additionalInfo2 2 gives
        /// portal_violet_disabled; an additionalInfo2 outside 0–2 leaves the colour part empty,
        /// because string concatenation treats null as "".
        /// </summary>
        protected static string GetSpriteName(ObjectType objType, int additionalInfo1, int additionalInfo2)
        {
            // set proper sprite
            if (GameConsts.IsResource(objType))
            {
                return objType.ToString().ToLower();
            }
            else if (GameConsts.IsObst_Bridge(objType))
            {
                var result = "obst_bridge01";
                if (objType == ObjectType.Obst_Bridge02)
                {
                    result = "obst_bridge02";
                }
                else if (objType == ObjectType.Obst_Bridge03)
                {
                    result = "obst_bridge03";
                }
                else if (objType == ObjectType.Obst_Bridge04)
                {
                    result = "obst_bridge04";
                }
                if (additionalInfo1 == 0)
                {
                    result += "_left";
                }
                else
                {
                    result += "_right";
                }
                result += "_broken";
                return result;
            }
            else if (GameConsts.IsObst_Waterlily(objType))
            {
                return "water_leaf_1";
            }
            else if (GameConsts.IsObst_Pit(objType) || GameConsts.IsObst_Stone(objType) || GameConsts.IsObst_Swamp(objType) || GameConsts.IsObst_Wood(objType))
            {
                return objType.ToString().ToLower();
            }
            else if (GameConsts.IsPortal(objType))
            {
                string state = additionalInfo1 == 1 ? "_disabled" : "_broken";
                string type = null;
                switch (additionalInfo2)
                {
                    case 0:
                        type = "blue";
                        break;
                    case 1:
                        type = "green";
                        break;
                    case 2:
                        type = "violet";
                        break;
                }

                return "portal_" + type + state;
            }
            else if (GameConsts.IsFarm(objType))
            {
                // The offset from Obj_Farm01 is cast to FarmType and used by its enum name. An
                // offset with no named FarmType member prints as its number.
                var diff = (int)(objType) - (int)(ObjectType.Obj_Farm01);
                var type = (FarmType)diff;
                return "farm_" + type;
            }
            else if (GameConsts.IsWaterColumn(objType) || GameConsts.IsWell(objType))
            {
                var result = "water_column_1";
                // Wells and water columns share the same base sprite name. Only additionalInfo1 ==
                // 1 adds the destroyed suffix.
                if (additionalInfo1 == 1)
                {
                    // destroyed
                    result += "_destroyed";
                }
                return result;
            }
            else if (GameConsts.IsDeadTree(objType))
            {
                return "garden_tress_burnen_" + additionalInfo1;
            }
            else if (objType == ObjectType.Obj_BuildingPlace)
            {
                return "building_place01";
            }
            return string.Empty;
        }

        /// <summary>
        /// The base version ignores the worker's position and always returns the one fake point at
        /// the object's origin.
        /// </summary>
        public virtual WorkPoint GetClosestFreeWorkPoint(Vector3 workerPosition)
        {
            return fakeWorkPoint;
        }

        #endregion
        #region Helpers
        public bool IsBuildingPlace
        {
            get
            {
                return GameConsts.IsBuildingPlace(ObjectType);
            }
        }

        public bool IsHouse
        {
            get
            {
                return GameConsts.IsHouse(ObjectType);
            }
        }
        public bool IsFiremanHouse
        {
            get
            {
                return GameConsts.IsFiremanHouse(ObjectType);
            }
        }
        public bool IsWizardHouse
        {
            get
            {
                return GameConsts.IsWizardHouse(ObjectType);
            }
        }
        public bool IsHumoristHouse
        {
            get
            {
                return GameConsts.IsHumoristHouse(ObjectType);
            }
        }
        public bool IsDevocote
        {
            get
            {
                return GameConsts.IsDevocote(ObjectType);
            }
        }
        public bool IsMill
        {
            get
            {
                return GameConsts.IsMill(ObjectType);
            }
        }
        public bool IsSawmill
        {
            get
            {
                return GameConsts.IsSawmill(ObjectType);
            }
        }
        public bool IsQuarry
        {
            get
            {
                return GameConsts.IsQuarry(ObjectType);
            }
        }
        public bool IsMine
        {
            get
            {
                return GameConsts.IsMine(ObjectType);
            }
        }
        public bool IsFarm
        {
            get
            {
                return GameConsts.IsFarm(ObjectType);
            }
        }

        public bool IsObstacle
        {
            get
            {
                // Sheep stop counting as obstacles as soon as any sheep fold holds at least one
                // sheep; until then every Obj_Sheep is an obstacle.
                if (ObjectType == ObjectType.Obj_Sheep)
                {
                    // non-shown sheep is not obstacle (but non-shown sheepdog is)
                    if (ObjectsManager.I.sheepFolds.Any(p => p.sheps.Any()))
                    {
                        return false;
                    }
                    return true;
                }
                return GameConsts.IsObstacle(ObjectType);
            }
        }
        public bool IsProductionBuilding
        {
            get
            {
                // Only mill, mine, quarry and sawmill count here, and the type test alone decides.
                return IsMill || IsMine || IsQuarry || IsSawmill;
            }
        }
        public bool IsResource
        {
            get
            {
                return GameConsts.IsResource(ObjectType);
            }
        }
        public bool IsDeadTree
        {
            get
            {
                return GameConsts.IsDeadTree(ObjectType);
            }
        }
        public bool IsGardenTree
        {
            get
            {
                return GameConsts.IsGardenTree(ObjectType);
            }

        }

        public bool IsGrandmaHouse
        {
            get
            {
                return GameConsts.IsGrandmaHouse(ObjectType);
            }
        }

        public bool IsMushroom
        {
            get
            {
                return GameConsts.IsMushroom(ObjectType);
            }
        }

        public bool IsFinalBuilding
        {
            get
            {
                return GameConsts.IsFinalHouse(ObjectType);
            }
        }
        public bool IsBigPortal
        {
            get
            {
                return GameConsts.IsBigPortal(ObjectType);
            }
        }

        public bool IsStoneheadge
        {
            get
            {
                return GameConsts.IsStoneheadge(ObjectType);
            }
        }

        public bool IsMagicTree
        {
            get
            {
                return GameConsts.IsMagicTree(ObjectType);
            }
        }

        public bool IsObst_Bees
        {
            get
            {
                return GameConsts.IsObst_Bees(ObjectType);
            }
        }

        public bool IsBeeHives
        {
            get
            {
                return GameConsts.IsBeeHives(ObjectType);
            }
        }

        public bool IsFishNet
        {
            get
            {
                return GameConsts.IsFishNet(ObjectType);
            }
        }

        public bool IsTower
        {
            get
            {
                return GameConsts.IsTower(ObjectType);
            }
        }

        public bool IsCastle
        {
            get
            {
                return GameConsts.IsCastle(ObjectType);
            }
        }

        public bool IsStatue
        {
            get
            {
                return GameConsts.IsStatue(ObjectType);
            }
        }

        public bool IsWharf
        {
            get
            {
                return GameConsts.IsWharf(ObjectType);
            }
        }

        public bool IsWaterlily
        {
            get
            {
                return GameConsts.IsWaterlily(ObjectType);
            }
        }
        public bool UnactiveWell
        {
            get
            {
                if (objectType != ObjectType.Obj_Well) return false;

                // Any Obj_Well must be a WaterColumn component, or the explicit cast throws
                // InvalidCastException. The property is true only when the well is neither
                // destroyed nor activated.
                var me = (WaterColumn)this;
                if (!me.isDestroyed && !me.activated)
                    return true;
                else
                    return false;
            }
        }

        public bool IsFern
        {
            get
            {
                return GameConsts.IsObst_Fern(ObjectType);
            }
        }

        public bool IsPortal
        {
            get
            {
                return GameConsts.IsPortal(ObjectType);
            }
        }
        public bool IsCableway
        {
            get
            {
                return GameConsts.IsCableway(ObjectType);
            }
        }

        public bool IsAltar
        {
            get
            {
                return GameConsts.IsAltar(ObjectType);
            }
        }

        public bool IsWaterColumn
        {
            get
            {
                return GameConsts.IsWaterColumn(ObjectType);
            }
        }
        public bool IsHall
        {
            get
            {
            	return GameConsts.IsHall(objectType);
            }
        }
        public bool IsGremlin
        {
            get
            {
            	return GameConsts.IsGremlin(objectType);
            }
        }
        public bool IsSleepyhead 
		{ 
			get 
			{ 
				return GameConsts.IsObst_Sleepyhead(objectType); 
			} 
		}
		public bool IsSheep 
		{ 
			get 
			{ 
				return GameConsts.Sheep(ObjectType); 
			} 
		}
		public bool IsTroll 
		{ 
			get 
			{ 
				return GameConsts.IsObst_Troll(ObjectType); 
			} 
		}
        #endregion
    }
}
