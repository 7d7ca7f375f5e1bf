/*
 * Castle that is invisible but clickable until restored: Init forces a collider and hides the
 * renderer. Restore shows it with particles and starts an endless alpha pulse, where PingPong over
 * Time.time goes 0 to 1 to 0 every two seconds.
 */
namespace TimeManagerEngine {
	public class Castle : TimeManagerEngine.BaseBuilding {
		
		public UnityEngine.GameObject m_Particles;
		
		[UnityEngine.HideInInspectorAttribute]
		public bool isRestore;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			spriteObject.ForceCreateCollider();
			spriteObject.GetComponent<UnityEngine.Renderer>().enabled = false;
		}
		
		public void Restore() {
			spriteObject.GetComponent<UnityEngine.Renderer>().enabled = true;
			m_Particles.SetActive(true);
			StartCoroutine(CastleAnimation());
			isRestore = true;
		}
		
		private System.Collections.IEnumerator CastleAnimation() {
			UnityEngine.Color startColor = spriteObject.color;
			while (true) {
				spriteObject.color = new UnityEngine.Color(startColor.r, startColor.g, startColor.b, UnityEngine.Mathf.PingPong(UnityEngine.Time.time, 1f));
				yield return null;
			}
		}
	}
}
