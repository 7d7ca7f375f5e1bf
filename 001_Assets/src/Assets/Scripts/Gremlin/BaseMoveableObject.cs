/*
 * Moves a game object along a route on the path graph, one segment at a time, turning its model
 * toward each segment and choosing the animation and its speed. GetPathToPoint asks the graph for
 * a route and puts the object's current position in front of it. StartRunToObject then runs
 * RunToObject as the one tracked coroutine, which takes points off the front of the route, hands
 * off at portals and cableways, waits at closed ferns and calls a callback on arrival. Outside
 * callers steer a run through isRunPaused and isRunContinued. PlayAnimation is the single way
 * animations change, and subclasses hook its reset, naming and sound steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class BaseMoveableObject : BaseObject
    {
        [Header("BaseMoveableObject Fields")]
        public Transform modelTransfrom;

        public GameObject modelShadow;
        public Animator animator;
        public float extraAngle;

        protected IEnumerator curRunCoroutine;
        [HideInInspector]
        public BaseObject target;

        /// <summary>
        /// Added to every path point while running, so a moving object ends up 200 further along z
        /// than the point itself.
        /// </summary>
        public static readonly Vector3 WorkersLayer = new Vector3(0, 0, 200);
        protected static readonly float RunSpeed = 500.0f;

        protected static readonly float DefaultAnimatorSpeed = 1.75f;

        protected PathInfo curPath = new PathInfo();

        /// <summary>
        /// Units per second before the game time step is applied. The type tests run in order, so
        /// any Unit subclass gets the boosted speed. Example: with MovementSpeedCoeff 1.2 a Unit
        /// runs at 600 and a Gremlin at 250.
        /// </summary>
        protected float curRunSpeed {
            get {
                if (this is Unit)
                {
                    return RunSpeed * BoostsManager.I.MovementSpeedCoeff;
                }
                if (this is Chest)
                {
                    return RunSpeed;
                }
                if (this is Gremlin)
                {
                    return RunSpeed * 0.5f;
                }
                return RunSpeed;
            }
        }
        /// <summary>
        /// While true, RunToObject holds still at the start of each frame. SetPause sets it, and so
        /// does a closed fern on the route.
        /// </summary>
        protected bool isRunPaused;
        /// <summary>
        /// Set by ContinueRunAnimation. RunToObject replays the run animation every frame until the
        /// run ends and clears it.
        /// </summary>
        protected bool isRunContinued;

        /// <summary>
        /// Captured in Start so that SetVisibleCharacterModel can restore the model after hiding it
        /// at zero scale.
        /// </summary>
        private Vector3 modelStartScale = Vector3.one;

        protected virtual PathInfo GetPathToObject(BaseObject obj)
        {
            return GetPathToPoint(obj.ObjectPathPoint);
        }

        protected virtual PathInfo GetPathToPoint (PathPoint point)
        {
            // The route starts at ObjectPathPoint, so that field must be current before a path is
            // requested.
            PathInfo path = PathGraph.I.CalculatePath(ObjectPathPoint, point);
            // Adds a first point with ID -1 at the object's actual position, which RunToObject
            // drops without recording. Example: an object at (10, 20, 200) with the first graph
            // point at z 5 gives a start point of (10, 20, 5).
            PathPoint startPoint = new PathPoint();
            startPoint.PointID = -1;
            Vector3 startPos = transform.position;
            startPos.z = path[0].PointPosition.z;
            startPoint.PointPosition = startPos;
            path.Insert(0, startPoint);
            return path;
        }

        private void OnGUI()
        {
        }

        /// <summary>
        /// Stops any run already in progress, so only one RunToObject moves the object at a time.
        /// The new coroutine is kept in curRunCoroutine so that later calls can stop it.
        /// </summary>
        protected void StartRunToObject(Action callback, PathInfo path, BaseObject obj)
        {
            if (curRunCoroutine != null)
            {
                StopCoroutine(curRunCoroutine);
                curRunCoroutine = null;
            }

            curRunCoroutine = RunToObject(callback, path, obj);
            StartCoroutine(curRunCoroutine);
        }

        /// <summary>
        /// Needs at least two points, the first being where the object stands. When it passes the
        /// end of a segment it takes the next point, works out the new direction and heading, and
        /// updates ObjectPathPoint. After the last point it snaps to endPos, faces obj, calls
        /// callback and then takes obj's path point.
        /// </summary>
        protected IEnumerator RunToObject(Action callback, PathInfo path, BaseObject obj)
        {
            Vector3 direction = Vector3.zero;
            Vector3 endPos = Vector3.zero;
            Vector3 nextPos = Vector3.zero;
            bool isNextPnt = true;

            PlayAnimation(ActionType.Act_None);

            PathInfo newPath = new PathInfo(path);

            path = newPath;

            // The object is placed exactly here before the loop breaks.
            endPos = path[path.Count - 1].PointPosition + WorkersLayer;

            float curDistance = Vector3.Distance(transform.position, path[1].PointPosition + WorkersLayer);
            float distanceFromFirstPoint = Vector3.Distance(path[0].PointPosition + WorkersLayer, path[1].PointPosition + WorkersLayer);
            if (curDistance > distanceFromFirstPoint)
            {
                // we can't go to first path point, so we are on unwalkable position
            }

            // path[0] is normally the -1 start point, and only a real graph point is recorded
            // before it is dropped.
            if (path[0].PointID != -1)
                ObjectPathPoint = path[0];
            path.RemoveAt(0);

            isNextPnt = true;
            while (transform.position != endPos)
            {
                // The wait comes first, so the first step of movement happens one frame after the
                // run starts.
                yield return new WaitForEndOfFrame();
                while (isRunPaused)
                {
                    yield return new WaitForEndOfFrame();
                }

                if (isRunContinued)
                    PlayAnimation(ActionType.Act_None);

                if (isNextPnt)
                {
                    isNextPnt = false;

                    if (path.Count > 0)
                    {
                        // At an activated portal whose next point is not a portal, the portal
                        // takes over the move and its entry point is skipped. The cableway check
                        // below works the same way. Both act only when at least two points remain,
                        // so path[0] still exists afterwards.
                        if (path.Count > 1 && path[0].IsActivatedPortalPoint && !path[1].IsActivatedPortalPoint)
                        {
                            Portal portal = path[0].PointObjects.FirstOrDefault(x => x.IsPortal) as Portal;
                            if (portal != null)
                            {
                                portal.HandleMoveableObjectEnteredOtherPortal(this);
                                path.RemoveAt(0);
                            }
                        }

                        if (path.Count > 1 && path[0].IsRepairedCablewayPoint && !path[1].IsRepairedCablewayPoint)
                        {
                            Cableway cableway = path[0].PointObjects.FirstOrDefault(x => x.IsCableway) as Cableway;
                            if (cableway != null)
                            {
                                cableway.HandleMoveableObjectEnteredOtherPortal(this);
                                path.RemoveAt(0);
                            }
                        }

                        // A closed fern blocks the way. A Fireman opens it itself, while any other
                        // object waits in idle until CheckObstacleRemoved sees it open.
                        if (path[0].IsObstaclePoint)
                        {
                            var fern = path[0].PointObjects.Find(obstacle => obstacle.ObjectType == ObjectType.Obst_Fern01) as Obstacle;
                            if (fern && !fern.IsOpened)
                            {
                                // fireman исключение
                                if (this is Fireman)
                                {
                                    fern.FernOpened();
                                    // как будто отчищаем его
                                }
                                else
                                {
                                    PlayAnimation(ActionType.Act_None, "idle");
                                    isRunPaused = true;
                                    yield return StartCoroutine(CheckObstacleRemoved(fern));
                                }
                            }
                        }
                        nextPos = path[0].PointPosition + WorkersLayer;
                        direction = nextPos - transform.position;

                        if (path[0].PointID != -1)
                            ObjectPathPoint = path[0];

                        direction.Normalize();
                        path.RemoveAt(0);

                        // The heading is the angle between direction and world up, made negative
                        // when the object moves left. Example: (1, 0, 0) gives 90 and (-1, 0, 0)
                        // gives -90, and extraAngle is then added.
                        float angle = Mathf.Acos(Vector3.Dot(direction, Vector3.up)) * Mathf.Rad2Deg;
                        if (direction.x < 0)
                            angle *= -1;

                        modelTransfrom.localEulerAngles = new Vector3(0, angle + extraAngle, 0);
                    }
                    else
                    {
                        SetPosition(endPos);
                        if (obj != null)
                        {
                            LookAt(obj.transform.position);
                        }
                        break;
                    }
                }

                // Example: at 500 units per second and a gameDTime of 0.02, the object moves 10
                // units this frame.
                SetPosition(transform.position + direction * this.curRunSpeed * AppTimer.I.gameDTime);

                // Each empty branch means nextPos has been passed on an axis the object is moving
                // along, or the direction has no x or y. Any of them falls through to take the
                // next point, while the final else keeps heading for the same point. The overshoot
                // is not pulled back, so the next direction is measured from where the object
                // ended up.
                if ((direction.x > 0) && (transform.position.x > nextPos.x))
                {
                }
                else if ((direction.x < 0) && (transform.position.x < nextPos.x))
                {
                }
                else if ((direction.y > 0) && (transform.position.y > nextPos.y))
                {
                }
                else if ((direction.y < 0) && (transform.position.y < nextPos.y))
                {
                }
                else if (Mathf.Approximately(direction.x, 0) && Mathf.Approximately(direction.y, 0))
                {
                }
                else
                    continue;

                isNextPnt = true;
            }

            // callback runs before obj's path point is taken over and before isRunContinued is
            // cleared.
            if (callback != null)
                callback();

            if (obj != null && obj.ObjectPathPoint.PointID != -1)
                ObjectPathPoint = obj.ObjectPathPoint;

            isRunContinued = false;
        }

        /// <summary>
        /// Checks every frame. Clearing isRunPaused here is what lets RunToObject leave its pause
        /// loop.
        /// </summary>
        private IEnumerator CheckObstacleRemoved(Obstacle targetObstacle)
        {
            while (!targetObstacle.IsOpened)
                yield return null;

            isRunPaused = false;
            PlayAnimation(ActionType.Act_None);
        }

        /// <summary>
        /// Uses the same heading math as RunToObject, but pos is first moved onto the workers layer
        /// so that only the x and y difference turns the model.
        /// </summary>
        protected void LookAt(Vector3 pos)
        {
            Vector3 direction = pos;
            direction.z = WorkersLayer.z;
            direction -= transform.position;
            direction.Normalize();

            float angle = Mathf.Acos(Vector3.Dot(direction, Vector3.up)) * Mathf.Rad2Deg;
            if (direction.x < 0)
                angle *= -1;

            modelTransfrom.localEulerAngles = new Vector3(0, angle + extraAngle, 0);
        }

        protected virtual void SetPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        /// <summary>
        /// The order matters: related objects are reset before the naming step, which may switch
        /// some of them back on, and the speed is looked up by the final name.
        /// </summary>
        protected virtual void PlayAnimation(ActionType action, string animName = null)
        {
            // do some common actions here, for units, and compose animator name
            ResetAnimationRelatedObjects();
            animName = GetAnimationNameAndEnableObjects(action, animName);
            if (animator != null)
            {
                animator.speed = GetAnimationSpeed(animName);
                animator.Play(animName);
            }

            CallSoundAccordingToAnimation(animName);
        }
        protected virtual void CallSoundAccordingToAnimation(string animName)
        {
            // Here we must do some actions for some units
            // For example: play sound, etc
        }
        public float GetAnimationSpeed(string animName)
        {
            // Example: "Run" is hashed as "Base Layer.Run", which matches the fullPathHash used by
            // the AnimatorStateInfo overload.
            return GetAnimationSpeed(Animator.StringToHash($"Base Layer.{animName}"));
        }
        public float GetAnimationSpeed(AnimatorStateInfo anim)
        {
            return GetAnimationSpeed(anim.fullPathHash);
        }
        /// <summary>
        /// For Units, the run state follows the movement boost, idle keeps the default speed and
        /// every other state follows the work boost. Example: a WorkSpeedCoeff of 2 gives a Unit
        /// 3.5 on a work state.
        /// </summary>
        public virtual float GetAnimationSpeed(int animNameHash)
        {
            // default animator speed for moveable objects
            if (this is Unit)
            {
                if (animNameHash == Animator.StringToHash("Base Layer.Run"))
                {
                    return DefaultAnimatorSpeed * BoostsManager.I.MovementSpeedCoeff;
                }
                else if (animNameHash == Animator.StringToHash("Base Layer.idle"))
                {
                    return DefaultAnimatorSpeed;
                }
                else
                {
                    return DefaultAnimatorSpeed * BoostsManager.I.WorkSpeedCoeff;
                }
            }
            return DefaultAnimatorSpeed;
        }

        protected virtual void ResetAnimationRelatedObjects()
        {
        }

        /// <summary>
        /// Without an explicit name, every action maps to the run state.
        /// </summary>
        protected virtual string GetAnimationNameAndEnableObjects(ActionType action, string animName = null)
        {
            if (!string.IsNullOrEmpty(animName))
                return animName;

            return "Run";
        }

        protected virtual void Start()
        {
            modelStartScale = modelTransfrom.localScale;

            isRunPaused = false;
        }

        /// <summary>
        /// Hides the model by scaling it to zero rather than deactivating it. Showing it again
        /// restores the scale captured in Start.
        /// </summary>
        public void SetVisibleCharacterModel(bool val)
        {
            modelTransfrom.transform.localScale = val ? modelStartScale : Vector3.zero;
            modelShadow.SetActive(val);
        }

        /// <summary>
        /// true pauses a running RunToObject at its next frame, and false lets it continue.
        /// </summary>
        public void SetPause(bool move)
        {
            isRunPaused = move;
        }

        public void ContinueRunAnimation()
        {
            isRunContinued = true;
        }
    }
}
