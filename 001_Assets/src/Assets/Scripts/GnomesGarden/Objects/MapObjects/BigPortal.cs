/*
 * Notifies the TaskManager singleton through OnBigPortalHighGrade once this object reaches its
 * high state.
 */
namespace GnomesGarden.Objects.MapObjects {
	public sealed class BigPortal : HighGradableObject {
		
		protected override void HighStateReached() {
			TimeManagerEngine.wqLocalSingletonBehaviour<TimeManagerEngine.TaskManager>.I.OnBigPortalHighGrade();
		}
	}
}
