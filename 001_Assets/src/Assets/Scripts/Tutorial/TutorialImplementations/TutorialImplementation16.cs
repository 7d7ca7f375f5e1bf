/*
 * Tutorial that combines an obstacle-removal hold with a gremlin pointer. Awake takes the last
 * step out as gremlinTip and, in Easy mode, also drops the held step. Next holds at pauseAfterStep
 * until an obstacle is removed at targetPosition. When a gremlin is created while this object is
 * active, the gremlin step is appended again, the arrow is attached to the gremlin, and the index
 * is stepped back before Next runs.
 */
using UnityEngine;
using System.Linq;

namespace TimeManagerEngine
{
    public class TutorialImplementation16 : TutorialImplementation
    {

        #region FIELDS: PRIVATE (CACHED)

        /// <summary>   The gremlin was created handler is called. </summary>
        private bool gremlinWasCreatedHandlerCalled;

        #endregion FIELDS: PRIVATE (CACHED)


        #region FIELDS: PRIVATE (SERIALIZED)

        /// <summary> The arrow. </summary>
        [SerializeField]
        private Transform arrow;

        #endregion FIELDS: PRIVATE (SERIALIZED)

        #region FIELDS: PRIVATE

        private bool obstacleRemoved;
        private GameObject gremlinTip;

        [SerializeField]
        private int pauseAfterStep = 1;

        #endregion FIELDS: PRIVATE

        [SerializeField]
        private Vector2 targetPosition = new Vector2(-705, 284);

        #region METHODS: PUBLIC

        protected override void Next()
        {
            if (pauseAfterStep == curTutorialIndex && !obstacleRemoved)
            {
                GameGUIManager.I.UIBlockerSetActive(false);
                HideCurrent();
                return;
            }

            base.Next();
        }

        private void OnObstacleRemoved(Vector3 position)
        {
            // Matches on integer-truncated x and y against targetPosition.
            if ((int)targetPosition.x == (int)position.x && (int)targetPosition.y == (int)position.y)
            {
                obstacleRemoved = true;
                Next();
            }
        }

        #endregion METHODS: PUBLIC 

        #region METHODS: PROTECTED (MonoBehaviour)

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();

            // The last step is held back and re-added only when a gremlin appears. Example: steps
            // [A, B, C, G] become [A, B, C], with G kept aside.
            gremlinTip = tutorials.LastOrDefault();
            tutorials.Remove(gremlinTip);

            if(Player.Instance.CurrentMode == Mode.Easy)
            {
                // Easy mode removes the held step and moves the hold to index 0. Example: with
                // pauseAfterStep 1, [A, B, C] becomes [A, C].
                tutorials.Remove(tutorials[pauseAfterStep]);
                pauseAfterStep = 0;
            }
        }

        /// <inheritdoc />
        private void OnEnable()
        {
            gremlinWasCreatedHandlerCalled = false;
            GameLogicManager.Instance.obstacleRemoved += OnObstacleRemoved;
            EnemyManager.I.gremlinWasCreated_event += GremlinWasCreated_handler;
        }


        /// <inheritdoc />
        public override void Launch()
        {
            base.Launch();
            arrow.gameObject.SetActive(false);
            GameGUIManager.I.UIBlockerSetActive(false);
            gremlinTip.gameObject.SetActive(false);
            TimerPanel timerPanel = FindObjectOfType<TimerPanel>();
            if(timerPanel)
            {
                timerPanel.PauseTimer = false;
            }
        }

        #endregion METHODS: PROTECTED (MonoBehaviour)

        #region METHODS: PRIVATE

        /// <summary> Handler, called when the gremlin was created. </summary>
        private void GremlinWasCreated_handler(Gremlin gremlin)
        {
            // While this object is inactive the handler stays attached, so a later gremlin can
            // still trigger it.
            if (!gameObject.activeSelf) return;
            gremlinWasCreatedHandlerCalled = true;
            GameGUIManager.I.UIBlockerSetActive(true);
            EnemyManager.I.gremlinWasCreated_event -= GremlinWasCreated_handler;
            arrow.gameObject.SetActive(true);
            // The held-back gremlin step goes to the end of the list.
            tutorials.Add(gremlinTip);
            arrow.parent = gremlin.transform;
            arrow.localPosition = new Vector3(0f, 200f, 90f);
            // The index drops by one before Next, and the pauseAfterStep check in the override
            // reads the lowered value.
            curTutorialIndex--;
            Next();
        }

        #endregion METHODS: PRIVATE

        #region METHODS: PROTECTED (TutorialImplementation)

        /// <inheritdoc />
        protected override void OnFinish()
        {
            // Only hides the arrow; the base OnFinish is not called here.
            arrow.gameObject.SetActive(false);
        }

        #endregion METHODS: PROTECTED (TutorialImplementation)
    }
}
