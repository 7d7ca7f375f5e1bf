/*
 * Base behaviour for clickable map objects that units work at. It owns the work points and tracks
 * which assigned workers have arrived. Once every needed worker is present, it starts the work
 * animation, effects and a floating progress panel, and it removes them when the last working unit
 * finishes. A click either selects the object or, for the hall, requests an info panel that Update
 * shows once no queued or running action targets the object. WorkerArrived must come before
 * WorkFinished for the same worker, and neededWorkers must be nonzero for the arrival check to
 * pass.
 */
namespace TimeManagerEngine {
	public class BaseMapObject : TimeManagerEngine.BaseObject, Objects.MapObjects.IClickableObject {
		
		[UnityEngine.HeaderAttribute("BaseMapObject Fields")]
		public System.Collections.Generic.List<TimeManagerEngine.WorkPoint> workPoints;
		
		public TimeManagerEngine.BuildingAnimation workAnim;
		
		protected float showInfoDelay = 0.5f;
		
		protected bool isNeedShowInfo;
		
		protected bool isInfoShowed;
		
		protected float currShowInfoDelay;
		
		private TimeManagerEngine.WorkPanel currWorkPanel;
		
		private bool m_IsInTaskQueue;
		
		/// <summary>
		/// Points whose workers have arrived during the current job. Their average position places
		/// the work panel, and the list is cleared when the job finishes.
		/// </summary>
		private System.Collections.Generic.List<TimeManagerEngine.WorkPoint> arrivedPoints = new System.Collections.Generic.List<TimeManagerEngine.WorkPoint>();
		
		private bool highlightIsInProgress;
		
		protected TimeManagerEngine.EffectBase effect = null;
		
		protected UnityEngine.Vector3 effectPos = UnityEngine.Vector3.zero;
		
		/// <summary>
		/// Shared by every map object, so panels of different objects can be compared for overlap.
		/// Any object's Init clears it for all objects, without destroying the panels.
		/// </summary>
		private static System.Collections.Generic.List<TimeManagerEngine.WorkPanel> workPanels = new System.Collections.Generic.List<TimeManagerEngine.WorkPanel>();
		
		public int neededWorkers {
			get;
			set;
		}
		
		public event System.Action workFinished_event;
		
		public bool IsInTaskQueue {
			get {
				return m_IsInTaskQueue;
			}
		}
		
		/// <summary>
		/// Compares the number of points flagged as arrived with neededWorkers. For example, with
		/// neededWorkers 2 and one arrival this is false, and it is always false while
		/// neededWorkers is 0.
		/// </summary>
		public bool IsAllWorkersArrived {
			get {
				return neededWorkers != 0 && LinqExtensions.Count<TimeManagerEngine.WorkPoint>(workPoints, point => point.isWorkerArrived) == neededWorkers;
			}
		}
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			workPanels.Clear();
		}
		
		/// <summary>
		/// Points are ordered by squared distance to the worker, which ranks them the same as true
		/// distance without a square root. The first free point is returned, or the default when
		/// every point is taken.
		/// </summary>
		public override TimeManagerEngine.WorkPoint GetClosestFreeWorkPoint(UnityEngine.Vector3 workerPosition) {
			System.Collections.Generic.List<TimeManagerEngine.WorkPoint> sortedPoints = LinqExtensions.ToList<TimeManagerEngine.WorkPoint>(LinqExtensions.SortBy<TimeManagerEngine.WorkPoint>(workPoints, (first, second) =>
				UnityEngine.Vector3.SqrMagnitude(first.visualPoint.position - workerPosition).CompareTo(UnityEngine.Vector3.SqrMagnitude(second.visualPoint.position - workerPosition)) < 0, false));
			return LinqExtensions.FirstOrDefault<TimeManagerEngine.WorkPoint>(sortedPoints, point => point.IsFree);
		}
		
		/// <summary>
		/// Paired with OnDisable, so re-enabling the object does not attach the handlers twice.
		/// </summary>
		private void OnEnable() {
			uiItem.OnClick += HandleOnClick;
			uiItem.OnHoverOver += HandleOnHoverOver;
			uiItem.OnHoverOut += HandleOnHoverOut;
		}
		
		private void OnDisable() {
			uiItem.OnClick -= HandleOnClick;
			uiItem.OnHoverOver -= HandleOnHoverOver;
			uiItem.OnHoverOut -= HandleOnHoverOut;
		}
		
		private void HandleOnClick() {
			// A hall whose info is not showing only requests its panel. Any other click selects
			// the object and cancels a pending request. A second click on a hall whose panel is
			// showing also lands in the else branch, so Update then hides the panel.
			if (this.ObjectType == TimeManagerEngine.ObjectType.Obj_Hall && !isInfoShowed) {
				// Starting the counter at the full delay means the first Update in which the show
				// conditions hold already reaches the threshold: 0.5 + dt >= 0.5.
				currShowInfoDelay = showInfoDelay;
				isNeedShowInfo = true;
			} else {
				wqLocalSingletonBehaviour<GameLogicManager>.I.SelectObject(this);
				isNeedShowInfo = false;
				// Selecting a non-hall object closes any info panel open on a hall.
				if (!IsHall) {
					foreach (BaseMapObject hall in wqLocalSingletonBehaviour<ObjectsManager>.I.hallsList) {
						hall.HideInfoPanel();
					}
				}
			}
			OnSelect();
			// Flips on every click, whichever branch ran.
			m_IsInTaskQueue = !m_IsInTaskQueue;
		}
		
		public virtual void OnSelect() {
		}
		
		public void SimulateClick() {
			HandleOnClick();
		}
		
		private void HandleOnHoverOver() {
		}
		
		private void HandleOnHoverOut() {
		}
		
		protected virtual void Update() {
			// The panel waits until the panels manager allows it and no queued or in-progress
			// action targets this object. Game time accumulates only while all of that holds.
			if (isNeedShowInfo && !isInfoShowed && wqLocalSingletonBehaviour<ActionPanelsManager>.I.IsCanShowInfo(this)
				&& !LinqExtensions.Any<ActionsQueueManager.Action>(wqLocalSingletonBehaviour<ActionsQueueManager>.I.actionsQueue, x => x.target.Equals(this))
				&& !LinqExtensions.Any<ActionsQueueManager.Action>(wqLocalSingletonBehaviour<ActionsQueueManager>.I.actionsInProgress, x => x.target.Equals(this))) {
				currShowInfoDelay += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime;
				if (currShowInfoDelay >= showInfoDelay) {
					if (this.ObjectType == TimeManagerEngine.ObjectType.Obj_Hall) {
						(this as Hall).ShowInfoPanel();
					} else {
						wqLocalSingletonBehaviour<InfoPanelManager>.I.ShowInfoPanel(this);
					}
					isInfoShowed = true;
				}
			} else if (!isNeedShowInfo && isInfoShowed) {
				// Reached when a click cancelled the request while the panel is visible.
				HideInfoPanel();
			}
		}
		
		/// <summary>
		/// Halls own their panel, while other objects share the single InfoPanelManager panel. Both
		/// flags are reset so Update does not reopen it.
		/// </summary>
		private void HideInfoPanel() {
			if (this.ObjectType == TimeManagerEngine.ObjectType.Obj_Hall) {
				(this as Hall).HideInfoPanel();
			} else {
				wqLocalSingletonBehaviour<InfoPanelManager>.I.HideInfoPanel();
			}
			isInfoShowed = false;
			isNeedShowInfo = false;
		}
		
		public void WorkerArrived(TimeManagerEngine.Unit worker) {
			// The point must be marked before IsAllWorkersArrived is checked below, or the last
			// worker would not be counted.
			worker.workPoint.isWorkerArrived = true;
			worker.objectToWorkHaveAnimation = worker.currentAction == ActionType.Act_Obj_Work && workAnim != null && workAnim.repeatCount != -1;
			// The animation starts only on the arrival that completes the crew. OnWorkAnimFinished
			// unsubscribes itself, so each Play has one handler.
			if (workAnim != null && worker.currentAction == ActionType.Act_Obj_Work && IsAllWorkersArrived) {
				workAnim.Play();
				workAnim.event_finished += OnWorkAnimFinished;
			}
			arrivedPoints.Add(worker.workPoint);
			// Runs once per job, on the arrival that completes the crew. It notifies the manager,
			// creates the start effect and, for actions whose GameConsts time exceeds 1, shows a
			// work panel.
			if (IsAllWorkersArrived) {
				wqLocalSingletonBehaviour<ObjectsManager>.I.HandleWorkStarted(this, currentAction_passive);
				Create_StartWorkEffect();
				if (GameConsts.GetActionTime(worker.currentAction) > 1f) {
					ActionPanelsManager panelsManager = wqLocalSingletonBehaviour<ActionPanelsManager>.I;
					// The panel sits above the centre of the arrived points: the manager's offset
					// plus 50 units up, with z taken from the panels container.
					UnityEngine.Vector3 panelPosition = CenterOfPoints(arrivedPoints);
					panelPosition += panelsManager.PanelOffset + new UnityEngine.Vector3(0f, 50f, 0f);
					panelPosition.z = panelsManager.panelsContainer.transform.position.z;
					// A panel this object still holds is moved and reused. Only newly created
					// panels join the shared list.
					if (currWorkPanel == null) {
						currWorkPanel = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(panelsManager.workPanel, panelPosition, UnityEngine.Quaternion.identity).GetComponent<TimeManagerEngine.WorkPanel>();
						workPanels.Add(currWorkPanel);
					} else {
						currWorkPanel.transform.position = panelPosition;
						currWorkPanel.gameObject.SetActive(true);
					}
					worker.currWorkPanel = currWorkPanel;
					currWorkPanel.gameObject.SetActive(true);
					CheckPanelsIntersection();
				}
			}
		}
		
		/// <summary>
		/// Makes a single pass over neighbouring panels in list order. A pair within 200 units
		/// whose vertical gap is at most 50 is separated by pushing the higher one (or the first,
		/// on a tie) up by the gap plus 10. For example, y 100 and 130 give a gap of 30, so the
		/// second panel moves to 170.
		/// </summary>
		private void CheckPanelsIntersection() {
			if (workPanels.Count < 2) {
				return;
			}
			for (int i = 0; i < workPanels.Count - 1; i++) {
				UnityEngine.Transform current = workPanels[i].transform;
				UnityEngine.Transform next = workPanels[i + 1].transform;
				if (UnityEngine.Vector3.Distance(current.position, next.position) > 200f) {
					continue;
				}
				// The gap is taken between absolute heights, so y -10 and 10 give a gap of 0.
				float heightGap = UnityEngine.Mathf.Abs(UnityEngine.Mathf.Abs(current.position.y) - UnityEngine.Mathf.Abs(next.position.y));
				if (heightGap > 50f) {
					continue;
				}
				UnityEngine.Vector3 shift = new UnityEngine.Vector3(0f, heightGap + 10f, 0f);
				if (current.position.y >= next.position.y) {
					current.position += shift;
				} else {
					next.position += shift;
				}
			}
		}
		
		/// <summary>
		/// Flags every unit still holding a point to stop working. The handler removes itself after
		/// one run.
		/// </summary>
		protected virtual void OnWorkAnimFinished(TimeManagerEngine.BuildingAnimation obj) {
			LinqExtensions.Do<TimeManagerEngine.WorkPoint>(LinqExtensions.Where<TimeManagerEngine.WorkPoint>(workPoints, point => point.CurrentWorker != null), point => {
				point.CurrentWorker.needToStopWork = true;
			});
			workAnim.event_finished -= OnWorkAnimFinished;
		}
		
		/// <summary>
		/// Called for each worker. The job-level teardown runs only for the last unit still holding
		/// an arrived point.
		/// </summary>
		public virtual void WorkFinished(TimeManagerEngine.Unit worker, TimeManagerEngine.ActionType action) {
			System.Func<TimeManagerEngine.WorkPoint, bool> isWorking = point => point.CurrentWorker != null && point.isWorkerArrived;
			// Checked before this worker's point is released below, because the count still
			// includes this worker; releasing first would make the count 0 and skip the teardown.
			// For example, with two arrived workers, the first to finish skips this block and the
			// second runs it.
			if (LinqExtensions.Count<TimeManagerEngine.WorkPoint>(workPoints, isWorking) == 1
				&& LinqExtensions.FirstOrDefault<TimeManagerEngine.WorkPoint>(workPoints, isWorking).CurrentWorker == worker) {
				// Zeroing neededWorkers keeps IsAllWorkersArrived false until a new job sets it.
				neededWorkers = 0;
				wqLocalSingletonBehaviour<ObjectsManager>.I.HandleWorkFinished(this, action);
				// A failure while re-enabling the UI item is logged, so the rest of the teardown
				// still runs.
				try {
					uiItem.enabled = true;
				} catch (System.Exception exception) {
					UnityEngine.Debug.LogError(exception);
				}
				Create_EndWorkEffect();
				if (currWorkPanel != null) {
					currWorkPanel.gameObject.SetActive(false);
					// Removed from the shared list before it is destroyed, so overlap checks never
					// reach a destroyed panel.
					workPanels.Remove(currWorkPanel);
					UnityEngine.Object.Destroy(currWorkPanel.gameObject);
					currWorkPanel = null;
				}
				arrivedPoints.Clear();
			}
			// Through the setter this also clears isWorkerArrived, making the point free for
			// GetClosestFreeWorkPoint.
			worker.workPoint.CurrentWorker = null;
			if (isInfoShowed) {
				HideInfoPanel();
			}
			if (workFinished_event != null) {
				workFinished_event();
			}
			if (IsBuildingPlace) {
				wqLocalSingletonBehaviour<GameLogicManager>.Instance.FiremanHouseBuild(transform.position);
			}
		}
		
		/// <summary>
		/// Ignored while a pulse runs. A second coroutine would record the enlarged scale as its
		/// start and restore to it.
		/// </summary>
		public void SmoothHighlight(float deltaScale = 0.5f, float time = 0.5f) {
			if (highlightIsInProgress) {
				return;
			}
			StartCoroutine(coroutine_SmoothHighlight(deltaScale, time));
		}
		
		private System.Collections.IEnumerator coroutine_SmoothHighlight(float deltaScale, float time) {
			highlightIsInProgress = true;
			UnityEngine.Vector3 startScale = transform.localScale;
			float deltaTime_oneTick = 0.01f;
			// With the defaults, 0.5 / 0.01 gives 50 ticks of 0.01 scale each. Ticks 1 to 24 grow
			// the object and ticks 25 to 50 shrink it, after which the exact start scale is
			// restored.
			int totalTicksCount = (int)(time / deltaTime_oneTick);
			float scaleStep = deltaScale / totalTicksCount;
			UnityEngine.Vector3 deltaScale_oneTick = new UnityEngine.Vector3(scaleStep, scaleStep, scaleStep);
			int passedTicksCount = 0;
			while (passedTicksCount < totalTicksCount) {
				passedTicksCount++;
				if (passedTicksCount < totalTicksCount / 2) {
					transform.localScale += deltaScale_oneTick;
				} else {
					transform.localScale -= deltaScale_oneTick;
				}
				yield return new UnityEngine.WaitForSeconds(deltaTime_oneTick);
			}
			transform.localScale = startScale;
			highlightIsInProgress = false;
		}
		
		/// <summary>
		/// Castles keep any existing effect reference. Trees clear it and get no effect, so
		/// Create_EndWorkEffect later finds none for them.
		/// </summary>
		private void Create_StartWorkEffect() {
			if (this.ObjectType == TimeManagerEngine.ObjectType.Obj_Castle) {
				return;
			}
			effect = null;
			if (this.ObjectType == TimeManagerEngine.ObjectType.Obj_MagicTree || this.ObjectType == TimeManagerEngine.ObjectType.Obj_GardenTree || this.ObjectType == TimeManagerEngine.ObjectType.Obj_DeadTree) {
				return;
			}
			// Only building, upgrading, or removing an obstacle whose type id is between 36 and 55
			// starts the looping effect, placed 40 units lower in z than the object.
			if (currentAction_passive == ActionType.Act_Obj_Build || currentAction_passive == ActionType.Act_Obj_Upgrade
				|| (currentAction_passive == ActionType.Act_Obst_Remove && (int)this.ObjectType >= 36 && (int)this.ObjectType <= 55)) {
				effectPos = transform.position;
				effectPos.z -= 40f;
				effect = wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_BuildingLoop, effectPos, null, true);
			}
		}
		
		private void Create_EndWorkEffect() {
			// Obstacle removal is reported even when no effect was started. The end effects below
			// only follow a looping effect from Create_StartWorkEffect.
			if (IsObstacle) {
				wqLocalSingletonBehaviour<GameLogicManager>.Instance.ObstacleRemoved(transform.position);
			}
			if (effect == null) {
				return;
			}
			if (this.ObjectType == TimeManagerEngine.ObjectType.Obj_Castle) {
				return;
			}
			effect.Stop();
			effect = null;
			effectPos = transform.position;
			effectPos.z -= 40f;
			// The 36 to 55 type range is handled as a bridge: BridgeBuild is called, and removing
			// it ends with the build-finished effect.
			bool isBridge = (int)this.ObjectType >= 36 && (int)this.ObjectType <= 55;
			if (isBridge) {
				wqLocalSingletonBehaviour<GameLogicManager>.Instance.BridgeBuild();
			}
			if (currentAction_passive == ActionType.Act_Obj_Build || (currentAction_passive == ActionType.Act_Obst_Remove && isBridge)) {
				wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_BuildingEnd, effectPos, null, true);
			} else if (currentAction_passive == ActionType.Act_Obj_Upgrade) {
				wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_BuildingLevelUp, effectPos, null, true);
			}
		}
		
		/// <summary>
		/// Arithmetic mean of the visual positions, so points at x 0 and 100 give x 50.
		/// WorkerArrived calls it only after adding a point, so the list is not empty there.
		/// </summary>
		private UnityEngine.Vector3 CenterOfPoints(System.Collections.Generic.List<TimeManagerEngine.WorkPoint> points) {
			UnityEngine.Vector3 sum = UnityEngine.Vector3.zero;
			float count = 0f;
			foreach (TimeManagerEngine.WorkPoint point in points) {
				sum += point.visualPoint.transform.position;
				count++;
			}
			return sum / count;
		}
	}
}
