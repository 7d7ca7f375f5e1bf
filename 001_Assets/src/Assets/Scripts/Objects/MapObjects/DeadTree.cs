/*
 * Dead tree that Restore brings back. Leaf particles play, and 0.6 seconds later the garden-tree
 * sprite chosen by additionalInfo_2 and the flower overlay appear and isRestored is set.
 * ExecuteInEditMode lets Update forward UpdateColors to the flower sprite in the editor too, and
 * DontRequireReceiver avoids errors when it has no handler.
 */
namespace TimeManagerEngine {
	[UnityEngine.ExecuteInEditMode]
	public class DeadTree : TimeManagerEngine.BaseMapObject {
		
		public bool isRestored;
		
		public tk2dSprite sprite_flowers;
		
		public UnityEngine.ParticleSystem leafParticles;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			isRestored = false;
			sprite_flowers.GetComponent<UnityEngine.Renderer>().enabled = false;
		}
		
		public void Restore() {
			StartCoroutine(IE_Restoring());
		}
		
		protected override void Update() {
			base.Update();
			if (sprite_flowers != null) {
				sprite_flowers.SendMessage("UpdateColors", UnityEngine.SendMessageOptions.DontRequireReceiver);
			}
		}
		
		private System.Collections.IEnumerator IE_Restoring() {
			leafParticles.Play();
			yield return new UnityEngine.WaitForSeconds(0.6f);
			isRestored = true;
			spriteObject.SetSprite(objectsAtlas, "garden_tress_" + additionalInfo_2.ToString());
			sprite_flowers.GetComponent<UnityEngine.Renderer>().enabled = true;
		}
	}
}
