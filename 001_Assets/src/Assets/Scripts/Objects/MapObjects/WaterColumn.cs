/*
 * Water source used for watering: either a water column, or a well that must also be activated.
 * Init reads the destroyed state from additionalInfo_1 and a variant from additionalInfo_2, and
 * Activate and Restore change the state and sprite. GetFreeQueuePoint hands out the water point or
 * else a free queue point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class WaterColumn : BaseMapObject
    {
        public bool activated;

        public GameObject WaterEffect;

        public List<Fireman> queue = new List<Fireman>();

        public bool isDestroyed;

        /// <summary>
        /// The first work point, so at least one work point must exist.
        /// </summary>
        public WorkPoint waterPoint
        {
            get
            {
                return this.workPoints[0];
            }
        }

        public GameObject bucket;

        public override void Init(ObjectType objType)
        {
            // Read before base.Init: 1 means destroyed, and any other value means intact.
            this.isDestroyed = this.additionalInfo_1 == 1;

            base.Init(objType);

            // Variant 0 is treated as 1, and only variant 2 moves the bucket.
            if(this.additionalInfo_2 == 0)
            {
                this.additionalInfo_2 = 1;
            }

            string sprite = "water_column_1";

            if (objType == ObjectType.Obj_Well)
            {
                sprite = "well";
            }

            this.spriteObject.SetSprite(objectsAtlas, sprite + (isDestroyed ? "_destroyed" : string.Empty));

            if(this.additionalInfo_2 == 2)
            {
                this.bucket.transform.localPosition = new Vector3(30.6f, -69f, -9);
            }
        }

        public bool CanUsedForWatering()
        {
            if(this.ObjectType == ObjectType.Obj_Well)
                return !this.isDestroyed && this.activated;

            return !this.isDestroyed;
        }

        /// <summary>
        /// Does nothing for types other than wells.
        /// </summary>
        public void Activate()
        {
            if(this.ObjectType == ObjectType.Obj_Well)
            {
                this.activated = true;
                this.spriteObject.SetSprite(objectsAtlas, "well_activated");

                if(WaterEffect != null)
                {
                    WaterEffect.SetActive(true);
                }
                TaskManager.I.OnWellActivated();
            }
        }

        /// <summary>
        /// A well returns to the plain well sprite even if activated was set before.
        /// </summary>
        public void Restore()
        {
            isDestroyed = false;

            if (this.ObjectType == ObjectType.Obj_Well)
            {
                this.spriteObject.SetSprite(objectsAtlas, "well");
            }
            else
            {
                this.spriteObject.SetSprite(objectsAtlas, "water_column_1");
            }
        }

        public WorkPoint GetFreeQueuePoint()
        {
            if (waterPoint.IsFree)
                return waterPoint;

            // Falls back to work points from index 2 onward, so index 1 is never handed out.
            // Returns null when all of them are taken.
            return workPoints.Skip(2).FirstOrDefault(a => a.IsFree);
        }




    }
}
