/*
 * Handles a worker unit's tools, icons and effects around its jobs. On work completion it shows an
 * icon for the first resource in its reward and flags a return home. It also picks a tool and
 * animation name from the action and the target's type name. Effect spawners, called through
 * WorkerAnimationEvents, place effects halfway between worker and target.
 */
using UnityEngine;
using GnomesGarden.Objects.MapObjects;

namespace TimeManagerEngine
{
    public class Worker : Unit
    {
        public GameObject pick;
        public GameObject hammer;
        public GameObject axe;

        public Transform pickEffectTransform;
        public Transform hummerEffectTransform;
        public Transform axeEffectTransform;

        public tk2dBaseSprite ico_res;   //Иконка ресурса, который Рабочий выносит

        /// <summary>
        /// Tools and the resource icon start hidden, and the tools are added to the base Unit's
        /// animationRelatedObjects list.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            pick.SetActive(false);
            hammer.SetActive(false);
            axe.SetActive(false);

            ico_res.gameObject.SetActive(false);

            animationRelatedObjects.Add(pick);
            animationRelatedObjects.Add(hammer);
            animationRelatedObjects.Add(axe);
        }

        public override void StartRunToWorkObject(BaseObject objTowork)
        {
            // Hides the icon left over from the previous job before heading to a new one.
            ico_res.gameObject.SetActive(false);

            base.StartRunToWorkObject(objTowork);
        }

        protected override void CallSoundAccordingToAnimation(string animName)
        {
        }

        protected override void OnWorkComplete()
        {
            ResourcesAmount reward = wqLocalSingletonBehaviour<GameLogicManager>.I.GetReward(currentAction, target);

            if (target.IsResource)
                wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_resources_picked);

            // Only enum values 0 to 3 are scanned, and the first non-zero one names the sprite by
            // its lowercased enum name. If all four are zero, the icon keeps its previous sprite
            // but is still shown.
            if (reward.haveResources)
            {
                for (int i = 0; i <= 3; i++)
                {
                    if (reward[(ResourceType) i] != 0)
                    {
                        ico_res.SetSprite(((ResourceType) i).ToString().ToLower());
                        break;
                    }
                }
                ico_res.gameObject.SetActive(true);
                needToReturnHomeAfterWork = true;
            }

            // Finishing work on its own house also sends the worker home, even without a reward.
            if (objectHouse == target)
            {
                needToReturnHomeAfterWork = true;
            }

            base.OnWorkComplete();
        }

        protected override string GetAnimationNameAndEnableObjects(ActionType action, string animName = null)
        {
            string animNameToSet = null;
            if (action == ActionType.Act_Obj_Build || action == ActionType.Act_Obj_Upgrade)
            {
                hammer.SetActive(true);
                animNameToSet = "Hammer";
            }
            else if (action == ActionType.Act_Obst_Remove)
            {
                // Matches substrings of the lowercased type name in order, so a name containing
                // both "wood" and "stone" gets the axe. A name matching none falls back to the
                // base animation.
                string s = target.ObjectType.ToString().ToLower();
                if (s.Contains("wood"))
                {
                    axe.SetActive(true);
                    animNameToSet = "Axe";
                }
                else if (s.Contains("stone"))
                {
                    pick.SetActive(true);
                    animNameToSet = "Pick";
                }
                else if (s.Contains("swamp") || s.Contains("pit") || s.Contains("bridge"))
                {
                    hammer.SetActive(true);
                    animNameToSet = "Hammer";
                }
            }
            else if (action == ActionType.Act_Obj_Work)
            {
                // Both portal types use the hammer animation without enabling the hammer object.
                if (target.ObjectType == ObjectType.Obj_Portal01 || target.ObjectType == ObjectType.Obj_Portal02)
                {
                    animNameToSet = "Hammer";
                }
                else
                {
                    animNameToSet = "take";
                }
            }

            if (string.IsNullOrEmpty(animNameToSet))
            {
                animNameToSet = base.GetAnimationNameAndEnableObjects(action, animName);
            }

            return animNameToSet;
        }

        public void Spawn_PickEffect()
        {
            wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_StoneDestruction, GetEffectPosition());
        }

        public void Spawn_HummerEffect()
        {
            wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_WorkSpark, GetEffectPosition());
        }

        public void Spawn_AxeEffect()
        {
            wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_WoodDestruction, GetEffectPosition());
        }

        /// <summary>
        /// Midpoint of target and worker: a target at (4, 0, 0) and a worker at (0, 2, 0) give (2,
        /// 1, 0).
        /// </summary>
        private Vector3 GetEffectPosition()
        {
            return target.transform.position / 2 + transform.position / 2;
        }
    }
}
