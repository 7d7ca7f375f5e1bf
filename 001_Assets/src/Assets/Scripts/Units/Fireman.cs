/*
 * Sends a fireman to its target, first fetching water from a water column when the target needs
 * it, and plays the hose or bucket animations whose events carry the work on. RunToWorkObject
 * chooses between the water trip and a direct run. The water trip goes through WaterColumnReached,
 * WaterColumn_waitQueue and WaterColumn_GetWater, then restarts the job with haveWater set.
 * Against a gremlin the fireman stops one point short and honks, and animation events then send
 * the enemy away and end or resume the work. haveWater, target and currentEnemy decide which
 * animation and props are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Fireman : Unit
    {
        [Header("Fireman Fields")]
        public GameObject bucket;
        public GameObject bucket_idle;
        public GameObject pipe;
		public bool haveWater;
		public WaterColumn targetWaterColumn;
		public WorkPoint waterColumnWorkPoint;

		/// <summary>
		/// Registered in ObjectsManager.firemans so OnGremlinReached can find the other firemen.
		/// The three props start hidden and are added to animationRelatedObjects.
		/// </summary>
		protected override void Start()
        {
            base.Start();
            ObjectsManager.I.firemans.Add(this);
            bucket.gameObject.SetActive(false);
            pipe.gameObject.SetActive(false);
            bucket_idle.gameObject.SetActive(false);

            animationRelatedObjects.Add(bucket);
            animationRelatedObjects.Add(bucket_idle);
            animationRelatedObjects.Add(pipe);
        }

		protected override void RunToWorkObject(Action callback)
		{
			isFree = false;
            Gremlin gremlin = target as Gremlin;
            if (target && gremlin != null)
		        gremlin.PrepareForFireman();

            // Garden trees and dry farms need water, and a dry farm may only use columns of type
            // Obj_WaterColumn.
            bool needWater = target.IsGardenTree;

            Farm farm = target as Farm;
            bool isDryFarm = false;
            if (farm != null)
            {
                if (farm.farmState == FarmState.Dry)
                {
                    isDryFarm = true;
                    needWater = true;
                }
            }
				
			waterColumnWorkPoint = null;
			if (needWater && !haveWater)
			{
				// After ordering by queue size, only the columns tied with the first are kept, and
				// the nearest reachable one among them wins. Example: queue sizes 0, 0 and 2 leave
				// the two empty columns to be compared by path length.
				List<WaterColumn> columns = ObjectsManager.I.waterColumnsList.Where(a => !a.isDestroyed && (!isDryFarm || a.ObjectType == ObjectType.Obj_WaterColumn)).SortBy((a, b) => { return a.queue.Count < b.queue.Count; }).ToList();
				columns = columns.Where(a => a.queue.Count == columns[0].queue.Count).ToList();

				PathInfo minPath = null;
				targetWaterColumn = null;
				foreach (WaterColumn w in columns)
				{
                    PathInfo path = PathGraph.I.CalculatePath(this.ObjectPathPoint, w.ObjectPathPoint);
                    // Routes marked PNT_NO_WAY are skipped, so if no column can be reached, no run
                    // is started here.
                    if(path.length != PathPointToFind.PNT_NO_WAY)
					if (minPath == null || path.length < minPath.length)
					{
						targetWaterColumn = w;
						minPath = path;
					}
				}

				if (targetWaterColumn != null)
				{
					// A queue point is reserved and the fireman joins the column's queue before
					// running there.
					waterColumnWorkPoint = targetWaterColumn.GetFreeQueuePoint();
					waterColumnWorkPoint.CurrentWorker = this;
					targetWaterColumn.queue.Add(this);

					curPath = GetPathToPoint(targetWaterColumn.ObjectPathPoint);
					AddWorkPointToPath(curPath, waterColumnWorkPoint);

					StartRunToObject(WaterColumnReached, curPath, targetWaterColumn);
				}
			}
			else
			{
                curPath = GetPathToObject(target);

                if (gremlin != null)
                {
                    // For a gremlin, the last point, which is the gremlin's own, is dropped so the
                    // fireman stops one point short.
                    curPath = GetPathToObject(target);
                    curPath.RemoveAt(curPath.Count - 1);
                }

                base.RunToWorkObject(callback);
			}
		}

		protected void WaterColumnReached()
		{
			StartCoroutine(WaterColumn_waitQueue(WaterColumn_StartGetWater));
		}

        protected override void RunToHouse()
        {
            PathInfo path = GetPathToObject(objectHouse);
            StartRunToObject(OnReturnedToHouse, path, objectHouse);
        }

        /// <summary>
        /// Checks every 0.1 s until this fireman is first in the queue, then waits another 0.1 s
        /// before calling the callback.
        /// </summary>
        protected IEnumerator WaterColumn_waitQueue(Action callback)
		{
			PlayAnimation(ActionType.Act_None, "idle");
			while (targetWaterColumn.queue[0] != this)
			{
				yield return new WaitForSeconds(0.1f);
			}

            yield return new WaitForSeconds(0.1f);

			if (callback != null)
				callback();
		}

		protected void WaterColumn_StartGetWater()
		{
			StartCoroutine(WaterColumn_GetWater());
		}

		/// <summary>
		/// Swaps the reserved queue point for the column's water point, walks a two-point path to
		/// its visual position and fills the bucket. Both points take their z from ObjectPathPoint.
		/// </summary>
		protected IEnumerator WaterColumn_GetWater()
		{
			waterColumnWorkPoint.CurrentWorker = null;

			waterColumnWorkPoint = targetWaterColumn.waterPoint;
			waterColumnWorkPoint.CurrentWorker = this;
			
			PathInfo path = new PathInfo();
			PathPoint startPoint = new PathPoint();
			startPoint.PointID = -1;
			Vector3 starPos = transform.position;
			starPos.z = ObjectPathPoint.PointPosition.z;
			startPoint.PointPosition = starPos;
			path.Add(startPoint);

			PathPoint endPoint = new PathPoint();
			endPoint.PointID = -2;
			Vector3 endPos = waterColumnWorkPoint.visualPoint.position;
			endPos.z = ObjectPathPoint.PointPosition.z;
			endPoint.PointPosition = endPos;
			path.Add(endPoint);

			// Run as a nested coroutine rather than through StartRunToObject, so curRunCoroutine
			// is not replaced and this method resumes on arrival.
			yield return StartCoroutine(RunToObject(null, path, targetWaterColumn));

			PlayAnimation(ActionType.Act_None, "idle");
			targetWaterColumn.bucket.SetActive(true);
			AudioManager.I.PlaySound(AudioClipId.sound_well);
			// Filling takes 2 seconds divided by the work boost, for example 1 s at a
			// WorkSpeedCoeff of 2, and lasts longer while game time is frozen.
			yield return new WaitForSeconds(2 / BoostsManager.I.WorkSpeedCoeff);
            while (AppTimer.I.gameTimeScale == 0)
                yield return 0;
				targetWaterColumn.bucket.SetActive(false);
			waterColumnWorkPoint.CurrentWorker = null;
			targetWaterColumn.queue.Remove(this);
			// Set before the job restarts, so a later RunToWorkObject call takes the direct branch
			// instead of queuing again.
			haveWater = true;

			StartRunToWorkObject(target);
		}

		/// <summary>
		/// Returns the enumerator for the caller to run, or null when there is no target, in which
		/// case the work is completed at once. A gremlin target gets an empty enumerator after
		/// FiremanReached.
		/// </summary>
		protected override IEnumerator AnimateWork(float duration, Action callback)
        {
            if (target != null && (target.IsFern || target.IsDevocote || target.IsGrandmaHouse || target.IsFinalBuilding || target.IsMushroom))
            {
                return base.AnimateWork(duration, callback);
            }
            else if (target == null)
            {
                OnWorkComplete();
                return null;
            }
            else if (target.IsGremlin)
            {
                (target as Gremlin).FiremanReached(this);
                return EmptyAnimateWork(duration, callback);
            }
            else
            {
                objectToWorkHaveAnimation = true;
                return base.AnimateWork(duration, callback);
            }
        }

        // just to not to skip base.AnimateWork by RunAnimation
        public IEnumerator EmptyAnimateWork(float duration, Action callback)
        {
            yield break;
        }

        // calls from animation event
        public void WaterHitFinished()
        {
            needToStopWork = true;
        }

		protected override void OnWorkComplete()
		{
            // Set before base.OnWorkComplete runs, so it sees the fireman as free with no water
            // left.
            needToReturnHomeAfterWork = true;
            haveWater = false;
            isFree = true;
            base.OnWorkComplete();
        }

        /// <summary>
        /// Drops the queued demolish action for this gremlin, sends home the other firemen chasing
        /// it, stops this fireman's own run and honks at the enemy. Releasing the water point lets
        /// the next fireman in that column's queue use it.
        /// </summary>
        public void OnGremlinReached(Gremlin enemy)
        {
            ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, enemy);

            foreach (Fireman fireman in ObjectsManager.I.firemans)
            {
                if(fireman == this)
                    continue;
                if(fireman.target == enemy)
                {
                    fireman.RunToHouse();
                }
            }

            if (curRunCoroutine != null)
                StopCoroutine(curRunCoroutine);

            PlayAnimation(ActionType.Act_None, "honk");
            currentEnemy = enemy;
            LookAt(enemy.transform.position);

            // prepare waterQueue for next worker
            if (waterColumnWorkPoint != null && waterColumnWorkPoint.CurrentWorker == this)
            {
                waterColumnWorkPoint.CurrentWorker = null;
            }
        }

        /// <summary>
        /// A waterlily target has no enemy to send away.
        /// </summary>
        public void HonkOnEnemyDone()
        {
            if (this.target.IsWaterlily)
                return;

            // send enemy back to its spawn point
            if(currentEnemy != null)
                currentEnemy.RunToSpawnPoint();
        }

        /// <summary>
        /// Devocote, grandma house, mushroom and final building targets return at once. A reached
        /// gremlin, waterlily, fern or sheep counts as done, with a fern opened first. Otherwise a
        /// busy fireman resumes its job and a free one goes home.
        /// </summary>
        public void HonkFinished()
        {
            if (target.IsDevocote || target.IsGrandmaHouse || target.IsMushroom || target.IsFinalBuilding)
            {
                return;
            }

            if (target == currentEnemy || target.IsWaterlily || target.IsFern || GameConsts.Sheep(target.ObjectType))
            {
                if (target.IsFern)
                {
                    (target as Obstacle).FernOpened();
                }

                OnWorkComplete();
            }
            else if (!isFree)
            {
                // do work
                RunToWorkObject(OnWorkObjectReached);
            }
            else
            {
                RunToHouse();
            }
        }

        Gremlin currentEnemy = null;

        /// <summary>
        /// The sound follows the chosen animation name, so it plays whenever PlayAnimation picks
        /// hit or honk.
        /// </summary>
        protected override void CallSoundAccordingToAnimation(string animName)
        {
            if (animName.Equals("hit"))
            {
                AudioManager.I.PlaySound(AudioClipId.sound_fireman_water);
            }
            else if (animName.Equals("honk"))
            {
                AudioManager.I.PlaySound(AudioClipId.sound_fireman_horn);
            }
        }

        /// <summary>
        /// Each step below may change the name and switch props, and later steps win. Example:
        /// Act_None with no name and haveWater becomes Run from the base, then runVedro with the
        /// bucket shown. idle with haveWater becomes hit, with the idle bucket shown.
        /// </summary>
        protected override string GetAnimationNameAndEnableObjects(ActionType action, string animName = null)
        {
            string newAnimName = null;

            if (action == ActionType.Act_Obj_Upgrade)
            {
                // fireman may go with action to upgrade wheat pile
                if (haveWater)
                {
                    bucket.SetActive(true);
                    newAnimName = "hit";
                }
            }

            if (action == ActionType.Act_Obst_Remove)
            {
                if (target.IsWaterlily || target.IsFern)
                {
                    newAnimName = "honk";

                    // Called every time this animation is chosen for a waterlily or fern.
                    GameLogicManager.I.Remove_Fern();
                }
            }

            if (string.IsNullOrEmpty(newAnimName))
                newAnimName = base.GetAnimationNameAndEnableObjects(action, animName);

            if (newAnimName == "Run" && haveWater)
            {
                // have water and need to run somewhere
                bucket.SetActive(true);

                newAnimName = "runVedro";
            }

            if (newAnimName == "idle" && haveWater)
            {
                bucket.SetActive(false);
                bucket_idle.SetActive(true);
                newAnimName = "hit";
            }

            if (newAnimName == "honk")
            {
                pipe.SetActive(true);
                bucket.SetActive(false);

                if (haveWater)
                {
                    bucket_idle.SetActive(true);
                }
            }

            // if it's waterdevocote, need to honk
            if (action == ActionType.Act_None
                && newAnimName == "idle"
                && this.target.ObjectType == ObjectType.Obj_devocote02)
            {
                newAnimName = "honk";
            }

            // Like the devocote override above, this comes after the prop block, so it picks honk
            // without switching the pipe on in this method.
            if (this.target.IsGrandmaHouse || this.target.IsFinalBuilding || this.target.IsMushroom)
            {
                newAnimName = "honk";
            }


            return newAnimName;
        }
    }
}
