/*
 * Runs a crop farm as a small state machine. Init chooses sprite data from the farm's ObjectType
 * offset and reads the flags from additionalInfo. Update counts up the production time and
 * switches to the harvest sprite when it completes. NextState moves the cycle forward after
 * outside actions. A dry farm first has to go through Dry before production begins. SetSprite
 * sends extra-level pumpkin farms to a separate atlas.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using Assets.Scripts.Objects.MapObjects;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Sprite names for each state of one farm type; farmSpritesInfo contains one entry per type.
    /// </summary>
    [Serializable]
    public class FarmSpriteInfo
    {
        public string destroyedSpriteName;
        public string drySpritrName;
        public string normalSpriteName;
        public string harvestSpriteName;
        public FarmType type;
    }

    public class Farm : BaseBuilding
    {
        [HideInInspector]
        public FarmState farmState;
        [SerializeField]
        private tk2dSpriteCollectionData world5Atlas;
        public List<FarmSpriteInfo> farmSpritesInfo;
        public FarmType farmType;
        public FarmMechanic FarmMechanic;
        public bool isDestroyed;
        public float timeSinceLastProduct;
        public float timeBetweenProduct;
        /// <summary>
        /// Seconds before production completes at which the grow effect begins.
        /// </summary>
        private float effTimeOff = 0.5f;
        private bool isEffectPlaying;
        protected FarmSpriteInfo actualSpriteInfo;

        /// <summary>
        /// Has no body. This farm's sprites are set only through its own SetSprite calls from Init,
        /// InitFarm, Update and Restore.
        /// </summary>
        protected override void SetInitialSprite()
        {
        }

        public override void Init(ObjectType objType)
        {
            // The farm type is the ObjectType's distance from Obj_Farm01, e.g. Obj_Farm01 + 2
            // gives FarmType value 2.
            int typeIndex = ((int)objType) - (int)ObjectType.Obj_Farm01;
            this.farmType = (FarmType)typeIndex;
            // On extra levels a pumpkin farm takes the last list entry, and SetSprite then draws
            // it from world5Atlas.
            if ((Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX) && (this.farmType == FarmType.pumpkin))
            {
                this.actualSpriteInfo = this.farmSpritesInfo.Last<FarmSpriteInfo>();
            }
            else
            {
                this.actualSpriteInfo = this.farmSpritesInfo.Find(p => p.type == this.farmType);
            }
            // additionalInfo_1 equal to 1 marks the farm destroyed; any nonzero additionalInfo_2
            // switches on the dry mechanic.
            this.isDestroyed = base.additionalInfo_1 == 1;
            this.FarmMechanic = (base.additionalInfo_2 != 0) ? TimeManagerEngine.FarmMechanic.Dry : TimeManagerEngine.FarmMechanic.Normal;
            base.Init(objType);
            if (!this.isDestroyed)
            {
                this.InitialState();
                this.InitFarm();
            }
            else
            {
                this.farmState = FarmState.Destroyed;
                this.SetSprite(this.actualSpriteInfo.destroyedSpriteName);
            }
        }

        /// <summary>
        /// Unlike InitialState, which begins production, this leaves a normal farm ready to
        /// harvest.
        /// </summary>
        public void DefaultState()
        {
            if (this.FarmMechanic == TimeManagerEngine.FarmMechanic.Dry)
            {
                this.farmState = FarmState.Dry;
            }
            else
            {
                this.farmState = FarmState.ReadyToCollectHarvest;
            }
        }

        private void InitialState()
        {
            if (this.FarmMechanic == TimeManagerEngine.FarmMechanic.Dry)
            {
                this.farmState = FarmState.Dry;
            }
            else
            {
                this.farmState = FarmState.ProductionInProgress;
            }
        }

        /// <summary>
        /// Normal cycle: ProductionInProgress → ReadyToCollectHarvest → ProductionInProgress. Dry
        /// cycle: Dry → ProductionInProgress → ReadyToCollectHarvest → Dry. Any other state, such
        /// as Destroyed, is logged and left as it is.
        /// </summary>
        public void NextState()
        {
            if ((this.farmState == FarmState.None) || (this.farmState == FarmState.ReadyToCollectHarvest))
            {
                this.InitialState();
                return;
            }
            if (this.farmState == FarmState.ProductionInProgress)
            {
                this.farmState = FarmState.ReadyToCollectHarvest;
                return;
            }
            if (this.farmState == FarmState.Dry)
            {
                this.farmState = FarmState.ProductionInProgress;
                return;
            }
            UnityEngine.Debug.LogError("final state " + this.farmState);
        }

        public void InitFarm()
        {
            // Resets the timer, so each call starts a complete production period.
            this.timeBetweenProduct = ObjectsDataManager.Instance.GetProductionTime(this.ObjectType);
            this.timeSinceLastProduct = 0f;
            if (this.FarmMechanic == TimeManagerEngine.FarmMechanic.Dry)
            {
                this.SetSprite(this.actualSpriteInfo.drySpritrName);
            }
            else
            {
                this.SetSprite(this.actualSpriteInfo.normalSpriteName);
            }
        }

        protected override void Update()
        {
            base.Update();
            if (this.farmState == FarmState.ProductionInProgress)
            {
                if (this.farmState == FarmState.ProductionInProgress)
                {
                    this.SetSprite(this.actualSpriteInfo.normalSpriteName);
                }
                Vector3 position;
                // Game time is scaled by the boost coefficient; with a coefficient of 2, a 10 s
                // period ends after 5 s of game time.
                this.timeSinceLastProduct += AppTimer.I.gameDTime * BoostsManager.I.WorkSpeedCoeff;
                if (this.timeSinceLastProduct >= this.timeBetweenProduct)
                {
                    this.farmState = FarmState.ReadyToCollectHarvest;
                    this.SetSprite(this.actualSpriteInfo.harvestSpriteName);
                    this.farmState = FarmState.ReadyToCollectHarvest;
                }
                // The grow effect starts once per cycle in the last effTimeOff seconds, e.g. at
                // 9.5 s of a 10 s period. isEffectPlaying stays true until the effect reports it
                // has finished.
                if (((this.farmState != FarmState.ReadyToCollectHarvest) && !this.isEffectPlaying) &&
                    (this.timeSinceLastProduct >= (this.timeBetweenProduct - this.effTimeOff)))
                {
                    this.isEffectPlaying = true;
                    // The effect is placed 90 units lower on z and 50 to the left of the farm.
                    this.effectPos = base.transform.position;
                    position = this.effectPos;
                    position.z -= 90f;
                    this.effectPos = position;
                    position = this.effectPos;
                    position.x -= 50f;
                    this.effectPos = position;
                    this.effect = EffectManager.I.CreateEffect(EffectType.kEffect_FarmGrow, this.effectPos, null, true);
                    this.effect.OnFinishEffect += new EffectBase.EffectAction(this.HandleOnFinishEffect);
                }
            }
        }

        private void HandleOnFinishEffect()
        {
            this.isEffectPlaying = false;
        }

        /// <summary>
        /// Brings a destroyed farm back into its starting state and restarts the timer; subclasses
        /// may override it.
        /// </summary>
        public virtual void Restore()
        {
            this.isDestroyed = false;
            this.InitialState();
            this.InitFarm();
        }

        /// <summary>
        /// Uses the same condition as Init, so the extra-level pumpkin sprite names are looked up
        /// in world5Atlas.
        /// </summary>
        private void SetSprite(string actualInfo)
        {
            if ((Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX) && (this.farmType == FarmType.pumpkin))
            {
                this.spriteObject.SetSprite(this.world5Atlas, actualInfo);
            }
            else
            {
                this.spriteObject.SetSprite(base.objectsAtlas, actualInfo);
            }
        }
    }
}
