/*
 * Tower building that keeps its TowerCE sprite. Restore shows the signal, sets isRestore and, from
 * the extra level index onward, reports a lighthouse upgrade to TaskManager.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Tower : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        [SerializeField]
        private GameObject signal;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            this.spriteObject.SetSprite(this.objectsAtlas, "TowerCE");
            this.spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
             signal.SetActive(true);
            isRestore = true;

            if(Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
                TaskManager.Instance.OnLightHouseGrade();
        }
    }
}
