/*
 * Beehive building that starts broken and is restored later. Init shows the destroyed sprite
 * variant chosen by additionalInfo_2 and enables the broken mesh. Restore swaps in the intact
 * sprite and the restore object, sets isRestore, and activates the bees 1.5 seconds later through
 * Schedule.
 */
namespace TimeManagerEngine {
	public class Beehives : TimeManagerEngine.BaseBuilding {
		
		[UnityEngine.HideInInspectorAttribute]
		public bool isRestore;
		
		public UnityEngine.GameObject bees;
		
		public UnityEngine.MeshRenderer brokenObject;
		
		public UnityEngine.GameObject restoreObject;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			spriteObject.SetSprite(objectsAtlas, "beehive_" + additionalInfo_2.ToString() + "_destroy");
			if (brokenObject != null) {
				brokenObject.enabled = true;
			}
			if (restoreObject != null) {
				restoreObject.SetActive(false);
			}
		}
		
		public void Restore() {
			if (restoreObject != null) {
				restoreObject.SetActive(true);
			}
			if (brokenObject != null) {
				brokenObject.enabled = false;
			}
			spriteObject.SetSprite(objectsAtlas, "beehive_" + additionalInfo_2.ToString());
			isRestore = true;
			if (bees != null) {
				Schedule.Action(() => bees.SetActive(true), 1.5f, true);
			}
		}
	}
}
