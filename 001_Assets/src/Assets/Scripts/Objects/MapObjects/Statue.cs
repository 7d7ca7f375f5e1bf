/*
 * Statue building shown broken after Init. Restore swaps to the restored sprite, recreates the
 * collider, shows the signal object and sets isRestore.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Statue : BaseBuilding
    {
        /// <summary>
        /// Set only by Restore.
        /// </summary>
        [HideInInspector]
        public bool isRestore;
        public GameObject signal;



        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            this.spriteObject.SetSprite(this.objectsAtlas, "statue_broken");
            this.spriteObject.ForceCreateCollider();
        }



        public void Restore()
        {
            this.spriteObject.SetSprite(this.objectsAtlas, "statue");
            this.spriteObject.ForceCreateCollider();
            this.signal.SetActive(true);

            isRestore = true;

        }

    }
}
