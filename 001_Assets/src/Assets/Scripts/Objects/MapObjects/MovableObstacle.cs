/*
 * Runs an obstacle that never stays removed. DeInit hides it and starts a coroutine that waits out
 * a minimum delay plus a quiet period with no queued or running actions. The coroutine then moves
 * the obstacle to a random point from its path list and shows it again.
 */
namespace Assets.Scripts.Objects.MapObjects {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TimeManagerEngine;
    using UnityEngine;

    /// <summary>
    /// path holds the PathPoint IDs the obstacle can reappear at; minDelay is the minimum number of
    /// seconds it stays hidden.
    /// </summary>
    public class MovableObstacleInfo
    {
        public List<int> path;
        public float minDelay;
    }

    public class MovableObstacle : Obstacle
    {
        [SerializeField]
        private Collider collider;
        [SerializeField]
        private Animator animator;
        private const string SHOW_ANIMATION_NAME = "zuzuIdle";
        private const string HIDE_ANIMATION_NAME = "zuzuHide";
        public MovableObstacleInfo info;
        private float leftTimeForSpawn;

        public override void Init(ObjectType objType)
        {
            if (this.info == null)
            {
                // Without preset info, every currently empty path point may be used, with a 3
                // second delay.
                this.info = new MovableObstacleInfo { path = this.RandomPoints, minDelay = 3f };
            }
            base.Init(objType);
        }

        public void SetActive(bool active)
        {
            this.collider.enabled = active;
            if (active)
            {
                this.animator.Play(SHOW_ANIMATION_NAME);
            }
            else
            {
                this.animator.Play(HIDE_ANIMATION_NAME);
            }
        }

        /// <summary>
        /// Does not call base DeInit. It hides the obstacle, takes it off its path point and
        /// schedules its return.
        /// </summary>
        public override bool DeInit(bool destroy = false, float destroyDelay = 0f)
        {
            GameLogicManager.I.movableObst();
            this.SetActive(false);
            this.objectPathPoint.PointObjects.Clear();
            this.leftTimeForSpawn = this.info.minDelay;
            base.StartCoroutine(this.WaitForReCreate());
            return false;
        }

        private bool WorkersInAction =>
            (ActionsQueueManager.I.actionsInProgress.Count != 0);

        private bool QueueAction =>
            (ActionsQueueManager.I.actionsQueue.Count != 0);

        /// <summary>
        /// Sorts by a random key from 0 to 9 to shuffle the points, then keeps the empty ones.
        /// </summary>
        private System.Collections.Generic.List<int> RandomPoints =>
            (from p in PathGraph.I.pathPoints.OrderBy<PathPoint, int>(p => UnityEngine.Random.Range(0, 10))
                where p.IsEmprtyPoint
                select p.PointID).ToList<int>();

        private System.Collections.IEnumerator WaitForReCreate()
        {
            while (true)
            {
                // Appears again only after the delay has run out and both the action queue and the
                // actions in progress are empty, so no unit is walking while the obstacle moves.
                if (((this.leftTimeForSpawn < 0f) && !this.WorkersInAction) && !this.QueueAction)
                {
                    break;
                }
                this.leftTimeForSpawn -= UnityEngine.Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            int randomElement = this.info.path.RandomElement<int>();
            PathPoint pathPointById = PathGraph.I.GetPathPointById(randomElement);
            // Keeps the current z so the obstacle stays on its draw layer.
            base.transform.position = new Vector3(pathPointById.PointPosition.x, pathPointById.PointPosition.y, base.transform.position.z);
            this.ObjectPathPoint = pathPointById;
            this.SetActive(true);
        }
    }
}
