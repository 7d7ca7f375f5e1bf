using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	// Показывает, что перекрывает путь к объекту: препятствия на кратчайших путях от домов
	// (путь считается без учёта препятствий) несколько раз пульсируют. null снимает подсветку.
	public class PathesUtility : wqLocalSingletonBehaviour<PathesUtility>
	{
		private const float HIGHLIGHT_INTERVAL = 1f;
		private const int HIGHLIGHT_TIMES = 3;

		private List<PathPoint> blockedPoints = new List<PathPoint>();
		private int timesLeft;
		private float timePast;

		public void HighlightPathesForObject(BaseObject obj)
		{
			blockedPoints.Clear();
			timesLeft = 0;
			if (obj == null)
				return;

			foreach (House house in ObjectsManager.I.housesList)
			{
				PathInfo path = PathGraph.I.CalculatePath(house.ObjectPathPoint, obj.ObjectPathPoint, true);
				if (path.length == PathPointToFind.PNT_NO_WAY)
					continue;
				// без дома и самой цели
				for (int i = 1; i < path.Count - 1; i++)
				{
					if (path[i].IsObstaclePoint && !blockedPoints.Contains(path[i]))
						blockedPoints.Add(path[i]);
				}
			}
			timesLeft = HIGHLIGHT_TIMES;
			timePast = HIGHLIGHT_INTERVAL;
		}

		private void Update()
		{
			if (timesLeft <= 0)
				return;
			timePast += Time.deltaTime;
			if (timePast < HIGHLIGHT_INTERVAL)
				return;
			timePast = 0;
			timesLeft--;
			// убранные препятствия уже ушли из точек и не подсвечиваются
			foreach (PathPoint point in blockedPoints)
			{
				foreach (BaseObject o in point.PointObjects)
				{
					if (o.IsObstacle && o is BaseMapObject mapObject)
						mapObject.SmoothHighlight();
				}
			}
		}
	}
}
