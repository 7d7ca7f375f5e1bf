/*
 * Tutorial that holds at step pauseAfterStep until an obstacle is removed at one of
 * targetObstaclesPositions. While it holds, the step is hidden and the UI blocker is off. A
 * matching removal sets the flag and calls Next again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TimeManagerEngine
{
    public class TutorialImplementation11 : TutorialImplementation
    {
        #region FIELDS: PUBLIC (SERIALIZED)

        [SerializeField]
        private int pauseAfterStep;

        [SerializeField]
        private List<Vector3> targetObstaclesPositions = new List<Vector3>();

        #endregion FIELDS: PUBLIC (SERIALIZED)
        
        #region FIELDS: PRIVATE

        private bool bridgeBuild;

        #endregion FIELDS: PRIVATE 

        #region METHODS: PRIVATE (MonoBehaviour)

        /// <inheritdoc />
        private void OnEnable()
        {
            GameLogicManager.Instance.obstacleRemoved += OnObstacleRemoved;
        }

        #endregion METHODS: PRIVATE (MonoBehaviour)

        #region METHODS: PROTECTED (TutorialImplementation)

        /// <inheritdoc />
        protected override void Next()
        {
            if (pauseAfterStep == curTutorialIndex && !bridgeBuild)
            {
                GameGUIManager.I.UIBlockerSetActive(false);
                HideCurrent();
                return;
            }

            base.Next();
        }

        #endregion METHODS: PROTECTED (TutorialImplementation)

        #region METHODS: PRIVATE

        /// <summary> Handler, called when the obstacle removed. </summary>
        private void OnObstacleRemoved(Vector3 position)
        {
            // Positions match on integer-truncated x and y. With an empty list, no removal matches
            // and the hold is never released.
            if (targetObstaclesPositions.Any(
                p => (int)p.x == (int)position.x && (int)p.y == (int)position.y))
            {
                // Set before Next so that the override no longer holds.
                bridgeBuild = true;
                Next();
            }
        }

        #endregion METHODS: PRIVATE
    }
}
