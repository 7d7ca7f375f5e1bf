/*
 * Idle troll obstacle that loops standing clips facing left or right, chosen by additionalInfo_2,
 * with a periodic yawn. When killed, it plays out a timed removal.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Troll : BaseMapObject
    {
        public tk2dSpriteAnimator animator;
        public MeshRenderer render;

        private int yawn_time;
        private bool destroyed;
        private readonly Vector3 spriteOffset = new Vector3(0, 0, -50);

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            // spriteOffset places the troll 50 units further toward negative z than workers on the
            // same point.
            transform.position = objectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer + spriteOffset;

            if(additionalInfo_2 == (int) TrollType.left)
            {
                animator.Play("Troll_stand_left");
            }else if(additionalInfo_2 == (int) TrollType.right)
            {
                animator.Play("Troll_stand_right");
            }

            animator.AnimationCompleted += PlayNextClip;
        }

        /// <summary>
        /// Runs on every clip completion. The counter goes from 0 to 5: completions at 0 to 4
        /// replay the stand clip, and the one at 5 plays the yawn and resets the counter, so one
        /// yawn follows every five stand repeats.
        /// </summary>
        void PlayNextClip(tk2dSpriteAnimator _animator, tk2dSpriteAnimationClip _clip)
        {
            if (additionalInfo_2 == (int)TrollType.left)
            {

                string clipId = yawn_time == 5 ? "Troll_yawn_left" : "Troll_stand_left";
                animator.Play(clipId);

            }
            else if (additionalInfo_2 == (int)TrollType.right)
            {
                string clipId = yawn_time == 5 ? "Troll_yawn_right" : "Troll_stand_right";
                animator.Play(clipId);
            }

            yawn_time = yawn_time == 5 ? 0 : yawn_time + 1;
        }

        public void PlayDeathAnim()
        {
            GetComponent<Collider>().enabled = false;
            this.uiItem.enabled = false;

            float animDuration = 2.1f;

            DeInit(true, animDuration);
        }
        
        /// <summary>
        /// The destroyed flag makes a second call return true without reaching base.DeInit.
        /// Unsubscribing the handler means no clip starts afterward.
        /// </summary>
        public override bool DeInit(bool destroy, float destroyDelay)
        {
            if (destroyed)
            {
                return true;
            }

            destroyed = true;
            animator.AnimationCompleted -= this.PlayNextClip;
            return base.DeInit(destroy, destroyDelay);
        }
    }
}
