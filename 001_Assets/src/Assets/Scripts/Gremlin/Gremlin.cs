/*
 * Moves an enemy back and forth along its own copy of a path and lets it grab resource obstacles
 * on the way. It finally sends the enemy back to its spawn point to be removed. Walking is a
 * chain: the RunToNextPoint coroutine picks the next point and passes StartRunToNextPoint as the
 * arrival callback, so each arrival restarts the coroutine. Picking up has two steps: TakeResource
 * pauses movement and plays the pickup animation, then an animation event calls PickUpResource to
 * attach the resource and resume. The fireman handlers set isWaitingForFireman, which stops new
 * legs; RunToSpawnPoint then pays out a carried resource, and DeInit reports the removal to
 * EnemyManager.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class Gremlin : BaseMoveableObject
	{
		private const string kRunAnimationName = "Run";
		private const string kIdleAnimationName = "Idle";
		private const string kPickUpAnimationName = "PickUp";
		private const string kReturnToSpawnAnimationName = "ReturnToSpawn";
		/// <summary>
		/// Number of direction reversals allowed. With 1, the first end of the path turns the
		/// gremlin around and the second end sends it to its spawn.
		/// </summary>
		private const int kPassCount = 1;
		public EnemyManager.EnemyInfo info;
		public GremlinCollider aCollider;
		/// <summary>
		/// Index in pathPoints of the point the gremlin is at; pathDeltaInd is +1 or -1 for the
		/// walking direction.
		/// </summary>
		public int curPathPointInd;
		private int pathDeltaInd = 1;
		/// <summary>
		/// Copied in Start, so removing one-shot points here leaves info.path intact;
		/// RunToSpawnPoint still reads the spawn from info.path.
		/// </summary>
		private List<EnemyManager.EnemyPathPoint> pathPoints;
		private bool isRunning;
		public tk2dBaseSprite m_ResourceIcon;
		private int m_CurrentPassCount;
		private AudioSource m_GremlinAudio;
		/// <summary>
		/// Переход к следующей точке.
		/// </summary>
		System.Collections.IEnumerator coroutine_RunToNextPoint;
		/// <summary>
		/// Nothing in this class clears this flag once it is set. While it is true,
		/// StartRunToNextPoint and RunToNextPoint start no new leg, and RunToSpawnPoint drops the
		/// carried resource for a reward.
		/// </summary>
		bool isWaitingForFireman = false;
		/// <summary>
		/// Время анимации.
		/// </summary>
		protected float prevAnimTime = 0.0f;

		/// <summary>
		/// -1 means HandleGameTimeScaleChanged has no paused animation state saved.
		/// </summary>
		protected int prevAnimNameHash = -1;

		protected override void Start()
		{
			m_GremlinAudio = GetComponent<AudioSource> ();
			HandleOnSoundsVolumeChanged ();
			m_ResourceIcon.gameObject.SetActive(false);
			base.Start();
			// The gremlin is placed on the first point at the workers' layer depth before the
			// first leg starts from index 0.
			pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
			curPathPointInd = 0;
			var pos = pathPoints[0].point.PointPosition;
			pos.z = BaseMoveableObject.WorkersLayer.z;
			SetPosition(pos);
			this.StartRunToNextPoint();

			AppTimer.I.event_GameTimeScaleChanged += this.HandleGameTimeScaleChanged;

			// Parents the fake work point's visual to the model, so it follows the gremlin at a
			// fixed local offset.
			this.fakeWorkPoint.visualPoint.parent = this.modelTransfrom;
			this.fakeWorkPoint.visualPoint.localPosition = new Vector3 (0f, 0f, 80f);
		}

		protected void OnEnable()
		{
			uiItem.OnClick += this.HandleOnClick;
			Player.I.event_sound_volume_changed += this.HandleOnSoundsVolumeChanged;
		}

		protected void OnDisable()
		{
			uiItem.OnClick -= this.HandleOnClick;
			Player.I.event_sound_volume_changed -= this.HandleOnSoundsVolumeChanged;
		}
	
		void OnDestroy()
		{
			// Drops any queued demolish action aimed at this gremlin, but only if the queue
			// manager still exists during teardown.
			if (ActionsQueueManager.Inited)
			{
				ActionsQueueManager.I.RemoveAction (ActionType.Act_Obj_Demolish, this);
			}
			AppTimer.I.event_GameTimeScaleChanged -= this.HandleGameTimeScaleChanged;
		}

		public void HandleOnSoundsVolumeChanged()
		{
			m_GremlinAudio.volume = Player.I.SoundVolume / 100.0f;
		}

		private void HandleOnClick()
		{
			GameLogicManager.I.SelectObject(this);
		}

		void StartRunToNextPoint()
		{
			if (this.isWaitingForFireman)
				return;

			// Stops the previous run before starting a new one, so only one instance of the path
			// loop is active at a time.
			if (this.coroutine_RunToNextPoint != null)
				StopCoroutine(this.coroutine_RunToNextPoint);
			
			this.coroutine_RunToNextPoint = this.RunToNextPoint();
			StartCoroutine(this.coroutine_RunToNextPoint);
		}
		
		System.Collections.IEnumerator RunToNextPoint()
		{
			// A one-point path has nowhere to go: the gremlin plays Run in place and the loop
			// ends.
			if (pathPoints.Count == 1)
			{
				PlayAnimation(ActionType.Act_None, kRunAnimationName);
				isRunning = true;
				yield break;
			}

            //Достигли точки.
            if (pathPoints[curPathPointInd].delay != 0)
			{
				// A nonzero delay holds the gremlin at this point for that many seconds while Run
				// plays.
				isRunning = true;
				PlayAnimation(ActionType.Act_None, kRunAnimationName);
				yield return new WaitForSeconds(pathPoints[curPathPointInd].delay);
			}
			// Waits while paused, for example during a pickup, until PickUpResource or
			// RunToSpawnPoint clears isRunPaused.
			while (isRunPaused)
            {
                yield return new WaitForFixedUpdate();
            }

            if (this.isWaitingForFireman)
                yield break;

			PathPoint curPoint = pathPoints[curPathPointInd].point;
			// Removing a one-shot point shifts the later points down, so the same index already
			// names the next point.
			if (pathPoints[curPathPointInd].isOneShot)
			{
				pathPoints.RemoveAt(curPathPointInd);
			}
			else
			{
                curPathPointInd += pathDeltaInd;
            }

			// If the last point repeats the first, the path is a loop. Wrapping to index 1 skips
			// the duplicate and keeps walking forward instead of bouncing.
			if (curPathPointInd == pathPoints.Count && pathPoints[pathPoints.Count - 1].point == pathPoints[0].point)
			{
				curPathPointInd = 1;
			}

			// Example on an open 3-point path: going forward, index 3 equals Count, so the
			// direction becomes -1, the index becomes 1 and the pass count becomes 1. Going back
			// past 0 gives -1, so the index becomes 1 and the pass count becomes 2, which exceeds
			// kPassCount and ends the patrol.
			if ((curPathPointInd == (pathPoints.Count) && pathDeltaInd == 1) || (curPathPointInd == -1 && pathDeltaInd == -1))
			{
				pathDeltaInd *= -1;
				curPathPointInd += pathDeltaInd * 2;
				m_CurrentPassCount++;
				if (m_CurrentPassCount > kPassCount)
				{
					if (coroutine_RunToNextPoint != null)
						StopCoroutine(coroutine_RunToNextPoint);
					RunToSpawnPoint();
					yield break;
                }
			}

			// ObjectPathPoint is set to the point being left before GetPathToPoint runs. Arriving
			// at the end of the leg calls StartRunToNextPoint for the following leg.
			PathPoint nextPoint = pathPoints[curPathPointInd].point;
			ObjectPathPoint = curPoint;
			curPath = GetPathToPoint(nextPoint);
			StartRunToObject(this.StartRunToNextPoint, curPath, null);
		}

		public void PrepareForFireman()
        {
            this.isWaitingForFireman = true;
            if (coroutine_RunToNextPoint != null)
                StopCoroutine(coroutine_RunToNextPoint);

            this.PlayAnimation(ActionType.Act_None, kIdleAnimationName);
            this.isRunPaused = true;
            // A resource still mid-pickup is released and made collidable again, so it stays on
            // the map instead of being carried.
            if (this.IsHaveResource && this.m_IsResourcePickUp)
            {
                this.m_CurrentResource.GetComponent<Collider>().enabled = true;
                this.m_CurrentResource = null;
            }
        }
		
		public void FiremanReached(Fireman fireman)
        {
            this.isWaitingForFireman = true;
            if (coroutine_RunToNextPoint != null)
                StopCoroutine(coroutine_RunToNextPoint);
			
            this.isRunPaused = true;
            this.PlayAnimation(ActionType.Act_None, kIdleAnimationName);
            fireman.OnGremlinReached(this);
            // Turning off both colliders stops further resource grabs and clicks on the caught
            // gremlin.
            this.aCollider.enabled = false;
            this.uiItem.GetComponent<Collider>().enabled = false;
			this.LookAt(fireman.transform.position);
        }

        public void RunToSpawnPoint()
        {
            // Only a gremlin that was stopped for a fireman turns its carried resource into a
            // player reward. DropResource does nothing while a pickup is still animating.
            if (this.isWaitingForFireman)
            {
                this.DropResource();
            }
            this.isRunPaused = false;
            aCollider.gameObject.SetActive(false);
            uiItem.gameObject.SetActive(false);
            // Heads for the first point of the original path; arrival calls DeInit, which destroys
            // the gremlin after 0.1 seconds.
            curPath = GetPathToPoint(info.path.points[0].point);
            StartRunToObject(delegate
            {
                DeInit(true, 0.1f);
            }, curPath, null);
            animator.Play(kReturnToSpawnAnimationName);
        }

		void HandleGameTimeScaleChanged(float val)
		{
			if (this.animator == null)
				return;

			// Scale 0 saves the current state and playback position and shows Idle. The next
			// nonzero scale resumes the saved state and clears it, so later nonzero changes do
			// nothing.
			if (Mathf.Approximately (val, 0.0f)) 
			{
				this.prevAnimNameHash = this.animator.GetCurrentAnimatorStateInfo (0).fullPathHash;
				this.prevAnimTime = this.animator.GetCurrentAnimatorStateInfo (0).normalizedTime;
				this.animator.Play (kIdleAnimationName);	
			} 
			else if (this.prevAnimNameHash != -1) 
			{
				this.animator.Play (this.prevAnimNameHash, 0, this.prevAnimTime);
				this.prevAnimNameHash = -1;
				this.prevAnimTime = 0.0f;
			}
		}

		public override bool DeInit(bool destroy, float destroyDelay)
		{
			// The carried resource is destroyed before base teardown, and EnemyManager learns
			// whether a fireman was involved.
			DestroyResource();
			bool baseDestroy = base.DeInit(destroy, destroyDelay);
			EnemyManager.I.HandleEnemyDestroyed(this, isWaitingForFireman);
			return baseDestroy;
		}

		#region Resources
		public bool IsHaveResource
		{
			get
			{
				return m_CurrentResource != null;
			}
		}

		public bool IsCanTakeResource
		{
			get
			{
				// m_IsCanTakeResource turns false after the first drop, so a gremlin that has
				// dropped a resource never takes another.
				return !IsHaveResource && m_IsCanTakeResource;
			}
		}

		protected override void PlayAnimation(ActionType action, string animName = null)
		{
			base.PlayAnimation(action, animName);
		}

		public void TakeResource(Obstacle _resource)
		{
			if (!IsCanTakeResource)
			{
				return;
			}
			// Movement pauses and the resource's collider turns off until the pickup animation
			// event calls PickUpResource.
			isRunPaused = true;
			PlayAnimation(ActionType.Act_None, kPickUpAnimationName);
			HandleOnSoundsVolumeChanged ();
			m_GremlinAudio.Play ();
			m_CurrentResource = _resource;
			m_CurrentResource.GetComponent<Collider>().enabled = false;
			m_IsResourcePickUp = true;
		}

		public void PickUpResource()
		{
			if (m_CurrentResource == null)
			{
				return;
			}
			// The resource is hidden and parented to the gremlin, and the icon shows the
			// resource's current sprite.
			m_CurrentResource.gameObject.SetActive(false);
			m_CurrentResource.gameObject.transform.parent = this.gameObject.transform;
			m_CurrentResource.gameObject.transform.localPosition = Vector3.zero;
			m_ResourceIcon.gameObject.SetActive(true);
			m_ResourceIcon.SetSprite(m_CurrentResource.spriteObject.CurrentSprite.name);
			isRunPaused = false;
			m_IsResourcePickUp = false;
		}

		private void DropResource()
		{
			if (m_IsResourcePickUp)
			{
				return;
			}
			if (!IsHaveResource)
			{
				return;
			}
			// The reward is the altar reward for the resource's type if an altar created it;
			// otherwise it is the creator's production reward. It is paid at the gremlin's
			// position.
			ResourcesAmount reward = new ResourcesAmount();
			if (m_CurrentResource.creator == ObjectType.Obj_Altar)
			{
                reward.AddResources(ObjectsDataManager.I.GetAltarReward(m_CurrentResource.ObjectType));
			}
			else
			{
                reward.AddResources(ObjectsDataManager.I.GetReward(m_CurrentResource.creator, ActionType.Act_Res_Product));
			}
			m_IsCanTakeResource = false;
			m_ResourceIcon.gameObject.SetActive(false);
			Player.I.AddResources(reward, this.transform.position);
			DestroyResource();
		}

		private void DestroyResource()
		{
			if (!IsHaveResource)
			{
				return;
			}
			m_CurrentResource.DeInit(true, 0f);
			m_CurrentResource = null;
		}

		/// <summary>
		/// True between TakeResource and the pickup animation event.
		/// </summary>
		private bool m_IsResourcePickUp;
		private Obstacle m_CurrentResource;
		private bool m_IsCanTakeResource = true;
		#endregion
	}
}
