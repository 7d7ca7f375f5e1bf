/*
 * Plays window show and hide transitions from wqCustomClip components. Show and Hide pick one of
 * eight clips from the IsAlternateAnims and IsReverse flags. If IsAnimated is set and the clip
 * exists, they start a coroutine that moves, scales, rotates and fades the window every frame.
 * Each frame the clip's offsets are added to defaultPos, defaultScale and defaultRotation, and the
 * start and finish callbacks bracket the run. SetLayer changes only the window's world z, which
 * wqWindowManager uses to stack windows.
 */
using UnityEngine;
using System.Collections;
namespace TimeManagerEngine
{
    public class wqWindowCustomClip : wqWindow {
            #region fields
            [SerializeField]
            private wqCustomClip animShowClip;
            [SerializeField]
            private wqCustomClip animHideClip;
            [SerializeField]
            private wqCustomClip animShowReverseClip;
            [SerializeField]
            private wqCustomClip animHideReverseClip;
            [SerializeField]
            private wqCustomClip altAnimShowClip;
            [SerializeField]
            private wqCustomClip altAnimHideClip;
            [SerializeField]
            private wqCustomClip altAnimShowReverseClip;
            [SerializeField]
            private wqCustomClip altAnimHideReverseClip;
            /// <summary>
            /// Optional; when the object has no tk2dOpacityAdapter, the clip's alpha curve has no
            /// effect.
            /// </summary>
            private tk2dOpacityAdapter opacityAdapter;
            #endregion
            
            #region methods
            protected override void Awake()
            {
                base.Awake();
                opacityAdapter = GetComponent<tk2dOpacityAdapter>();
            }
            
            /// <summary>
            /// Keeps world x and y and replaces only z, so the stacking order changes without
            /// moving the window on screen.
            /// </summary>
            public override void SetLayer(float layer)
            {
                Vector3 newPosition = transform.position;
                newPosition.z = layer;
                transform.position = newPosition;
            }
            
            public override void Show()
            {
                base.Show();
                wqCustomClip animClip = null;
                if (IsAlternateAnims)
                {
                    animClip = altAnimShowClip;
                }
                else
                {
                    animClip = animShowClip;
                }
                
                // Reverse selection overrides the plain choice above. Example: IsReverse true with
                // IsAlternateAnims false gives animShowReverseClip, and both true gives
                // altAnimShowReverseClip.
                if (IsReverse && IsAlternateAnims)
                {
                    animClip = altAnimShowReverseClip;
                }
                else if (IsReverse)
                {
                    animClip = animShowReverseClip;
                }
                if (IsAnimated && animClip != null)
                {
                    // Stops any running show or hide coroutine first, so two transitions never
                    // write the transform in the same frame.
                    StopAllCoroutines();
                    StartCoroutine(ShowWindow(animClip));
                }
            }
            
            public override void Hide()
            {
                base.Hide();
                wqCustomClip animClip = null;
                if (IsAlternateAnims)
                {
                    animClip = altAnimHideClip;
                }
                else
                {
                    animClip = animHideClip;
                }
                
                if (IsReverse && IsAlternateAnims)
                {
                    animClip = altAnimHideReverseClip;
                }
                else if (IsReverse)
                {
                    animClip = animHideReverseClip;
                }
                if (IsAnimated && animClip != null)
                {
                    StopAllCoroutines();
                    StartCoroutine(HideWindow(animClip));
                }
            }
            
            private IEnumerator ShowWindow(wqCustomClip animClip)
            {
                OnStartShow(); 
                Vector3 pos = defaultPos;
                Vector3 scale = defaultScale;
                Vector3 rotation = defaultRotation;
                float animTime = 0.0f;
                // Time is advanced before sampling, so the first frame samples at one deltaTime.
                // The final frame samples at or past the clip end, then the loop exits and
                // OnFinishShow runs.
                while (animClip.IsAnimFinished(animTime) == false)
                {
                    animTime += Time.deltaTime;
                    pos = defaultPos + animClip.GetPosition(animTime);
                    scale = defaultScale + animClip.GetScale(animTime);
                    rotation = defaultRotation + animClip.GetEulerAngles(animTime);
                    transform.localPosition = pos;
                    transform.localScale = scale;
                    transform.localEulerAngles = rotation;
                    if (opacityAdapter != null)
                    {
                        // Only the alpha comes from the clip; the colour channels are passed as
                        // zero.
                        opacityAdapter.opacity = new Color(0,0,0,animClip.GetAlphaValue(animTime));
                    }
                    yield return 0;
                }
                OnFinishShow();
            }
            
            private IEnumerator HideWindow(wqCustomClip animClip)
            {
                // Same per-frame loop as ShowWindow, but bracketed by the hide callbacks.
                OnStartHide();
                Vector3 pos = defaultPos;
                Vector3 scale = defaultScale;
                Vector3 rotation = defaultRotation;
                float animTime = 0.0f;
                while (animClip.IsAnimFinished(animTime) == false)
                {
                    animTime += Time.deltaTime;
                    pos = defaultPos + animClip.GetPosition(animTime);
                    scale = defaultScale + animClip.GetScale(animTime);
                    rotation = defaultRotation + animClip.GetEulerAngles(animTime);
                	transform.localPosition = pos;
                    transform.localScale = scale;
	                transform.localEulerAngles = rotation;
	                if (opacityAdapter != null)
	                {
	                    opacityAdapter.opacity =
	                        new Color(0, 0, 0, animClip.GetAlphaValue(animTime));
	                }
                    yield return 0;
                }
                OnFinishHide();
            }
            #endregion
        }
}
