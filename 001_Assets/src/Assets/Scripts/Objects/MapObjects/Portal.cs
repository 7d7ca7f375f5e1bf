/*
 * Pairs portal buildings that share the same additionalInfo_2 value and moves both through one
 * progress step stored in additionalInfo_1: 0 is broken, 1 is rebuilt, and 2 or more is activated.
 * Init sets the starting step and calls FindOtherPortal, which registers the portal in a static
 * list and links it both ways with a matching partner. NextStep raises the step on one portal,
 * copies it to the partner and refreshes both sprites. Once the pair is activated,
 * HandleMoveableObjectEnteredOtherPortal places an object at this portal's fake work point and
 * plays effects and a sound at both ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TimeManagerEngine
{
    public class Portal : BaseBuilding
    {
        [SerializeField]
        private GameObject disabled;

        /// <summary>
        /// Partner with the same additionalInfo_2, set by either portal's FindOtherPortal so the
        /// link always points both ways.
        /// </summary>
        private Portal otherPortal;

        public bool Rebuilded
        {
            get
            {
                return this.CurrentStep > 0;
            }
        }

        public bool Activated
        {
            get
            {
                return this.CurrentStep > 1;
            }
        }

        private int CurrentStep
        {
            get
            {
                return this.additionalInfo_1;
            }
            set
            {
                this.additionalInfo_1 = value;
            }
        }

        /// <summary>
        /// Static registry shared by every portal in the scene. FindOtherPortal adds entries and
        /// only OnDestroy removes them, so portals that are already paired stay listed too.
        /// </summary>
        private static List<Portal> portalsHaventOtherPortal = null;

        private void OnDestroy()
        {
            if (Portal.portalsHaventOtherPortal != null)
            {
                Portal.portalsHaventOtherPortal.Remove(this);
            }
        }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            // Example: a stored step of 0 on an object whose name lacks "Destroyed" becomes 1
            // (rebuilt). Any nonzero stored step, or a name containing "Destroyed", gives 0.
            CurrentStep = gameObject.name.Contains("Destroyed") || additionalInfo_1 != 0 ? 0 : 1;
            this.spriteObject.ForceCreateCollider();
            if (otherPortal == null) {
                FindOtherPortal();
            }
        }

        private void FindOtherPortal()
        {
            if (Portal.portalsHaventOtherPortal == null)
            {
                Portal.portalsHaventOtherPortal = new List<Portal>();
            }

            if (!Portal.portalsHaventOtherPortal.Contains(this))
                Portal.portalsHaventOtherPortal.Add(this);

            // Takes the first registered portal, other than this one, whose additionalInfo_2 is
            // equal. The result is null when the partner has not registered yet; the partner's
            // later lookup then links back here.
            this.otherPortal = Portal.portalsHaventOtherPortal.FirstOrDefault<Portal>(x => (x != null && x.additionalInfo_2.Equals(this.additionalInfo_2) && x != this));
            if(this.otherPortal != null)
            {
                this.otherPortal.otherPortal = this;
            }
        }

        public void NextStep()
        {
            if (!this.Activated)
            {
                this.NextStep(true);
            }
        }

        public void HandleMoveableObjectEnteredOtherPortal(BaseMoveableObject obj)
        {
            if (!Activated)
                return;
            if (this.otherPortal == null)
                this.FindOtherPortal();

            // Called on the destination portal: x and y come from its visual point, and the object
            // keeps its own z.
            obj.transform.position = new Vector3(this.fakeWorkPoint.visualPoint.position.x,this.fakeWorkPoint.visualPoint.position.y, obj.transform.position.z);

            CreateUnitTeleportedEffect();
            otherPortal.CreateUnitTeleportedEffect();

            AudioManager.I.PlaySound(AudioClipId.sound_portal, 0f);
        }

        private void CreateUnitTeleportedEffect()
        {
            effectPos = transform.position;
            effectPos.z -= 20f;
            effect = EffectManager.I.CreateEffect(EffectType.kEffect_FarmGrow, effectPos, null, true);
        }

        /// <summary>
        /// With activateOtherPortal true, this raises the step, mirrors it onto the partner, then
        /// reruns on the partner with false, which only refreshes sprites, so the step is counted
        /// once. Example: going from step 1 to 2 strips "_disabled" from both sprites and reports
        /// the activation to TaskManager once. The partner must already be linked.
        /// </summary>
        private void NextStep(bool activateOtherPortal)
        {
            if(activateOtherPortal)
            {
                this.CurrentStep++;
                this.otherPortal.CurrentStep = CurrentStep;
            }

            if(this.Activated)
            {
                this.spriteObject.SetSprite(objectsAtlas, this.spriteObject.CurrentSprite.name.Replace("_disabled", string.Empty));
                this.spriteObject.ForceCreateCollider();

                if(activateOtherPortal)
                {
                    TaskManager.I.OnPortalActivated();
                }

            }

            if(this.Rebuilded)
            {
                this.spriteObject.SetSprite(objectsAtlas, this.spriteObject.CurrentSprite.name.Replace("_broken", "_disabled"));
            }

            if(activateOtherPortal)
            {
                this.otherPortal.NextStep(false);
            }
        }
    }
}
