namespace TimeManagerEngine
{
	// Содержимое Config/config.tsv: цены действий (и их длительность) и награды.
	public class ConfigData
	{
		/// <summary>
		/// Costs rows also carry the time column. Gives rows have one too, but it is not read.
		/// </summary>
		public ODActionResourcesData costs;
		public ODActionResourcesData gives;
	}
}
