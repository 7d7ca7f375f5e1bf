/*
 * Shows a holiday table that Restore switches to one of two lit sprite variants, picked at random,
 * and marks as restored.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using UnityEngine;
    using System;

    public class HolidayTable : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            this.spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            // The integer Random.Range excludes its upper bound, so the variant is 1 or 2.
            this.spriteObject.SetSprite(base.objectsAtlas, "holiday_table_" + UnityEngine.Random.Range(1, 3) + "_on");
            this.spriteObject.ForceCreateCollider();
            this.isRestore = true;
        }
    }
}
