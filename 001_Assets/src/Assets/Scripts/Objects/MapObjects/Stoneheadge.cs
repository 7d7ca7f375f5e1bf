/*
 * One numbered stonehenge piece whose sprite name comes from additionalInfo_2. For example, 3
 * gives stonehenge_part_3_broken after Init and stonehenge_part_3_norm after Restore, which also
 * plays the sparkles and sets isRestore.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Stoneheadge : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        public ParticleSystem sparkleParticles;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            this.spriteObject.SetSprite(this.objectsAtlas, "stonehenge_part_" + this.additionalInfo_2.ToString() + "_broken");
            this.spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            sparkleParticles.Play();
            this.spriteObject.SetSprite(this.objectsAtlas, "stonehenge_part_" + this.additionalInfo_2.ToString() + "_norm");
            this.spriteObject.ForceCreateCollider();

            isRestore = true;

        }

    }
}
