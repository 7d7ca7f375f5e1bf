/*
 * Shows the dovecote sprite that matches the variant stored in additionalInfo_1, using the list of
 * entries set in the Inspector.
 */
namespace Assets.Scripts.Objects.MapObjects {
    using Assets.Scripts.Objects.MapObjects;
    using System.Collections.Generic;
    using TimeManagerEngine;
    using UnityEngine;

    public class Devocote : BaseBuilding
    {
        public List<DevocoteSpriteInfo> devocoteSprites = new List<DevocoteSpriteInfo>();
        [SerializeField]
        private GameObject pigeons;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            // If no entry matches the variant, the sprite set by base Init is kept and Build is
            // not called.
            DevocoteSpriteInfo item = this.devocoteSprites.Find(p => p.devocoteType == base.additionalInfo_1);
            if (!(item == null))
            {
                this.spriteObject.SetSprite(base.objectsAtlas, item.spriteName);
                this.spriteObject.Build();
            }
        }

        public Devocote()
        {
        }
    }
}
