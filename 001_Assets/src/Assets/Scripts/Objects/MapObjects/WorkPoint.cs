/*
 * A worker slot on a map object, holding its visual position, the assigned unit and an arrival
 * flag.
 */
namespace TimeManagerEngine {
	[System.SerializableAttribute]
	public class WorkPoint {
		
		public UnityEngine.Transform visualPoint;
		
		private TimeManagerEngine.Unit currentWorker;
		
		public TimeManagerEngine.Unit CurrentWorker {
			get {
				return currentWorker;
			}
			// Clearing the worker also clears arrival, so a free point never counts as arrived.
			set {
				currentWorker = value;
				if (currentWorker == null) {
					isWorkerArrived = false;
				}
			}
		}
		
		public bool isWorkerArrived;
		
		public bool IsFree {
			get {
				return currentWorker == null;
			}
		}
	}
}
