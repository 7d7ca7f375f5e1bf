/*
 * Cable-car station that pairs with the other station sharing its additionalInfo_1 value. Calling
 * Restore on one station drives a cabin back and forth between the two stations in a coroutine.
 * Units handed to a station are paused, hidden and queued, then teleported when the cabin reaches
 * the matching end.
 */
namespace TimeManagerEngine {
	public class Cableway : TimeManagerEngine.BaseBuilding {
		
		[UnityEngine.HideInInspectorAttribute]
		public bool isActivated;
		
		public UnityEngine.MeshRenderer StationVisual;
		
		public UnityEngine.GameObject Cabin;
		
		public UnityEngine.GameObject Repeared;
		
		public UnityEngine.LineRenderer Rope;
		
		public UnityEngine.Transform LeftStationRopeStart;
		
		public UnityEngine.Transform RightStationRopeFinish;
		
		public UnityEngine.Transform CabinLeftStation;
		
		public UnityEngine.Transform CabinRightStation;
		
		public tk2dSpriteAnimator Door;
		
		private TimeManagerEngine.Cableway otherPortal;
		
		/// <summary>
		/// Stations still waiting for a partner. It is shared across all instances and reset to
		/// null once every listed station is paired.
		/// </summary>
		private static System.Collections.Generic.List<TimeManagerEngine.Cableway> portalsHaventOtherPortal = null;
		
		public UnityEngine.ParticleSystem sparkleParticles;
		
		[UnityEngine.HideInInspectorAttribute]
		public bool isRestore;
		
		private System.Collections.Generic.List<TimeManagerEngine.BaseMoveableObject> unitsWaiting = new System.Collections.Generic.List<TimeManagerEngine.BaseMoveableObject>();
		
		[UnityEngine.SerializeField]
		public float speed = 5F;
		
		private bool toRight = true;
		
		private UnityEngine.Vector3 dir = UnityEngine.Vector3.zero;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			isActivated = additionalInfo_1 != 1;
			spriteObject.ForceCreateCollider();
			// An additionalInfo_2 of 1 marks a ruined station, whose cabin and collider are
			// destroyed.
			if (additionalInfo_2 == 1) {
				spriteObject.SetSprite("station_destroy_2");
				UnityEngine.Object.Destroy(Cabin);
				UnityEngine.Object.Destroy(gameObject.GetComponent<UnityEngine.MeshCollider>());
			}
			if (otherPortal == null) {
				FindOtherPortal();
			}
		}
		
		/// <summary>
		/// The first station with a given additionalInfo_1 registers itself in the list. The second
		/// finds it, links both directions and removes it. For example, with stations A and B both
		/// at 3, A is listed, then B pairs with A and the list empties.
		/// </summary>
		private void FindOtherPortal() {
			if (portalsHaventOtherPortal != null) {
				otherPortal = LinqExtensions.FirstOrDefault<TimeManagerEngine.Cableway>(portalsHaventOtherPortal, x => x.additionalInfo_1.Equals(additionalInfo_1));
				if (otherPortal != null) {
					otherPortal.otherPortal = this;
					portalsHaventOtherPortal.Remove(otherPortal);
					if (portalsHaventOtherPortal.Count == 0) {
						portalsHaventOtherPortal = null;
					}
					return;
				}
			} else {
				portalsHaventOtherPortal = new System.Collections.Generic.List<TimeManagerEngine.Cableway>();
			}
			portalsHaventOtherPortal.Add(this);
		}
		
		/// <summary>
		/// Requires the partner to be paired. Only the station Restore is called on runs the cabin
		/// coroutine, but both are marked restored.
		/// </summary>
		public void Restore() {
			sparkleParticles.Play();
			StationVisual.enabled = false;
			otherPortal.StationVisual.enabled = false;
			Cabin.SetActive(true);
			Cabin.transform.position = CabinLeftStation.position;
			StartCoroutine(CabinMovement());
			spriteObject.ForceCreateCollider();
			isRestore = true;
			otherPortal.isRestore = true;
			Repeared.SetActive(true);
		}
		
		/// <summary>
		/// Called on the destination station, and ignored until it is restored. The unit is queued
		/// on the partner and reappears here when the cabin next reaches this station's end.
		/// </summary>
		public void HandleMoveableObjectEnteredOtherPortal(TimeManagerEngine.BaseMoveableObject obj) {
			if (!isRestore) {
				return;
			}
			obj.SetPause(true);
			obj.SetVisibleCharacterModel(false);
			otherPortal.unitsWaiting.Add(obj);
			wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_portal, 0f);
		}
		
		private void Teleport(TimeManagerEngine.BaseMoveableObject obj) {
			// Takes x and y from the partner station but keeps the unit's own z.
			UnityEngine.Vector3 targetPosition = otherPortal.transform.position;
			obj.transform.position = new UnityEngine.Vector3(targetPosition.x, targetPosition.y, obj.transform.position.z);
			obj.ContinueRunAnimation();
			obj.SetPause(false);
			obj.SetVisibleCharacterModel(true);
		}
		
		/// <summary>
		/// Each frame the cabin moves speed × gameTimeScale units toward its target, which is 5
		/// units at scale 1. Coming within 10 units counts as arrival: it flips direction and
		/// delivers the queue bound for that end. The loop runs until the object is disabled or
		/// destroyed.
		/// </summary>
		private System.Collections.IEnumerator CabinMovement() {
			while (true) {
				if (toRight) {
					dir = (otherPortal.CabinRightStation.position - Cabin.transform.position).normalized;
					Cabin.transform.position += dir * speed * wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale;
					if (UnityEngine.Vector3.Distance(Cabin.transform.position, otherPortal.CabinRightStation.position) < 10f) {
						toRight = false;
						foreach (TimeManagerEngine.BaseMoveableObject unit in unitsWaiting) {
							Teleport(unit);
						}
						unitsWaiting.Clear();
					}
				} else {
					dir = (CabinLeftStation.position - Cabin.transform.position).normalized;
					Cabin.transform.position += dir * speed * wqGlobalSingletonBehaviour<AppTimer>.I.gameTimeScale;
					if (UnityEngine.Vector3.Distance(Cabin.transform.position, CabinLeftStation.position) < 10f) {
						toRight = true;
						foreach (TimeManagerEngine.BaseMoveableObject unit in otherPortal.unitsWaiting) {
							otherPortal.Teleport(unit);
						}
						otherPortal.unitsWaiting.Clear();
						Door.Play("DoorOpenClose");
					}
				}
				yield return null;
			}
		}
	}
}
