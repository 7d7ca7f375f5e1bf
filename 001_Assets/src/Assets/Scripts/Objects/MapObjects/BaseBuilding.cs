/*
 * Sets a building's level cap and starting level on Init. Halls and farms cap at 1, houses and the
 * listed specialist buildings cap at 3, and others at 0. The level is read from the type name: a
 * name containing "02" gives 2, and halls and farms start at 1.
 */
namespace TimeManagerEngine {
	public class BaseBuilding : BaseMapObject {
		
		[UnityEngine.HeaderAttribute("BaseBuilding Fields")]
		[UnityEngine.HideInInspectorAttribute]
		public int level;
		
		[UnityEngine.HideInInspectorAttribute]
		public int maxLevel;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			maxLevel = 0;
			if (IsHall || IsFarm) {
				maxLevel = 1;
			} else if (IsHouse || IsProductionBuilding || IsFiremanHouse || IsWizardHouse || IsHumoristHouse || IsDevocote) {
				maxLevel = 3;
			}
			string typeName = objType.ToString();
			if (typeName.Contains("01") || IsFarm || IsHall) {
				level = 1;
			} else if (typeName.Contains("02")) {
				level = 2;
			} else if (typeName.Contains("03")) {
				level = 3;
			}
		}
	}
}
