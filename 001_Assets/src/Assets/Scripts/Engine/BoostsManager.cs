/*
 * Tracks three timed boosts, each with a work period and a cooldown counted in game time. LoadData
 * builds fresh boost state and marks which boosts the level allows. UseBoost starts a boost that
 * is ready, and Update counts work and cooldown down each frame using AppTimer.gameDTime, so
 * boosts stand still while the game time scale is 0. While the movement or work speed boost runs,
 * its coefficient doubles and worker animations are refreshed.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class BoostsManager: wqLocalSingletonBehaviour<BoostsManager>
    {
        public event Action<BoostType> event_boostUsed;
        
        /// <summary>
        /// Seconds of game time a boost stays active after use.
        /// </summary>
        public static readonly Dictionary<BoostType, float> BoostWorkTime = new Dictionary<BoostType, float>
        {
            { BoostType.FreezeTime, 20f},
            { BoostType.MovementSpeed, 30f},
            { BoostType.WorkSpeed, 30f}
        };

        /// <summary>
        /// Seconds of game time a boost must wait before it can be used again. Update restarts this
        /// wait when the work ends, so WorkSpeed, for example, can be used again 30 + 40 = 70
        /// seconds after its previous use.
        /// </summary>
        public static readonly Dictionary<BoostType, float> BoostCooldownTime = new Dictionary<BoostType, float>
        {
            { BoostType.FreezeTime, 120f },
            { BoostType.MovementSpeed, 30f },
            { BoostType.WorkSpeed, 40f }
        };

        public enum BoostType
        {
            None            = 0,
            FreezeTime      = 1,
            MovementSpeed   = 2,
            WorkSpeed       = 3,
        }

        [Serializable]
        public class Boost
        {
            public readonly BoostType type;
            public bool isAvailable;
            private float remainingCooldownTime;
            public float remainingWorkTime;

            public Boost(BoostType boostType)
            {
                type = boostType;
                // A new boost starts on full cooldown, so after LoadData FreezeTime cannot be used
                // until 120 seconds of game time have passed.
                RemainingCooldownTime = BoostCooldownTime[type];
                remainingWorkTime = 0f;
            }

            /// <summary>
            /// Ready only when allowed, fully cooled down and not already running.
            /// </summary>
            public bool isReadyToUse { get { return isAvailable && RemainingCooldownTime <= 0f && !isWorking; } }
            public bool isWorking { get { return isAvailable && remainingWorkTime > 0f; } }

            public float RemainingCooldownTime
            {
                get { return remainingCooldownTime; }
                set { remainingCooldownTime = value; }
            }
        }

        public Dictionary<BoostType, Boost> boosts;
        
        public float MovementSpeedCoeff
        {
            get
            {
                if (boosts[BoostType.MovementSpeed].isWorking)
                    return 2f;
                return 1f;
            }
        }
        public float WorkSpeedCoeff
        {
            get
            {
                if (boosts[BoostType.WorkSpeed].isWorking)
                    return 2f;

                return 1f;
            }
        }

        /// <summary>
        /// Replaces any earlier dictionary, discarding running work and cooldown timers.
        /// </summary>
        public void InitBoosts()
        {
            boosts = new Dictionary<BoostType, Boost>();
            boosts.Add(BoostType.FreezeTime, new Boost(BoostType.FreezeTime));
            boosts.Add(BoostType.MovementSpeed, new Boost(BoostType.MovementSpeed));
            boosts.Add(BoostType.WorkSpeed, new Boost(BoostType.WorkSpeed));
        }

        public void LoadData(List<int> availableBoosts)
        {
            InitBoosts();

            boosts.Values.Do(a =>
            {
                a.isAvailable = availableBoosts.Contains((int) a.type);
                
                // Easy mode removes FreezeTime even when the level lists it.
                if (a.type == BoostType.FreezeTime && Player.Instance.CurrentMode == Mode.Easy)
                    a.isAvailable = false;
            });
        }

        public bool UseBoost(BoostType boostType)
        {
            var boost = boosts[boostType];

            if ((!boost.isAvailable) || (!boost.isReadyToUse))
                return false;
            
            boost.remainingWorkTime = BoostWorkTime[boostType];
            boost.RemainingCooldownTime = BoostCooldownTime[boostType];

            // Only the two speed boosts change worker animation, so only they refresh units.
            if (boost.type == BoostType.MovementSpeed || boost.type == BoostType.WorkSpeed)
                UpdateUnitsSpeed();

            if (event_boostUsed != null)
                event_boostUsed(boostType);
            
            switch (boostType)
            {
                case BoostType.MovementSpeed:   AudioManager.I.PlaySound(AudioClipId.sound_bonus_speed); break;
                case BoostType.WorkSpeed:       AudioManager.I.PlaySound(AudioClipId.sound_bonus_work); break;
                case BoostType.FreezeTime:      AudioManager.I.PlaySound(AudioClipId.sound_bonus_freeze); break;
            }
            
            return true;
        }

        private void Update()
        {
            if (boosts == null)
                return;

            // When remaining work reaches zero the boost stops working and its cooldown restarts
            // from full. Speed boosts also refresh units at that point, so the 2x coefficient
            // ends.
            foreach (var boost in boosts.Values.Where(a => a.isWorking))
            {
                boost.remainingWorkTime -= AppTimer.I.gameDTime;
                boost.remainingWorkTime = Mathf.Max(0f, boost.remainingWorkTime);

                if (!boost.isWorking)
                {
                    boost.RemainingCooldownTime = BoostCooldownTime[boost.type];
                    
                    if (boost.type == BoostType.MovementSpeed || boost.type == BoostType.WorkSpeed)
                        UpdateUnitsSpeed();
                }
            }

            // Counts down cooldown for every available boost that is not ready, which includes
            // running boosts; that count is overwritten when the work ends.
            foreach (var boost in boosts.Values.Where(a => a.isAvailable && !a.isReadyToUse))
            {
                boost.RemainingCooldownTime -= AppTimer.I.gameDTime;
                boost.RemainingCooldownTime = Mathf.Max(0f, boost.RemainingCooldownTime);
            }
        }
        
        void UpdateUnitsSpeed()
        {
            // Covers each worker of each house: animator speed is recomputed from the current
            // state, and the speed effect follows the MovementSpeed boost.
            foreach (Unit unit in ObjectsManager.I.housesList.SelectMany(a => a.workers))
            {
                unit.animator.speed = unit.GetAnimationSpeed(unit.animator.GetCurrentAnimatorStateInfo(0));
                unit.effect_speedBoost.SetActive(boosts[BoostType.MovementSpeed].isWorking);
            }
        }
        
     }
}
