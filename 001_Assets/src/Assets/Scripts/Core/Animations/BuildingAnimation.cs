/*
 * Plays a building's animation as a chain of cycle parts. Play switches the configured objects on
 * or off, subscribes to every part and starts only the first one. Each part that finishes starts
 * the next, and the last part wraps round to the first. Each full pass counts as one repeat and
 * switches on the next after-repeat object; when repeatCount passes are done, Stop runs
 * StopImmediately after delayBeforeStop. Cycle parts are plain serialized objects, so this
 * component's Update polls the playing parts each frame to let them notice that their animators
 * have ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TimeManagerEngine {
    // animation for all buildings
    public class BuildingAnimation : MonoBehaviour {
        /// <summary>
        /// Raised by StopImmediately with this instance, after every part has been stopped and
        /// unsubscribed.
        /// </summary>
        public event Action<BuildingAnimation> event_finished;

        public List<Object> objectsToEnable;   // gameobjects/particles to activate on init
        public List<Object> objectsToDisable;  // gameobjects/particles to disable on init
        /// <summary>
        /// Indexed by playedCount, so entry n is switched on when pass n ends, or earlier by an
        /// animation event with empty info during that pass.
        /// </summary>
        public List<Object> objectsToEnableAfterRepeat;  // gameobjects/particles to activate after animation is repeated!! one-by-one
        public List<BuildingAnimationCyclePart> cycleParts;  // list of animators
        /// <summary>
        /// Number of full passes before stopping; -1 repeats without end. The check runs after
        /// playedCount is incremented to at least 1, so any value below 1 is never matched either.
        /// </summary>
        public int repeatCount;
        public float delayBeforeStop;

        /// <summary>
        /// Completed passes in the current play; also the index into objectsToEnableAfterRepeat.
        /// </summary>
        private int playedCount;

        /// <summary>
        /// Handlers are added here and removed only in StopImmediately, so a second Play without a
        /// stop in between subscribes each part twice. With an empty cycleParts list nothing plays
        /// and the animation never stops by itself.
        /// </summary>
        [ContextMenu("Play")]
        public void Play() {
            ToggleObjects(objectsToEnable, true);
            ToggleObjects(objectsToDisable, false);
            playedCount = 0;
            cycleParts.ForEach(a => {
                a.event_finished += CyclePartFinished;
                a.event_animEvent += EnableProduction;
            });
            if (cycleParts.Count > 0) {
                cycleParts[0].Play();
            }
        }

        /// <summary>
        /// Deferred through Schedule, so the current state stays visible for delayBeforeStop
        /// seconds before the parts are stopped.
        /// </summary>
        public void Stop() {
            Schedule.Action(StopImmediately, delayBeforeStop);
        }

        public void StopImmediately() {
            cycleParts.ForEach(a => {
                a.Stop();
                a.event_finished -= CyclePartFinished;
                a.event_animEvent -= EnableProduction;
            });
            if (event_finished != null) {
                event_finished(this);
            }
            // After stopping, the init objects are hidden and every after-repeat object is shown,
            // including entries whose passes were never reached.
            ToggleObjects(objectsToEnable, false);
            ToggleObjects(objectsToEnableAfterRepeat, true);
        }

        /// <summary>
        /// Worked case with 3 parts and repeatCount 2: part 0 ends and part 1 plays, then part 2.
        /// When part 2 ends, entry 0 is enabled, playedCount becomes 1 and index is set to -1, so
        /// part 0 plays again. At the end of the second pass, entry 1 is enabled, playedCount
        /// reaches 2 and Stop is called.
        /// </summary>
        void CyclePartFinished(BuildingAnimationCyclePart part) {
            // The part class does not override Equals, so IndexOf finds the part by reference.
            var index = cycleParts.IndexOf(part);
            if (index == cycleParts.Count - 1) {
                // last cycle part
                // 1) enable production
                if (playedCount < objectsToEnableAfterRepeat.Count) {
                    ToggleObject(objectsToEnableAfterRepeat[playedCount], true);
                }
                ++playedCount;
                // 2) check for end
                if (repeatCount != -1 && playedCount == repeatCount) {
                    // end
                    Stop();
                    return;
                }

                // repeat
                index = -1;

            }
            // After a completed pass index is -1 here, which selects part 0 for the next pass.
            var nextPart = cycleParts[index + 1];
            nextPart.Play();
        }

        /// <summary>
        /// Runs on event_animEvent of any part and enables the current pass's object before the
        /// pass ends.
        /// </summary>
        public void EnableProduction(BuildingAnimationCyclePart part) {
            if (playedCount < objectsToEnableAfterRepeat.Count) {
                ToggleObject(objectsToEnableAfterRepeat[playedCount], true);
            }
        }

        private void ToggleObjects(List<Object> objects, bool isEnabled) {
            objects.ForEach(a => {
                ToggleObject(a, isEnabled);
            });
        }

        /// <summary>
        /// Shows or hides GameObjects with SetActive and starts or stops ParticleSystems. Any other
        /// object goes through an as-cast to Behaviour, so list entries must be one of these three
        /// kinds. The null test uses Unity's overloaded equality, which also returns early for
        /// destroyed objects.
        /// </summary>
        public static void ToggleObject(Object obj, bool isEnabled) {
            if (obj == null) {
                return;
            }
            if (obj is GameObject) {
                (obj as GameObject).SetActive(isEnabled);
            }
            else if (obj is ParticleSystem) {
                if (isEnabled) {
                    (obj as ParticleSystem).Play();
                }
                else {
                    (obj as ParticleSystem).Stop();
                }
            }
            else {
                (obj as Behaviour).enabled = isEnabled;
            }
        }
        
        void Update() {
            // Parts get no Unity callbacks of their own. Parts still waiting out their delay are
            // passed on here too, but they return early until PlayImmediately sets isStarted.
            cycleParts.Where(a => a.isPlaying).Do(a => {
                a.Update();
            });
        }
    }

    /// <summary>
    /// One step of a BuildingAnimation. After its delay it starts its tk2d sprite animators and
    /// legacy Animations together and enables its objects. It reports finished once none of them is
    /// still playing.
    /// </summary>
    [Serializable]
    public class BuildingAnimationCyclePart {
        
        /// <summary>
        /// True from Play, including the delay before starting, until Reset.
        /// </summary>
        public bool isPlaying { get; private set; }
        
        public event Action<BuildingAnimationCyclePart> event_finished;
        /// <summary>
        /// Raised for tk2d frame events whose eventInfo is empty. Events that carry a name are
        /// matched against objectsToEnableByTriggers instead.
        /// </summary>
        public event Action<BuildingAnimationCyclePart> event_animEvent;

        public float delay;
        public List<tk2dSpriteAnimator> anims;
        public List<Animation> legacyAnims;
        /// <summary>
        /// Paired with legacyAnims by index. A missing entry, or a clip that the Animation does not
        /// contain, falls back to the Animation's default clip.
        /// </summary>
        public List<AnimationClip> legacyAnims_clips;
        public List<Object> objectsToEnable;
        public List<ObjectEnabledByTrigger> objectsToEnableByTriggers;

        /// <summary>
        /// Set only when the delayed start runs, so Update cannot mistake animators that have not
        /// started yet for finished ones.
        /// </summary>
        private bool isStarted;
        private bool isClipFinished;
        private bool isAnimsFinished;

        public void Play() {
            isPlaying = true;
            Schedule.Action(PlayImmediately, delay);
        }

        /// <summary>
        /// Hides this part's objects and removes the animator handlers through Reset; the animators
        /// themselves are not told to stop here.
        /// </summary>
        public void Stop() {
            objectsToEnable.ForEach(a => {
                BuildingAnimation.ToggleObject(a, false);
            });
            Reset();
        }

        void PlayImmediately() {
            isStarted = true;
            anims.ForEach(a => {
                a.AnimationCompleted += HandleAnimationFinished;
                a.AnimationEventTriggered += HandleAnimationEvent;
                a.Play();
                // The clip is forced to play once so that the animator stops at its end and Update
                // can detect completion; a looping clip would keep Playing true forever.
                a.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
            });
            for (var legacyIndex = 0; legacyIndex < legacyAnims.Count; ++legacyIndex) {
                var legacyAnim = legacyAnims[legacyIndex];
                var legacyClip = legacyAnims_clips.Count > legacyIndex ? legacyAnims_clips[legacyIndex] : null;
                if (legacyClip != null && legacyAnim.GetClip(legacyClip.name) != null) {
                    legacyAnim.Play(legacyClip.name);
                }
                else {
                    legacyAnim.Play();
                }
            }
            objectsToEnable.ForEach(a => {
                BuildingAnimation.ToggleObject(a, true);
            });
        }

        void HandleAnimationFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        }

        void HandleAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int curFrame) {
            // Empty info is passed up as event_animEvent. Any other value names an entry in
            // objectsToEnableByTriggers.
            var info = clip.frames[curFrame].eventInfo;
            if (string.IsNullOrEmpty(info)) {
                if (event_animEvent != null) {
                    event_animEvent(this);
                }
            }
            else {
                var obj = objectsToEnableByTriggers.FirstOrDefault(a => a.name == info);
                if (obj != null) {
                    // Only particle systems react to a trigger. Stop followed by Play restarts the
                    // effect from its beginning.
                    if (obj.obj is ParticleSystem) {
                        var particle = (obj.obj as ParticleSystem);
                        particle.Stop();
                        particle.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Stop runs before event_finished, so the owner's handler, which starts the next part,
        /// sees this part already reset.
        /// </summary>
        void Finish() {
            Stop();
            if (event_finished != null) {
                event_finished(this);
            }
        }

        public void Update() {
            if (!isPlaying || !isStarted) {
                return;
            }
            // Finishes only when every sprite animator and every legacy Animation has stopped. If
            // both lists are empty, the part finishes on the first Update after its delay.
            if (!anims.Any(a => a.Playing)) {
                if (!legacyAnims.Any(a => a.isPlaying)) {
                    Finish();
                }
            }
        }

        public void Reset() {
            isPlaying = false;
            isStarted = false;
            anims.ForEach(a => {
                a.AnimationCompleted -= HandleAnimationFinished;
                a.AnimationEventTriggered -= HandleAnimationEvent;
            });
        }

        [Serializable]
        public class ObjectEnabledByTrigger {
            public string name;
            public int info_int;
            public Object obj;
        }
    }
}
