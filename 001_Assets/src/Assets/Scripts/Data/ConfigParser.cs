using System.Collections.Generic;
using System.Globalization;

namespace TimeManagerEngine
{
	// Разбор StreamingAssets/Config/config.tsv (поля разделены табуляцией).
	//
	// Файл состоит из двух разделов, costs (цены и длительность действий) и gives (награды).
	// Раздел начинается строкой-заголовком: в первой ячейке имя раздела, дальше имена столбцов
	// (только для читателя, порядок столбцов постоянный):
	//   costs	food	wood	stone	gem	worker	fireman	wizard	humorist	time
	// Каждая строка раздела: имя действия (член Act_Type_Raw, с учётом регистра) и 9 целых чисел
	// в том же порядке:
	//   act_gather_food	0	0	0	0	1	0	0	0	1
	// time - секунды действия/производства, читается только из costs (в gives он не нужен, но столбец есть).
	// Пустые строки пропускаются. Раздел, которого нет в файле, остаётся пустым списком.
	public static class ConfigParser
	{
		public static ConfigData GetConfigData(string text)
		{
			ConfigData data = new ConfigData();
			data.costs = new ODActionResourcesData();
			data.costs.actions_resources = new List<ODActionResources>();
			data.gives = new ODActionResourcesData();
			data.gives.actions_resources = new List<ODActionResources>();

			List<ODActionResources> section = null;
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				// Whitespace-only lines count as empty. The '\r' trim above lets files with CRLF
				// line endings parse.
				if (line.Trim().Length == 0)
					continue;

				string[] cells = line.Split('\t');
				// Section names must match exactly, with no surrounding spaces. A header that
				// appears again appends to the same list.
				if (cells[0] == "costs")
				{
					section = data.costs.actions_resources;
				}
				else if (cells[0] == "gives")
				{
					section = data.gives.actions_resources;
				}
				else
				{
					// A data row needs a header above it, because section is null until the first
					// header.
					section.Add(ParseRow(cells));
				}
			}
			return data;
		}

		/// <summary>
		/// Needs at least 10 cells: fewer throws IndexOutOfRangeException, and a cell that is not
		/// an integer makes int.Parse throw.
		/// </summary>
		private static ODActionResources ParseRow(string[] cells)
		{
			ODActionResources row = new ODActionResources();
			row.name = cells[0].Trim();
			row.food = ParseInt(cells[1]);
			row.wood = ParseInt(cells[2]);
			row.stone = ParseInt(cells[3]);
			row.gem = ParseInt(cells[4]);
			row.worker = ParseInt(cells[5]);
			row.fireman = ParseInt(cells[6]);
			row.wizard = ParseInt(cells[7]);
			row.humorist = ParseInt(cells[8]);
			row.time = ParseInt(cells[9]);
			return row;
		}

		private static int ParseInt(string cell)
		{
			// Invariant culture keeps parsing the same whatever the device locale.
			return int.Parse(cell.Trim(), CultureInfo.InvariantCulture);
		}
	}
}
