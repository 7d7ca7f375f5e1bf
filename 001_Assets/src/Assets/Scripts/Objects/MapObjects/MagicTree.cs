/*
 * Plays a magic tree's animation when Restore is called and marks the tree restored.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using UnityEngine;

    public class MagicTree : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        public Animation m_Animator;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
        }

        public void Restore()
        {
            this.isRestore = true;
            this.m_Animator.Play();
        }
    }
}
