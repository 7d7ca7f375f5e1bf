using Newtonsoft.Json;
using UnityEngine;

namespace TimeManagerEngine
{
	// Общие для всех игроков данные приложения.
	public class PlayerProfileData
	{
		public bool isShowRateUs = true;
		public int levelShowRateUs = 5;
	}

	public class PlayerProfile
	{
		const string KEY = "PlayerProfile";

		private static PlayerProfile instance;

		public PlayerProfileData data;

		public static PlayerProfile I
		{
			get
			{
				if (instance == null)
				{
					Load();
				}
				return instance;
			}
		}

		// читает данные заново (при запуске игры)
		public static void Load()
		{
			string json = PlayerPrefs.GetString(KEY, string.Empty);
			instance = new PlayerProfile();
			instance.data = string.IsNullOrEmpty(json) ? new PlayerProfileData() : JsonConvert.DeserializeObject<PlayerProfileData>(json);
		}

		public void Save()
		{
			PlayerPrefs.SetString(KEY, JsonConvert.SerializeObject(data));
		}
	}
}
