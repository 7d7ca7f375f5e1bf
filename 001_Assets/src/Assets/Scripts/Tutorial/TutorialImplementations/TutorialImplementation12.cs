/*
 * Gremlin tutorial. Launch hides the arrow and tip and unpauses the level timer. When a gremlin is
 * created, the UI is blocked, the arrow and tip appear, and the arrow is attached above the
 * gremlin. Clicking the tip or a gremlin being destroyed advances the tutorial. OnEnable and
 * OnDisable attach and detach the EnemyManager events.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>   Tutorial implementation 12 - Gremlin. </summary>
    public class TutorialImplementation12 : TutorialImplementation
    {
        #region FIELDS: PRIVATE (CACHED)

        /// <summary>   The gremlin was created handler is called. </summary>
        private bool gremlinWasCreatedHandlerCalled;

        #endregion FIELDS: PRIVATE (CACHED)

        #region FIELDS: PRIVATE (SERIALIZED)

        /// <summary> The arrow. </summary>
        [SerializeField]
        private Transform arrow;
        
        /// <summary> The tip. </summary>
        [SerializeField]
        private Transform tip;

        #endregion FIELDS: PRIVATE (SERIALIZED)

        #region METHODS: PRIVATE (MonoBehaviour)

        /// <inheritdoc />
        private void OnEnable()
        {
            // Reset so that OnDisable knows the created handler is still attached.
            gremlinWasCreatedHandlerCalled = false;
            EnemyManager.I.gremlinWasCreated_event += GremlinWasCreated_handler;
            // A gremlin being destroyed calls Next directly.
            EnemyManager.I.gremlinWasDestroied_event += Next;
        }

        /// <inheritdoc />
        private void OnDisable()
        {
            // The created handler removes itself once it runs, so it is detached here only if it
            // never ran.
            if(!gremlinWasCreatedHandlerCalled && EnemyManager.Inited)
            {
                EnemyManager.I.gremlinWasCreated_event -= GremlinWasCreated_handler;
            }

            if(EnemyManager.Inited)
            {
                EnemyManager.I.gremlinWasDestroied_event -= Next;
            }

        }

        #endregion METHODS: PRIVATE (MonoBehaviour)

        #region METHODS: PUBLIC (ITutorialImplementation)

        /// <inheritdoc />
        public override void Launch()
        {
            base.Launch();
            arrow.gameObject.SetActive(false);
            GameGUIManager.I.UIBlockerSetActive(false);
            tip.gameObject.SetActive(false);
            TimerPanel timerPanel = FindObjectOfType<TimerPanel>();
            // Unity's object truth check is false when no TimerPanel was found.
            if (timerPanel)
            {
                timerPanel.PauseTimer = false;
            }
        }

        #endregion METHODS: PUBLIC (ITutorialImplementation)

        #region METHODS: PRIVATE

        /// <summary> Handler, called when the gremlin was created. </summary>
        private void GremlinWasCreated_handler(Gremlin gremlin)
        {
            gremlinWasCreatedHandlerCalled = true;
            GameGUIManager.I.UIBlockerSetActive(true);
            // One-shot: later gremlins do not move the arrow again.
            EnemyManager.I.gremlinWasCreated_event -= GremlinWasCreated_handler;
            arrow.gameObject.SetActive(true);
            tip.gameObject.SetActive(true);
            arrow.parent = gremlin.transform;
            // Parented to the gremlin, so the arrow follows it at 200 units up and 90 in z.
            arrow.localPosition = new Vector3(0f, 200f, 90f);
        }

        /// <summary>   Executes the 'tip clicked' action. </summary>
        private void OnTip_clicked(tk2dUIItem btn)
        {
            // Moves the arrow under the tip so it stops following the gremlin.
            arrow.parent = tip.transform;
            ObjButton_Clicked(btn);
            Next();
        }

        #endregion METHODS: PRIVATE
    }
}
