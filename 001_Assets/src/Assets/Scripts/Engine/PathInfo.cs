using System.Collections.Generic;

namespace TimeManagerEngine
{
	// Путь: точки от начала до цели и его длина (PathPointToFind.PNT_NO_WAY - пути нет).
	public class PathInfo : List<PathPoint>
	{
		public float length;

		public PathInfo()
		{
		}

		public PathInfo(PathInfo other) : base(other)
		{
			length = other.length;
		}
	}
}
