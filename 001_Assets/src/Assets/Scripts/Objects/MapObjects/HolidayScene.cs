/*
 * Shows a holiday decoration that is switched on by Restore, which changes to its lit sprite,
 * rebuilds the collider, marks it restored and turns on every assigned light.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using UnityEngine;

    public class HolidayScene : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        [SerializeField]
        private GameObject[] lights;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            this.spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            this.spriteObject.SetSprite(base.objectsAtlas, "holiday_scene_on");
            this.spriteObject.ForceCreateCollider();
            this.isRestore = true;
            // The lights array must not contain null entries, because each one is activated
            // directly.
            foreach (GameObject light in this.lights)
            {
                light.SetActive(true);
            }
        }
    }
}
