using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	// Точка графа путей уровня. Объекты, стоящие на точке, сами добавляют себя в PointObjects
	// (BaseObject.ObjectPathPoint) и убирают при DeInit. PointID -1/-2 - временные точки юнитов.
	public class PathPoint
	{
		public int PointID { get; set; }
		public Vector3 PointPosition { get; set; }
		public List<BaseObject> PointObjects = new List<BaseObject>();

		public bool IsEmprtyPoint
		{
			get { return PointObjects.Count == 0; }
		}

		// препятствие на точке (закрытый папоротник тоже: открытый убирает себя из точки)
		public bool IsObstaclePoint
		{
			get { return PointObjects.Exists(o => o.IsObstacle); }
		}

		public bool IsActivatedPortalPoint
		{
			get { return PointObjects.Exists(o => o is Portal portal && portal.Activated); }
		}

		public bool IsRepairedCablewayPoint
		{
			get { return PointObjects.Exists(o => o is Cableway cableway && cableway.isRestore); }
		}
	}
}
