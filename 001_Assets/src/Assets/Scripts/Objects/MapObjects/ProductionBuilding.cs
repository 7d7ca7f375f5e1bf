/*
 * Runs a timed production cycle for a building that holds one resource object at a time. Update
 * starts the playAnim coroutine whenever there is no product, no cycle is running and game time is
 * moving. The coroutine counts game time, faster with a humorist, and OnProductionFinished then
 * launches a flying item effect. When that effect ends, OnItemFlyFinish creates the product as a
 * child object and clears the running flag, but production stays blocked until product is null
 * again. The destroyed flag set in DeInit stops both late callbacks from spawning anything.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class ProductionBuilding : BaseBuilding
    {
        public BaseObject product;
        public ResourceType product_type;
        public GameObject m_HumoristIcon;
        public GameObject m_ActiveHumoristIcon;

        /// <summary>
        /// True from the start of playAnim until OnItemFlyFinish spawns the product, including the
        /// fly effect, which keeps Update from starting a second cycle.
        /// </summary>
        protected bool isProductionAnimationPlaying;
        private Humorist m_CurrentHumorist;
       
        /// <summary>
        /// Setting a humorist shows the active icon and null hides it. A non-null humorist doubles
        /// production speed and sets the product's reward multiplier to 2.
        /// </summary>
        public Humorist CurrentHumorist
        {
            set
            {
                m_CurrentHumorist = value;
                if (m_ActiveHumoristIcon)
                {
                    m_ActiveHumoristIcon.SetActive(m_CurrentHumorist != null);
                }
            }

            get
            {
                return m_CurrentHumorist;
            }
        }

        public float HumoristBoostScale
        {
            get
            {
                return CurrentHumorist == null ? 1.0f : 2.0f;
            }
        }

        /// <summary>
        /// Raised in OnProductionFinished when the fly effect starts, before the product object
        /// itself exists.
        /// </summary>
        public event System.Action productCreated_event;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            isProductionAnimationPlaying = false;
        }

        /// <summary>
        /// Set by DeInit and checked by callbacks that can still run after the building is taken
        /// down.
        /// </summary>
        bool destroyed;
        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            destroyed = true;
            return base.DeInit(destroy, destroyDelay);
        }

        /// <summary>
        /// Shows the humorist hint icon only when the available action is not an upgrade and a
        /// humorist house exists or is planned. Because of the &amp;&amp; order, the scene scan in
        /// HumoristExists runs only when the first test passes.
        /// </summary>
        void Main()
        {
            if (m_HumoristIcon)
            {
                var action = GameLogicManager.I.GetAvailableAction(this, true);
                m_HumoristIcon.SetActive(action != ActionType.Act_Obj_Upgrade &&
                    HumoristExists());
            }
        }

        protected override void Update()
        {
            base.Update();
            Main();

            if (ShouldProduce())
            {
                StartCoroutine(playAnim());
            }
        }

        protected virtual bool ShouldProduce()
        {
            return product == null && !isProductionAnimationPlaying && AppTimer.Instance.gameTimeScale > 0;
        }

        /// <summary>
        /// Example: a production time of 12, with all workers arrived and a humorist, adds
        /// gameDTime times 2 each frame and finishes after 6 seconds of game time. Until the
        /// workers arrive, no boost applies. A time of 0 from the data falls back to 12.
        /// </summary>
        protected virtual IEnumerator playAnim()
        {
            isProductionAnimationPlaying = true;
            int time = this.GetProductionTime();
            if (time == 0)
                time = 12;

            if (workAnim != null)
            {
                workAnim.Play();
            }

            var passedTime = 0f;
            while (passedTime < time)
            {
                if (!this.IsAllWorkersArrived)
                {
                    passedTime += AppTimer.I.gameDTime;
                }
                else
                {
                   passedTime += AppTimer.I.gameDTime * HumoristBoostScale;
                }

                yield return true;

                // Restarts the work animation whenever every cycle part has stopped, so it keeps
                // looping through the whole cycle.
                if (workAnim != null)
                {
                    if (!workAnim.cycleParts.Any(a => a.isPlaying))
                    {
                        workAnim.Play();
                    }
                }
            }

            this.OnProductionFinished();
        }

        protected virtual int GetProductionTime()
        {
            return ObjectsDataManager.I.GetProductionTime(this.ObjectType);
        }

        [ContextMenu("PRODUCE")]
        protected virtual void OnProductionFinished()
        {
            if (workAnim != null)
            {
                workAnim.StopImmediately();
            }
            ObjectType resType = GetResType();

            AudioManager.I.PlaySound(GetAudioClipId(), 0.0f);

            Vector3 loc;
            // A spawnPoint that is roughly zero on every axis counts as unset, and a random work
            // point's visual position is used instead.
            if (!Mathf.Approximately(spawnPoint.x, 0) || !Mathf.Approximately(spawnPoint.y, 0) || !Mathf.Approximately(spawnPoint.z, 0))
            {
                loc = transform.position + spawnPoint;
            }
            else
            {
                loc = workPoints.RandomElement().visualPoint.position;
            }

            loc.z -= 20;

            // Returning here leaves isProductionAnimationPlaying true, so a destroyed building
            // never starts another cycle.
            if (destroyed)
                return;

            var fly = EffectManager.I.CreateEffect(EffectType.kEffect_ItemFly, loc, null, false).gameObject.GetComponent<EffectItemFly>();
            fly.OnFinishEffect += () => {
                OnItemFlyFinish(resType);
            };

            fly.Play(transform.position, loc, resType);

            if(productCreated_event != null)
            {
                productCreated_event();
            }
        }

        protected virtual ObjectType GetResType()
        {
            // Maps the resource by member name, for example Res_Food to an ObjectType member named
            // Res_Food. Enum.Parse throws ArgumentException when ObjectType has no member with
            // that name.
            return (ObjectType)System.Enum.Parse(typeof(ObjectType), product_type.ToString());
        }


        protected virtual void OnItemFlyFinish(ObjectType type)
        {
            if (destroyed)
                return;
            
            ObjectType resType = type;
            GameObject resPrefab = ObjectsManager.I.GetPrefab(resType);

            Vector3 loc;
            // The location is chosen again here. With no spawnPoint, a different random work point
            // may be picked than the one the fly effect used, and altars always spawn at their own
            // position.
            if (!Mathf.Approximately(spawnPoint.x, 0) || !Mathf.Approximately(spawnPoint.y, 0) || !Mathf.Approximately(spawnPoint.z, 0))
            {
                loc = transform.position + spawnPoint;
            }
            else
            {
                loc = workPoints.RandomElement().visualPoint.position;
            }

            if (IsAltar)
            {
                loc = transform.position;
            }

            loc.z -= 9.5f;

            GameObject res = Instantiate(resPrefab, loc, Quaternion.identity);
            res.transform.parent = transform;
            product = res.GetComponent<BaseObject>();
            // The id is the absolute value of the new object's hash code.
            product.ObjectID = Mathf.Abs(res.GetHashCode());
            product.ObjectPathPoint = ObjectPathPoint;
            product.Init(resType);

            if (CurrentHumorist != null)
            {
                product.RewardMultiplier = 2;
            }

            (product as Obstacle).creator = this.ObjectType;

            ObjectsManager.I.objectsList.Add(product);

            // Clearing the flag lets production resume, but ShouldProduce still waits until
            // product is null.
            isProductionAnimationPlaying = false;
        }

        protected virtual AudioClipId GetAudioClipId()
        {
            switch(this.product_type)
            {
                case ResourceType.Res_Food:     return AudioClipId.sound_produce_food;
                case ResourceType.Res_Wood:     return AudioClipId.sound_produce_wood;
                case ResourceType.Res_Stone:    return AudioClipId.sound_produce_stone;
                case ResourceType.Res_Gem:      return AudioClipId.sound_produce_crystal;
                default:                        return AudioClipId.music_main_menu;
            }
        }

        /// <summary>
        /// Scans every House and BuildingArea in the scene and returns true at the first humorist
        /// house or planned Obj_HumoristHouse01.
        /// </summary>
        bool HumoristExists()
        {
            var houses = FindObjectsOfType<House>();
            for (int i = 0; i < houses.Length; i++)
            {
                if (houses[i].workerType == ResourceType.Res_Humorist)
                {
                    return true;
                }
            }

            var buildingArea = FindObjectsOfType<BuildingArea>();
            for (int i = 0; i < buildingArea.Length; i++)
            {
                if (buildingArea[i].objToBuild == ObjectType.Obj_HumoristHouse01)
                {
                    return true;
                }
            }

            return false;
        }
    };
}
