/*
 * Shows a garden plot in one of three stages (bed, sprout, tree) and updates its sprite and
 * collider whenever SetState is called.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using UnityEngine;

    public class GardenTree : BaseMapObject
    {
        public State state;
        public int treeNum;
        public GameObject bed;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            this.SetState(State.bed);
        }

        public void SetState(State newState)
        {
            this.state = newState;
            // The separate bed object is visible only in the sprout and tree stages, since the bed
            // stage's sprite already shows the bed.
            this.bed.gameObject.SetActive(this.state != State.bed);
            if (this.state == State.bed)
            {
                this.spriteObject.SetSprite(base.objectsAtlas, "garden_bed_1");
            }
            else if (this.state == State.sprout)
            {
                this.spriteObject.SetSprite(base.objectsAtlas, "garden_sprout");
            }
            else if (this.state == State.tree)
            {
                // treeNum chooses the tree variant, e.g. 2 gives "garden_tress_2".
                this.spriteObject.SetSprite(base.objectsAtlas, "garden_tress_" + this.treeNum);
            }
            // Rebuilt after every change so that clicks follow the new sprite's outline.
            this.spriteObject.ForceCreateCollider();
        }

        public enum State
        {
            bed,
            sprout,
            tree
        }
    }
}
