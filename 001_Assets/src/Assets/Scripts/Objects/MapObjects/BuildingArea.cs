/*
 * Empty building plot that shows which building can be constructed on it. Init maps
 * additionalInfo_1 to a building type and an icon, and on extra levels it uses a separate sprite
 * collection for the icon. It also moves click detection from the plot onto the icon.
 */
namespace TimeManagerEngine {
	public class BuildingArea : TimeManagerEngine.BaseMapObject {
		
		public tk2dBaseSprite icon;
		
		public TimeManagerEngine.ObjectType objToBuild;
		
		[UnityEngine.SerializeField]
		private tk2dSpriteCollectionData ceCollection;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			string iconName = null;
			// Values 0 to 7 are recognised. Any other value leaves objToBuild unchanged and sets
			// no icon.
			switch (additionalInfo_1) {
				case 0:
					objToBuild = TimeManagerEngine.ObjectType.Obj_Quarry01;
					iconName = "Quarry_0";
					break;
				case 1:
					objToBuild = TimeManagerEngine.ObjectType.Obj_Mill01;
					iconName = "Mill_0";
					break;
				case 2:
					objToBuild = TimeManagerEngine.ObjectType.Obj_House01;
					iconName = "symbol_builder_1";
					break;
				case 3:
					objToBuild = TimeManagerEngine.ObjectType.Obj_Mine01;
					iconName = "Laboratory_0";
					break;
				case 4:
					objToBuild = TimeManagerEngine.ObjectType.Obj_WizardHouse01;
					iconName = "house_wizard_0";
					break;
				case 5:
					objToBuild = TimeManagerEngine.ObjectType.Obj_FiremanHouse01;
					iconName = "house_sheperd_0";
					break;
				case 6:
					objToBuild = TimeManagerEngine.ObjectType.Obj_Sawmill01;
					iconName = "Sawmill_0";
					break;
				case 7:
					objToBuild = TimeManagerEngine.ObjectType.Obj_HumoristHouse01;
					iconName = "house_donkey_0";
					break;
			}
			if (iconName != null) {
				// On levels at or past EXTRA_LEVEL_INDEX, the same sprite name is looked up in
				// ceCollection instead of the icon's current collection.
				if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX) {
					SetupForCollectionEdition(iconName);
				} else {
					icon.SetSprite(iconName);
				}
			}
			// Plots of type 7 hide both the plot sprite and its "place" child, leaving only the
			// icon.
			if (additionalInfo_1 == 7) {
				spriteObject.GetComponent<UnityEngine.Renderer>().enabled = false;
				UnityEngine.Transform place = gameObject.transform.Find("place");
				if (place) {
					place.gameObject.SetActive(false);
				}
			}
			// Removing the plot's own collider and making sure the icon has one means clicks
			// register on the icon.
			UnityEngine.MeshCollider ownCollider = gameObject.GetComponent<UnityEngine.MeshCollider>();
			if (ownCollider != null) {
				UnityEngine.Object.Destroy(ownCollider);
			}
			UnityEngine.MeshCollider iconCollider = icon.gameObject.GetComponent<UnityEngine.MeshCollider>();
			if (iconCollider == null) {
				icon.gameObject.AddComponent<UnityEngine.MeshCollider>();
			}
		}
		
		private void SetupForCollectionEdition(string spriteName) {
			icon.Collection = ceCollection;
			icon.SetSprite(spriteName);
		}
	}
}
