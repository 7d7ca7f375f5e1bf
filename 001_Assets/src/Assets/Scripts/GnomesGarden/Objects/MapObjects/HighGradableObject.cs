/*
 * Keeps a building's upgrade step in additionalInfo_1 and compares it with the top step stored in
 * additionalInfo_2. Each step selects a sprite named base name + "_state_" + step. Init restores
 * the saved step's sprite, and Upgrade moves one step up. When the top step is reached, the
 * subclass's HighStateReached hook runs.
 */
#pragma warning disable 108,114

namespace GnomesGarden.Objects.MapObjects {
    using System;
    using System.Linq;
    using TimeManagerEngine;
    using UnityEngine;

    public abstract class HighGradableObject : BaseBuilding
    {
        private const string STATE_ATTRIBUTE = "_state_";

        protected abstract void HighStateReached();
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            this.CurrentStep = base.additionalInfo_1;
            if (this.CurrentStep > 0)
            {
                // Step 0 keeps the base sprite. For example, a saved step of 2 on sprite "hut"
                // loads "hut_state_2".
                base.spriteObject.SetSprite(base.objectsAtlas, string.Format("{0}{1}{2}", base.spriteObject.CurrentSprite.name, STATE_ATTRIBUTE, this.CurrentStep));
            }
            base.spriteObject.ForceCreateCollider();
        }

        /// <summary>
        /// With additionalInfo_2 at 0 the object already counts as top grade, so Upgrade does
        /// nothing.
        /// </summary>
        public bool HighestState =>
            (CurrentStep >= base.additionalInfo_2);

        public int CurrentStep
        {
            get =>
                base.additionalInfo_1;
            private set =>
                base.additionalInfo_1 = value;
        }

        public virtual void Upgrade()
        {
            if (!this.HighestState)
            {
                this.CurrentStep++;
                // The first upgrade appends the suffix. Later upgrades swap the last character
                // (the old single-digit step) for the new step, e.g. "hut_state_1" becomes
                // "hut_state_2".
                if (!base.spriteObject.CurrentSprite.name.Contains(STATE_ATTRIBUTE))
                {
                    base.spriteObject.SetSprite(base.objectsAtlas, string.Format("{0}{1}{2}", base.spriteObject.CurrentSprite.name, STATE_ATTRIBUTE, this.CurrentStep));
                }
                else
                {
                    base.spriteObject.SetSprite(base.objectsAtlas, base.spriteObject.CurrentSprite.name.Replace(base.spriteObject.CurrentSprite.name.Last<char>().ToString(), this.CurrentStep.ToString()));
                }
                base.spriteObject.ForceCreateCollider();
                // Checked after the increment, so HighStateReached runs once, on the upgrade that
                // reaches the top step.
                if (this.HighestState)
                {
                    this.HighStateReached();
                }
            }
        }

        protected HighGradableObject()
        {
        }
    }
}
