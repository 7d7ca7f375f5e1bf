namespace TimeManagerEngine
{
	// Точка в поиске кратчайшего пути (PathGraph.CalculatePath).
	public class PathPointToFind
	{
		// длина пути, когда пути нет
		public const float PNT_NO_WAY = float.MaxValue;

		public PathPoint point;
		public float distance;
		public PathPointToFind previous;

		public PathPointToFind(PathPoint point, float distance, PathPointToFind previous)
		{
			this.point = point;
			this.distance = distance;
			this.previous = previous;
		}
	}
}
