/*
 * Wharf building shown as ship_0 after Init. Restore switches to ship_done, recreates the collider
 * and sets isRestore.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Wharf : BaseBuilding
    {
        /// <summary>
        /// Set only by Restore.
        /// </summary>
        [HideInInspector]
        public bool isRestore;


        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            this.spriteObject.SetSprite(this.objectsAtlas, "ship_0");
            this.spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            this.spriteObject.SetSprite(this.objectsAtlas, "ship_done");
            this.spriteObject.ForceCreateCollider();

            isRestore = true;

        }

    }
}
