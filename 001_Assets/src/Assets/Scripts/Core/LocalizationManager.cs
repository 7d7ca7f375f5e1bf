/*
 * Lazy string table. The first call loads a tab-separated file for Russian, or English for any
 * other system language, falling back to the English file. Each lookup returns the text, or the
 * key itself when it is missing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TimeManagerEngine
{
	// Строки из StreamingAssets/Localization_<язык>/strings.tsv: ключ, табуляция, текст.
	public static class LocalizationManager
	{
		private static Dictionary<string, string> strings;

		public static string GetLocalizedString(string key)
		{
			if (strings == null)
			{
				// The dictionary is created before reading, so if neither file exists the load is
				// not retried and keys come back unchanged.
				strings = new Dictionary<string, string>();
				string lang = Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en";
				string path = Path.Combine(Application.streamingAssetsPath, "Localization_" + lang + "/strings.tsv");
				if (!File.Exists(path))
					path = Path.Combine(Application.streamingAssetsPath, "Localization_en/strings.tsv");
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string[] parts = line.Split('\t');
						if (parts.Length >= 2)
							strings[parts[0]] = parts[1].Replace("\\n", "\n");
					}
				}
			}
			string text;
			return strings.TryGetValue(key, out text) ? text : key;
		}
	}
}
