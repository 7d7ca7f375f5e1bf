/*
 * Drives a clickable wandering enemy that walks back and forth along its list of waypoints, loops
 * its own sound while the game runs and dies after enough clicks. RunToNextPoint picks the next
 * waypoint and starts a base run whose callback is StartRunToNextPoint, so each arrival schedules
 * the next leg. After its pass limit it walks to its first waypoint and removes itself. Clicks set
 * a Dead animator trigger, whose animation event calls OnDead to pay out resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Chest : BaseMoveableObject
    {
        private const string kDeadTriggerName = "Dead";
        private const string kBlinkBoolName = "Blink";

        [Header("Chest Fields")]
        [SerializeField] private uint m_DeadClickCount = 3;
        
        public EnemyManager.EnemyInfo info;

        public int curPathPointInd = 0;
        private List<EnemyManager.EnemyPathPoint> pathPoints;

        private const int kPassCount = 1;
        private int m_CurrentPassCount = 0;
        
        private int m_ClickCount = 0;

        private Coroutine m_CurrentBlinkRoutine = null;

        private AudioSource m_ChestSource;

        protected override void Start()
        {
            m_ChestSource = GetComponent<AudioSource>();

            base.Start();

            // A copy, so removing one-shot waypoints below leaves info.path.points whole for
            // RunToSpawnPoint.
            pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
            curPathPointInd = 0;
            if (pathPoints.Count > 0)
            {
                Vector3 startPos = pathPoints[0].point.PointPosition;
                startPos.z = WorkersLayer.z;
                SetPosition(startPos);
            }
            StartRunToNextPoint();

            // Unlike the handlers in OnEnable, this one stays subscribed while the chest is
            // disabled and is removed only in OnDestroy.
            AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
        }

        private void Update()
        {
            // Restarts the looping sound whenever it stops, unless game time is frozen, and
            // refreshes the volume first.
            if (m_ChestSource.isPlaying || AppTimer.I.gameTimeScale == 0.0f)
                return;

            HandleOnSoundsVolumeChanged();
            m_ChestSource.Play();
        }

        private void OnEnable()
        {
            uiItem.OnClick += HandleOnClick;
            Player.I.event_sound_volume_changed += HandleOnSoundsVolumeChanged;
            AppTimer.I.event_GameTimeScaleChanged += HandleOnTimeScale;
        }

        private void OnDisable()
        {
            uiItem.OnClick -= HandleOnClick;
            Player.I.event_sound_volume_changed -= HandleOnSoundsVolumeChanged;
            AppTimer.I.event_GameTimeScaleChanged -= HandleOnTimeScale;

            // Disabling reports the chest as gone, but only once EnemyManager has been set up.
            if(EnemyManager.Inited)
                EnemyManager.I.HandleEnemyDestroyed(this);
        }

        private void OnDestroy()
        {
            AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
        }

        public void HandleOnSoundsVolumeChanged()
        {
            // Example: a SoundVolume of 40 gives a volume of 0.4.
            m_ChestSource.volume = Player.I.SoundVolume / 100f;
        }

        public void HandleOnTimeScale(float scale)
        {
            if (scale == 0.0f)
                m_ChestSource.Pause();
            else
                m_ChestSource.UnPause();
        }

        void StartRunToNextPoint()
        {
            if (coroutine_RunToNextPoint != null)
                StopCoroutine(coroutine_RunToNextPoint);
            
            coroutine_RunToNextPoint = RunToNextPoint();
            StartCoroutine(coroutine_RunToNextPoint);
        }

        protected override void OnPathPointChanged()
        {
            base.OnPathPointChanged();
        }

        IEnumerator coroutine_RunToNextPoint;

        int pathDeltaInd = 1;

        /// <summary>
        /// The index moves by pathDeltaInd and turns around at either end. Example with points A,
        /// B, C and D: leaving D at index 3 makes the index 4, so the step flips to -1 and the
        /// index becomes 2, heading for C. Each turn counts as a pass, and the second one, which
        /// exceeds kPassCount, sends the chest back to its spawn.
        /// </summary>
        IEnumerator RunToNextPoint()
        {
            if (pathPoints.Count <= 0)
                yield break;

            // With a single waypoint the chest stays in place, playing the default Act_None
            // animation.
            if(pathPoints.Count == 1)
            {
                PlayAnimation(ActionType.Act_None);
                yield break;
            }

            // delay is the number of seconds spent at the current waypoint before leaving it.
            if (pathPoints[curPathPointInd].delay != 0)
            {
                PlayAnimation(ActionType.Act_None);
                yield return new WaitForSeconds(pathPoints[curPathPointInd].delay);
            }

            while (isRunPaused)
                yield return new WaitForFixedUpdate();

            PathPoint curPoint = pathPoints[curPathPointInd].point;

            // A one-shot waypoint is removed instead of stepped past, so the same index now points
            // at the next entry.
            if (pathPoints[curPathPointInd].isOneShot)
            {
                pathPoints.RemoveAt(curPathPointInd);
            }
            else
            {
                curPathPointInd += pathDeltaInd;
            }

            // When the list ends where it starts, moving forward wraps to index 1 instead, and the
            // turn-around test below does not fire for that step.
            if (curPathPointInd == pathPoints.Count)
                if (pathPoints[pathPoints.Count - 1].point == pathPoints[0].point)
                {
                    curPathPointInd = 1;
                }

            if ((curPathPointInd == pathPoints.Count && pathDeltaInd == 1) || (curPathPointInd == -1 && pathDeltaInd == -1))
            {
                pathDeltaInd *= -1;
                curPathPointInd += pathDeltaInd * 2;
                m_CurrentPassCount++;
                if (m_CurrentPassCount > kPassCount)
                {
                    if(coroutine_RunToNextPoint != null)
                    StopCoroutine(coroutine_RunToNextPoint);
                    RunToSpawnPoint();
                    yield break;
                }
            }
            

            PathPoint nextPoint = pathPoints[curPathPointInd].point;
            // Pathfinding starts from the waypoint just left, because GetPathToPoint routes from
            // ObjectPathPoint.
            ObjectPathPoint = curPoint;
            curPath = GetPathToPoint(nextPoint);
            // Passing StartRunToNextPoint as the callback chains the next leg when this one ends.
            StartRunToObject(StartRunToNextPoint, curPath, null);
        }

        public void RunToSpawnPoint()
        {
            isRunPaused = false;

            uiItem.gameObject.SetActive(false);

            // Uses the first point of the unmodified waypoint list in info, even if one-shot
            // points were removed. The click UI is hidden first, and arrival destroys the chest
            // after 0.1 s.
            curPath = GetPathToPoint(info.path.points[0].point);
            StartRunToObject(() => { DeInit(destroy: true, destroyDelay: 0.1f); }, curPath, null);
        }

        protected float prevAnimTime;
        /// <summary>
        /// On freeze, saves the current state and its normalized time, then shows idle. On resume,
        /// replays that exact state and time once. A prevAnimNameHash of -1 means nothing is saved.
        /// </summary>
        private void HandleGameTimeScaleChanged(float val)
        {
            if (animator == null)
                return;

            if (Mathf.Approximately(val, 0))
            {
                prevAnimNameHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                prevAnimTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                animator.Play("idle");
            }
            else if (prevAnimNameHash != -1)
            {
                animator.Play(prevAnimNameHash, 0, prevAnimTime);
                prevAnimNameHash = -1;
                prevAnimTime = 0;
            }
        }

        protected int prevAnimNameHash = -1;

        private void HandleOnClick()
        {
            m_ClickCount++;

            if (m_CurrentBlinkRoutine != null)
                StopCoroutine(m_CurrentBlinkRoutine);

            m_CurrentBlinkRoutine = StartCoroutine(BlinkRoutine());
         
            // Example: with the default of 3, the first two clicks play the click sound, and the
            // third and any later clicks set the Dead trigger.
            if (m_ClickCount > (m_DeadClickCount - 1))
            {
                animator.SetTrigger(kDeadTriggerName);
            }
            else
            {
                AudioManager.I.PlaySound(AudioClipId.sound_chest_click);
            }
        }

        /// <summary>
        /// Holds Blink true for one frame to give the animator a short pulse. Restarting it on each
        /// click keeps the pulses from overlapping.
        /// </summary>
        private IEnumerator BlinkRoutine()
        {
            animator.SetBool(kBlinkBoolName, true);

            yield return null;
            
            animator.SetBool(kBlinkBoolName, false);
        }

        /// <summary>
        /// Random.Range with int bounds leaves out the upper bound, so each resource gets 3 to 6.
        /// </summary>
        public void OnDead()
        {
            AudioManager.I.PlaySound(AudioClipId.sound_chest_die);

            ResourcesAmount amount = new ResourcesAmount
            {
                food = Random.Range(3, 7),
                gem = Random.Range(3, 7),
                stone = Random.Range(3, 7),
                wood = Random.Range(3, 7)
            };

            Player.I.AddResources(amount, gameObject.transform.position);

            DeInit(destroy: true);
        }
        
    }
}
