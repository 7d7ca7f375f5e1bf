/*
 * Data shapes for a JSON table of action costs. ODActionResourcesData wraps a list of entries, and
 * each entry names an action and gives its resource, unit and time amounts as integers.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
namespace TimeManagerEngine
{
	public class ODActionResources
	{
		public ODActionResources()
		{
		}
		public string name  { get; set; }
		public int     type { get; set; }
		public int     food { get; set; }
		public int     wood { get; set; }
		public int     stone { get; set; }
		public int     gem { get; set; }
		public int     worker { get; set; }
		public int     fireman { get; set; }
		public int     wizard { get; set; }
		public int     humorist { get; set; }
		public int     time { get; set; }
	}

	public class ODActionResourcesData
	{
		public ODActionResourcesData()
		{
		}
		/// <summary>
		/// The constructor does not create this list, so it stays null when the JSON has no such
		/// section.
		/// </summary>
		public List<ODActionResources> actions_resources  { get; set; }
	}
}
