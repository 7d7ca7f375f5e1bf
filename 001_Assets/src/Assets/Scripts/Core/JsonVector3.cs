namespace TimeManagerEngine
{
	// Вектор в JSON уровня ("spawnPoint": {"x": .., "y": .., "z": ..}), Newtonsoft.
	public class JsonVector3
	{
		/// <summary>
		/// Any axis missing from the JSON stays zero.
		/// </summary>
		public float x { get; set; }
		public float y { get; set; }
		public float z { get; set; }
	}
}
