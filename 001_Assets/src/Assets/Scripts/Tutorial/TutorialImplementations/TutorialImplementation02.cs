/*
 * Tutorial that holds at step pauseAfterStep until the game reports a bridge built. While it
 * holds, the current step is hidden and the UI blocker is off so the player can build. The bridge
 * event sets the flag and calls Next again, which then advances.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace TimeManagerEngine
{
    public class TutorialImplementation02 : TutorialImplementation
    {
        #region FIELDS: PRIVATE (SERIALIZED)

        [SerializeField]
        private int pauseAfterStep;

        #endregion FIELDS: PRIVATE (SERIALIZED)

        #region FIELDS: PRIVATE

        private bool bridgeBuild;

        #endregion FIELDS: PRIVATE

        #region ENABLE | DISABLE

        /// <inheritdoc />
        private void OnEnable()
        {
            GameLogicManager.Instance.event_bridge_build += OnBridgeBuiled;
        }

        #endregion ENABLE | DISABLE 

        #region METHODS: PUBLIC

        /// <inheritdoc />
        protected override void Next()
        {
            // If the bridge event fired before this step was reached, the flag is already set and
            // the step passes without holding.
            if (pauseAfterStep == curTutorialIndex && !bridgeBuild)
            {
                GameGUIManager.I.UIBlockerSetActive(false);
                HideCurrent();
                return;
            }

            base.Next();
        }

        #endregion METHODS: PUBLIC 

        #region METHODS: PRIVATE

        /// <summary>   Handler for bridge builded. </summary>
        private void OnBridgeBuiled()
        {
            bridgeBuild = true;
            Next();
        }

        #endregion METHODS: PRIVATE 
    }

}
