using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	// Граф путей уровня: точки (path_points) и связи между ними (path_joints).
	// Кратчайший путь (Дейкстра по расстоянию) обходит точки с препятствиями, кроме закрытого папоротника (его открывают в пути);
	// пара активированных порталов (и пара починенных канатных дорог) соединяет свои точки без расстояния.
	public class PathGraph : wqLocalSingletonBehaviour<PathGraph>
	{
		public List<PathPoint> pathPoints = new List<PathPoint>();

		private Dictionary<PathPoint, List<PathPoint>> joints = new Dictionary<PathPoint, List<PathPoint>>();

		public void LoadData(List<LDPathPoint> points, List<LDPathJoint> pointJoints)
		{
			ClearAll();
			foreach (LDPathPoint p in points)
			{
				PathPoint point = new PathPoint();
				point.PointID = p.id;
				point.PointPosition = new Vector3(p.pos_x, p.pos_y, 0);
				pathPoints.Add(point);
				joints[point] = new List<PathPoint>();
			}
			foreach (LDPathJoint j in pointJoints)
			{
				PathPoint a = GetPathPointById(j.point_id01);
				PathPoint b = GetPathPointById(j.point_id02);
				joints[a].Add(b);
				joints[b].Add(a);
			}
		}

		public void ClearAll()
		{
			pathPoints.Clear();
			joints.Clear();
		}

		public PathPoint GetPathPointById(int id)
		{
			return pathPoints.Find(p => p.PointID == id);
		}

		// Путь от from до to включительно; если пути нет - только from и length = PNT_NO_WAY.
		// Препятствия в from и to не мешают (цель сама может быть препятствием).
		public PathInfo CalculatePath(PathPoint from, PathPoint to, bool ignoreObstacles = false)
		{
			Dictionary<PathPoint, PathPointToFind> found = new Dictionary<PathPoint, PathPointToFind>();
			List<PathPointToFind> open = new List<PathPointToFind>();
			PathPointToFind start = new PathPointToFind(from, 0, null);
			found[from] = start;
			open.Add(start);

			while (open.Count > 0)
			{
				PathPointToFind cur = open[0];
				foreach (PathPointToFind p in open)
				{
					if (p.distance < cur.distance)
						cur = p;
				}
				open.Remove(cur);

				if (cur.point == to)
					return MakePath(cur);

				foreach (KeyValuePair<PathPoint, float> next in GetNeighbours(cur.point))
				{
					if (next.Key != to && !ignoreObstacles && next.Key.PointObjects.Exists(o => o.IsObstacle && !o.IsFern))
						continue;

					float distance = cur.distance + next.Value;
					PathPointToFind known;
					if (found.TryGetValue(next.Key, out known))
					{
						if (distance >= known.distance)
							continue;
						known.distance = distance;
						known.previous = cur;
					}
					else
					{
						known = new PathPointToFind(next.Key, distance, cur);
						found[next.Key] = known;
						open.Add(known);
					}
				}
			}

			PathInfo noWay = new PathInfo();
			noWay.Add(from);
			noWay.length = PathPointToFind.PNT_NO_WAY;
			return noWay;
		}

		private static PathInfo MakePath(PathPointToFind end)
		{
			PathInfo path = new PathInfo();
			for (PathPointToFind p = end; p != null; p = p.previous)
			{
				path.Insert(0, p.point);
			}
			path.length = end.distance;
			return path;
		}

		// соседи точки с расстоянием до них
		private List<KeyValuePair<PathPoint, float>> GetNeighbours(PathPoint point)
		{
			List<KeyValuePair<PathPoint, float>> result = new List<KeyValuePair<PathPoint, float>>();
			List<PathPoint> linked;
			if (joints.TryGetValue(point, out linked))
			{
				foreach (PathPoint p in linked)
				{
					result.Add(new KeyValuePair<PathPoint, float>(p, Vector3.Distance(point.PointPosition, p.PointPosition)));
				}
			}
			if (point.IsActivatedPortalPoint || point.IsRepairedCablewayPoint)
			{
				foreach (PathPoint p in pathPoints)
				{
					if (p != point && IsTeleportPair(point, p))
						result.Add(new KeyValuePair<PathPoint, float>(p, 0));
				}
			}
			return result;
		}

		// порталы одной пары - одинаковый additionalInfo_2 (Portal.FindOtherPortal),
		// канатные дороги одной пары - одинаковый additionalInfo_1 (Cableway.FindOtherPortal)
		private static bool IsTeleportPair(PathPoint a, PathPoint b)
		{
			foreach (BaseObject x in a.PointObjects)
			{
				foreach (BaseObject y in b.PointObjects)
				{
					if (x is Portal p1 && y is Portal p2 && p1.Activated && p2.Activated && p1.additionalInfo_2 == p2.additionalInfo_2)
						return true;
					if (x is Cableway c1 && y is Cableway c2 && c1.isRestore && c2.isRestore && c1.additionalInfo_1 == c2.additionalInfo_1)
						return true;
				}
			}
			return false;
		}
	}
}
