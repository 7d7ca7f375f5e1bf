/*
 * Defines a base worker that walks to a target object, does a timed work action there, collects a
 * reward and returns to its house. StartRunToWorkObject cancels any pending return, builds a path
 * ending at a claimed work point, and on arrival OnWorkObjectReached looks up the action time and
 * starts AnimateWork. Its callback, OnWorkComplete, computes currReward, which is paid to the
 * player only in OnReturnedToHouse. The unit returns home at once, or after a scheduled two-second
 * wait while idle and free. Stun and game time scale changes pause the work loop and swap
 * animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

#pragma warning disable RefCountingAnalyzer1 // Class can be turned into a struct
#pragma warning disable RefCountingAnalyzer1 // Class can be turned into a struct

namespace TimeManagerEngine
{
	public class Unit : BaseMoveableObject
	{
		[Header("Unit Fields")]
		public GameObject effect_stun;
		public GameObject effect_speedBoost;
		public GameObject effect_slowDown;

		public ResourceType unitType;

		[HideInInspector]
		public WorkPoint workPoint;

		/// <summary>
		/// The house the unit walks back to, where it is deactivated and paid.
		/// </summary>
		public House objectHouse;

		/// <summary>
		/// Ends the animated work loop early; OnWorkComplete resets it.
		/// </summary>
		public bool needToStopWork;
		/// <summary>
		/// When true, the model is hidden during work, and the work loop ends on needToStopWork or,
		/// for fern targets, only on needToStopWork.
		/// </summary>
		public bool objectToWorkHaveAnimation;

		/// <summary>
		/// Chooses between an immediate return home and an idle two-second wait in OnWorkComplete;
		/// it is reset after each completion.
		/// </summary>
		public bool needToReturnHomeAfterWork;

		public ActionType currentAction;

		public bool isAtHome = false;

		public bool isStunned = false;

		public WorkPanel currWorkPanel;

		protected List<GameObject> animationRelatedObjects = new List<GameObject>();

		protected bool isFree = true;
		public bool IsFree
		{
			get
			{
				return isFree;
			}
		}

		/// <summary>
		/// Cleared and refilled in each OnWorkComplete, then paid out in OnReturnedToHouse.
		/// </summary>
		public ResourcesAmount currReward = new ResourcesAmount();

		public event System.Action unitReturnedHome_event;

		protected float prevAnimTime = 0.0f;

		/// <summary>
		/// -1 means no animation state is saved by HandleGameTimeScaleChanged.
		/// </summary>
		protected int prevAnimNameHash = -1;

		protected override void Start()
		{
			base.Start();
			if (effect_stun)
			{
				effect_stun.SetActive(false);
			}
			if(effect_speedBoost)
			{
				effect_speedBoost.GetComponent<TrailRenderer>().time = 0.1f;
				if(BoostsManager.I.boosts != null)
				{
					// The speed-boost trail shows only while the MovementSpeed boost is working.
					effect_speedBoost.SetActive(BoostsManager.I.boosts[BoostsManager.BoostType.MovementSpeed].isWorking);
				}
            }
			if(effect_slowDown)
			{
				effect_slowDown.SetActive(false);
			}

			AppTimer.I.event_GameTimeScaleChanged += this.HandleGameTimeScaleChanged;
		}

		protected void OnDestroy()
		{
			StopAllCoroutines();
			AppTimer.I.event_GameTimeScaleChanged -= this.HandleGameTimeScaleChanged;
		}

		protected override PathInfo GetPathToObject(BaseObject obj)
		{
			// The base path's last point is replaced with the free work point closest to the
			// second-to-last point. For example, [A, B, Obj] becomes [A, B, WP nearest B]. The
			// work point held before is released, and the path needs at least two points.
			PathInfo path = base.GetPathToObject(obj);
			if (workPoint != null && workPoint.CurrentWorker == this)
			{
				workPoint.CurrentWorker = null;
			}
			workPoint = obj.GetClosestFreeWorkPoint(path[path.Count - 2].PointPosition);
			path.RemoveAt(path.Count - 1);
			AddWorkPointToPath(path, this.workPoint);
			workPoint.CurrentWorker = this;
			return path;
		}
		protected void AddWorkPointToPath(PathInfo aPath, WorkPoint  aWorkPoint)
		{
			// PointID -1 marks a point that is not on the map graph; z is taken from the path's
			// first point to stay on the same layer.
			PathPoint workPoint = new PathPoint()
			{
				PointID = -1
			};
			Vector3 WPPos = aWorkPoint.visualPoint.position;
			WPPos.z = aPath[0].PointPosition.z;

			workPoint.PointPosition = WPPos;
			aPath.Add(workPoint);
		}

		#region Target and action
		
		public virtual void StartRunToWorkObject(BaseObject objTowork)
		{
			// Cancels the two-second scheduled return left by an earlier OnWorkComplete, so a new
			// job wins over going home.
			Schedule.RemoveAction(RunToHouse);
			
            animationRelatedObjects.Do(a => { a.SetActive(false); });
			
            target = objTowork;
			curPath = GetPathToObject(target);

			RunToWorkObject(OnWorkObjectReached);
		}

		protected virtual void OnWorkComplete()
		{
			{
				// The target is told first, sheep targets start running to their fold, and the
				// queue manager learns of the finished work before the reward is built.
				BaseMapObject baseMapObject = target as BaseMapObject;
				if (baseMapObject != null)
				{
					baseMapObject.WorkFinished(this, this.currentAction);
				}
			}

			Assets.Scripts.Objects.MapObjects.Sheep sheepRun = null;
			if (target.ObjectType == ObjectType.Obj_Sheep) 
			{
				var sheep = (Assets.Scripts.Objects.MapObjects.SheepObstacle)target;
				sheepRun = sheep.RunToSheepfold ();
			}

			currReward.Clear();

			ActionsQueueManager.I.WorkerFinishedWork(this, currentAction, target);
			Obstacle obstacle = target as Obstacle;
			// Obstacles with a creator pay the altar reward by their own type or the creator's
			// production reward. Other targets pay the game logic reward, except build actions,
			// which add nothing here.
			if (obstacle != null && obstacle.creator != ObjectType.Obj_None)
			{
				// Награда за добычу ресурса
				if (obstacle.creator == ObjectType.Obj_Altar)
				{
					currReward.AddResources(ObjectsDataManager.I.GetAltarReward(target.ObjectType));
				}
				else
				{
					currReward.AddResources(ObjectsDataManager.I.GetReward(obstacle.creator, ActionType.Act_Res_Product));
				}	
			}
			else if (currentAction != ActionType.Act_Obj_Build)
			{
				currReward.AddResources(GameLogicManager.I.GetReward(this.currentAction, target));
			}
			
			//Дополнительная награда за работу объекта
			if (target.RewardMultiplier > 1)
			{
				// Scales each resource: 3 wood with multiplier 2 becomes 6.
				currReward.stone *= target.RewardMultiplier;
				currReward.food *= target.RewardMultiplier;
				currReward.wood *= target.RewardMultiplier;
				currReward.gem *= target.RewardMultiplier;
			}
			
			SetVisibleCharacterModel(true);
			
			currentAction = ActionType.Act_None;
			objectToWorkHaveAnimation = false;
			needToStopWork = false;

			// A finished sheep job makes the unit escort the sheep first; it becomes free and
			// heads home only when the sheep reaches the fold.
			if (needToReturnHomeAfterWork)
			{
				if (target.ObjectType == ObjectType.Obj_Sheep && sheepRun != null) 
				{
					SupportSheep(() => 
					{
						this.isFree = true;
						RunToHouse ();
					}, sheepRun);
				} 
				else 
				{
					RunToHouse ();
				}
			} 
			else
			{
				this.isFree = true;
				PlayAnimation(ActionType.Act_None, "idle");
				curRunCoroutine = null;
				// The unit stays free and idle for two seconds, so StartRunToWorkObject can cancel
				// this return and reuse it.
				Schedule.Action (this.RunToHouse, 2f, true); 
			}

			needToReturnHomeAfterWork = false;
		}

		private void SupportSheep (Action callBack, Assets.Scripts.Objects.MapObjects.Sheep sheep)
		{
			// The unit follows the sheep's shortest path to the fold with an empty arrival
			// callback. The real continuation is the ToSheepfoldCome subscription.
			this.isFree = false;
			var info = sheep.ShortestPath ();
			sheep.ToSheepfoldCome += callBack;
			StartCoroutine(RunToObject(() => { }, info.pathInfo, info.sheepFold));
		}

		protected virtual void RunToWorkObject(Action callback)
		{
			isFree = false;
			StartRunToObject(callback, curPath, target);
		}

		protected virtual void RunToHouse()
		{
			// A stunned unit does not leave; DoStun's timer sends it home later if it is free and
			// not running.
			if (isStunned)
			{
				return;
			}
			curPath = GetPathToObject(this.objectHouse);
			StartRunToObject(OnReturnedToHouse, curPath, objectHouse);
		}

		protected virtual void OnReturnedToHouse()
		{
			isFree = true;
			gameObject.SetActive(false);
			// Taking the house's path point makes the next path start from the house.
			this.objectPathPoint = objectHouse.ObjectPathPoint;
			objectHouse.HandleWorkerReturnedHome(this);
			if (currReward != null)
			{
				Player.I.AddResources(currReward, transform.position);
			}
			if (unitReturnedHome_event != null)
			{
				unitReturnedHome_event();
			}
		}

		protected virtual void OnWorkObjectReached()
		{
			if (target is BaseMapObject)
			{
				(target as BaseMapObject).WorkerArrived(this);
			}
			ActionsQueueManager.I.WorkerArrived(this, currentAction, target);
			if (objectToWorkHaveAnimation)
			{
				SetVisibleCharacterModel(false);
			}

			var type = target.ObjectType;
			// A building place under construction uses the type being built for the time lookup.
			if (type == ObjectType.Obj_BuildingPlace && currentAction == ActionType.Act_Obj_Build)
				type = (target as BuildingArea).objToBuild;

			float workDuration = ObjectsDataManager.I.GetActionTime(type, currentAction);

			// Для совместимости со старыми данными.
			if (Mathf.Approximately(workDuration, 0f))
			{
				// A zero table time falls back to the constant for the action. Removing an
				// obstacle that is a resource uses the take-resource time instead.
				workDuration = GameConsts.GetActionTime(currentAction);
				if (currentAction == ActionType.Act_Obst_Remove && target.IsResource)
				{
					workDuration = GameConsts.GetActionTime(ActionType.Act_Res_Take);
				}
			}

			StartCoroutine(AnimateWork(workDuration, OnWorkComplete));
		}

		#endregion

		protected override void ResetAnimationRelatedObjects()
		{
			animationRelatedObjects.Do(a => { a.SetActive(false); });
		}

		/// <summary>
		/// Выполнение работы по добыче. Анимация и «полоска» действия.
		/// </summary>
		/// <returns>The work action.</returns>
		protected virtual IEnumerator AnimateWork(float duration, Action callback)
		{
			PlayAnimation(ActionType.Act_None, "idle");

            if (target != null && target.ObjectType == ObjectType.Obst_MovableObst)
            {
                PlayAnimation(ActionType.Act_None, "Hammer");
            }

            // Work starts only when every worker assigned to the map object has arrived, and not
            // while stunned or while IsFarm or IsDevocote is true.
            var baseObject = target as BaseMapObject;
			if (baseObject != null)
			{
				while (!baseObject.IsAllWorkersArrived)
				{
					yield return new WaitForFixedUpdate();
				}
			}

			while (isStunned || this.IsFarm || this.IsDevocote)
			{
				yield return new WaitForEndOfFrame();
			}

			PlayAnimation(currentAction);
			CallSoundAccordingToAction(currentAction);

			BaseMapObject targetCasted = target as BaseMapObject;
			// Devocote targets always use the plain timed loop.
			if (targetCasted != null && targetCasted.IsDevocote)
				this.objectToWorkHaveAnimation = false;

			float currentTime = 0;
			
			if (objectToWorkHaveAnimation)
			{
				while (!needToStopWork && (currentTime < duration || target.IsFern))
				{
					while (isStunned)
					{
						yield return new WaitForEndOfFrame();
					}
					// Progress is scaled by the work-speed coefficient: a 10-second job with
					// coefficient 2 ends after 5 seconds of game time. Stun freezes progress.
					currentTime += AppTimer.I.gameDTime * BoostsManager.I.WorkSpeedCoeff;

					if (currWorkPanel != null)
					{
						currWorkPanel.UpdateTimer(TimeSpan.FromSeconds(duration - currentTime));
					}

					yield return new WaitForFixedUpdate();
				}
			} else
			{
				while (currentTime < duration)
				{
					while (isStunned)
					{
						yield return new WaitForEndOfFrame();
					}
					currentTime += AppTimer.I.gameDTime * BoostsManager.I.WorkSpeedCoeff;

					if (currWorkPanel != null)
					{
						currWorkPanel.UpdateTimer(TimeSpan.FromSeconds(duration - currentTime));
					}

					yield return new WaitForEndOfFrame();
				}
			}
			
			if (callback != null)
				callback.Invoke();
		}

		/// <summary>
		/// Hook for action sounds; the base plays nothing.
		/// </summary>
		protected virtual void CallSoundAccordingToAction(ActionType actType)
		{

		}

		protected virtual void HandleGameTimeScaleChanged(float val)
		{
			if (this.animator == null)
				return;

			// Scale 0 saves the current state and time and shows idle; the next nonzero scale
			// restores it once and clears the saved hash.
			if (Mathf.Approximately (val, 0.0f)) 
			{
				this.prevAnimNameHash = this.animator.GetCurrentAnimatorStateInfo (0).fullPathHash;
				this.prevAnimTime = this.animator.GetCurrentAnimatorStateInfo (0).normalizedTime;
				this.animator.Play ("idle");	
			} 
			else if (this.prevAnimNameHash != -1) 
			{
				this.animator.Play (this.prevAnimNameHash, 0, this.prevAnimTime);
				this.prevAnimNameHash = -1;
				this.prevAnimTime = 0.0f;
			}
		}

        /// <summary>
        /// Must run before DoStun: it pauses movement, blocks RunToHouse and the work loop, cancels
        /// a scheduled return and saves the current animation for DoStun to restore.
        /// </summary>
        public virtual void StopBeforeStun()
        {
            isRunPaused = true;
            isStunned = true;
            Schedule.RemoveAction(RunToHouse);
            animationBeforeStun = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            animator.Play("idle");
        }

        public virtual void DoStun()
        {
            if (unitType == ResourceType.Res_Worker)
            {
                animator.Play("Stun");
            }
            else if (unitType == ResourceType.Res_Wizard)
            {
                animator.Play("idle");
            }
            effect_stun.SetActive(true);
            // After 5 seconds the stun clears, the saved animation resumes, and a free unit with
            // no active run heads home.
            Schedule.Action(() =>
            {
                isStunned = false;
                effect_stun.SetActive(false);
                isRunPaused = false;
				animator.Play(animationBeforeStun);
                if (isFree && curRunCoroutine == null)
                    RunToHouse();

            }, 5f, true);
        }
		
		int animationBeforeStun;
	}
}
