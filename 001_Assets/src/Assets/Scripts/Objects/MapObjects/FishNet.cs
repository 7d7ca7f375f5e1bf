/*
 * Shows a fishing net that starts broken and becomes whole after Restore. On extra levels the
 * sprites come from a separate collection, and restoring the net also sends a task notification.
 * isRestore records that the restore has taken place.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using GnomesGarden;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class FishNet : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        [SerializeField]
        private tk2dSpriteCollectionData ceCollection;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            // Levels at or beyond EXTRA_LEVEL_INDEX use ceCollection; earlier levels use the
            // shared objects atlas.
            if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
            {
                this.SetupForCollectionEdition("Fishnet_broken");
            }
            else
            {
                this.spriteObject.SetSprite(base.objectsAtlas, "Fishnet_broken");
            }
            this.spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
            {
                this.SetupForCollectionEdition("Fishnet");
            }
            else
            {
                this.spriteObject.SetSprite(base.objectsAtlas, "Fishnet");
            }
            this.spriteObject.ForceCreateCollider();
            this.isRestore = true;
            // The task notification is sent only on extra levels.
            if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
            {
                TaskManager.Instance.OnFlowerAltarGrade();
            }
        }

        /// <summary>
        /// Changes the sprite's collection before setting the sprite name, because the name is
        /// looked up in the collection that is current at that moment. An existing MeshCollider is
        /// destroyed and a new one is added; if no collider exists, none is added.
        /// </summary>
        private void SetupForCollectionEdition(string spriteName)
        {
            this.spriteObject.Collection = this.ceCollection;
            this.spriteObject.SetSprite(spriteName);
            MeshCollider component = base.GetComponent<MeshCollider>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component);
                base.gameObject.AddComponent<MeshCollider>();
            }
        }
    }
}
