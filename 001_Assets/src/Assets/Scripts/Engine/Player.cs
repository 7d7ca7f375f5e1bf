/*
 * Keeps named player profiles in PlayerPrefs: a JSON list of names, the selected name, and one
 * JSON PlayerData per name, of which only the selected one is held in memory. Property setters
 * change that in-memory data and raise change events but do not write it; Save writes the names,
 * the selection, the selected profile and the shared PlayerProfile. Adding or selecting a profile
 * first saves the current one; add, select and delete then create or load the new data, save again
 * and raise selection and volume events so listeners re-read settings. Level resources are a
 * separate ResourcesAmount outside the saved data; each change raises event_resourcesAmountChanged
 * and may show a resource effect.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TimeManagerEngine
{
	// Данные одного профиля игрока, хранятся в PlayerPrefs.
	public class PlayerData
	{
		public int soundVolume = 100;
		public int musicVolume = 100;
		public bool isMuteSound;
		public bool isMuteMusic;
		public bool fullscreen;
		public bool systemCursor;
		public Mode currentMode = Mode.Standart;
		public int maxAvailableLevel = 1;
		public int currentLevel = 1;
		public bool tutorialEnabled = true;
		public bool isGameBought;
		/// <summary>
		/// New profiles get per-level arrays of LEVELS_COUNT slots; Newtonsoft fills arrays from
		/// JSON as new arrays, so a loaded profile keeps the length it was saved with.
		/// </summary>
		public int[] levelStars = new int[Player.LEVELS_COUNT];
		public int[] levelUnlock = new int[Player.LEVELS_COUNT];
		public int[] comicsShowed = new int[11];
		/// <summary>
		/// One slot per AchievementType value, counted by Enum.GetValues.
		/// </summary>
		public int[] achievements = new int[Enum.GetValues(typeof(AchievementType)).Length];
	}

	// Профили игроков и настройки выбранного профиля.
	public class Player : wqGlobalSingletonBehaviour<Player>
	{
		const string KEY_IDS = "Player.Ids";
		const string KEY_SELECTED = "Player.SelectedId";
		/// <summary>
		/// Prefix of each profile's key: profile "p1" is stored under "Player.Profile.p1".
		/// </summary>
		const string KEY_PROFILE = "Player.Profile.";
		public const int LEVELS_COUNT = 59;

		public event Action<string> event_selectedIdChanged;
		public event Action event_sound_volume_changed;
		public event Action event_music_volume_changed;
		public event Action event_tutorial_enabled_changed;
		public event Action GameModeChanged;
		public event Action<ResourcesAmount> event_resourcesAmountChanged;

		public string NextScene;
		public int currStarsAmount;

		private List<string> ids = new List<string>();
		private string selectedId = string.Empty;
		private PlayerData data = new PlayerData();
		private ResourcesAmount resourcesHave = new ResourcesAmount();

		public List<string> Ids
		{
			get { return ids; }
		}

		public string SelectedId
		{
			get { return selectedId; }
		}

		public int SoundVolume
		{
			get { return data.isMuteSound ? 0 : data.soundVolume; }
			set
			{
				// While muted, setting 0 is ignored, so mute and the stored level stay; any other
				// value unmutes. Example: muted at 70, setting 0 keeps 70 and mute, setting 40
				// unmutes at 40. MusicVolume follows the same rule, and the event fires on every
				// accepted set, changed or not.
				if (data.isMuteSound && value == 0)
					return;
				data.isMuteSound = false;
				data.soundVolume = value;
				if (event_sound_volume_changed != null)
					event_sound_volume_changed();
			}
		}

		public int MusicVolume
		{
			get { return data.isMuteMusic ? 0 : data.musicVolume; }
			set
			{
				if (data.isMuteMusic && value == 0)
					return;
				data.isMuteMusic = false;
				data.musicVolume = value;
				if (event_music_volume_changed != null)
					event_music_volume_changed();
			}
		}

		public bool IsMuteSound
		{
			get { return data.isMuteSound; }
			set
			{
				data.isMuteSound = value;
				if (event_sound_volume_changed != null)
					event_sound_volume_changed();
			}
		}

		public bool IsMuteMusic
		{
			get { return data.isMuteMusic; }
			set
			{
				data.isMuteMusic = value;
				if (event_music_volume_changed != null)
					event_music_volume_changed();
			}
		}

		public bool Fullscreen
		{
			get { return data.fullscreen; }
			set
			{
				data.fullscreen = value;
				// Applied to the screen at once; Load and a profile switch apply the stored value
				// again.
				Screen.fullScreen = value;
			}
		}

		public bool SystemCursor
		{
			get { return data.systemCursor; }
			set { data.systemCursor = value; }
		}

		public Mode CurrentMode
		{
			get { return data.currentMode; }
			set
			{
				// The event fires only on a real change.
				if (data.currentMode == value)
					return;
				data.currentMode = value;
				if (GameModeChanged != null)
					GameModeChanged();
			}
		}

		public bool TutorialEnabled
		{
			get { return data.tutorialEnabled; }
			set
			{
				data.tutorialEnabled = value;
				if (event_tutorial_enabled_changed != null)
					event_tutorial_enabled_changed();
			}
		}

		public bool isGameBought
		{
			get { return data.isGameBought; }
			set { data.isGameBought = value; }
		}

		public int[] levelStars
		{
			get { return data.levelStars; }
		}

		public int[] levelUnlock
		{
			get { return data.levelUnlock; }
		}

		// ресурсы и рабочие на текущем уровне
		public ResourcesAmount ResourcesHave
		{
			get { return resourcesHave; }
		}

		public int MaxAvailableLevel
		{
			get { return data.maxAvailableLevel; }
			// Never lowers the value and caps it at LEVELS_COUNT: at 10, setting 5 keeps 10 and
			// setting 80 gives 59.
			set { data.maxAvailableLevel = Math.Max(data.maxAvailableLevel, Math.Min(value, LEVELS_COUNT)); }
		}

		public int CurrentLevel
		{
			get { return data.currentLevel; }
			// Capped at LEVELS_COUNT, with no lower bound.
			set { data.currentLevel = Math.Min(value, LEVELS_COUNT); }
		}

		public int[] comicsShowed
		{
			get { return data.comicsShowed; }
		}

		public int[] achievements
		{
			get { return data.achievements; }
		}

		public override void DoAwake()
		{
			base.DoAwake();
			Load();
		}

		public void Load()
		{
			string savedIds = PlayerPrefs.GetString(KEY_IDS, string.Empty);
			ids = string.IsNullOrEmpty(savedIds) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(savedIds);
			selectedId = PlayerPrefs.GetString(KEY_SELECTED, string.Empty);
			// A saved selection missing from the list falls back to the first name, or to empty
			// when there are none, which gives default PlayerData.
			if (!ids.Contains(selectedId))
				selectedId = ids.Count > 0 ? ids[0] : string.Empty;
			data = LoadData(selectedId);
			Screen.fullScreen = data.fullscreen;
			PlayerProfile.Load();
		}

		PlayerData LoadData(string id)
		{
			string json = string.IsNullOrEmpty(id) ? string.Empty : PlayerPrefs.GetString(KEY_PROFILE + id, string.Empty);
			// No selection or no stored entry yields a fresh PlayerData with its defaults.
			return string.IsNullOrEmpty(json) ? new PlayerData() : JsonConvert.DeserializeObject<PlayerData>(json);
		}

		public void Save()
		{
			PlayerPrefs.SetString(KEY_IDS, JsonConvert.SerializeObject(ids));
			PlayerPrefs.SetString(KEY_SELECTED, selectedId);
			// With no profile selected, settings changed in memory are not written.
			if (!string.IsNullOrEmpty(selectedId))
				PlayerPrefs.SetString(KEY_PROFILE + selectedId, JsonConvert.SerializeObject(data));
			PlayerProfile.I.Save();
		}

		public void SaveLevelData()
		{
			Save();
		}

		public void AddResources(ResourcesAmount resources)
		{
			resourcesHave.AddResources(resources);
			if (event_resourcesAmountChanged != null)
				event_resourcesAmountChanged(resourcesHave);
		}

		public void AddResources(ResourcesAmount resources, BaseMapObject source)
		{
			// A null source still adds the resources; only the effect is skipped.
			AddResources(resources);
			if (source != null)
				ShowResourcesEffect(resources, source.transform.position, EffectType.kEffect_FlyUpResources);
		}

		public void AddResources(ResourcesAmount resources, Vector3 position)
		{
			AddResources(resources);
			ShowResourcesEffect(resources, position, EffectType.kEffect_FlyUpResources);
		}

		public void DecreaseResources(ResourcesAmount resources, BaseMapObject target)
		{
			resourcesHave.DecreaseResources(resources, true);
			if (event_resourcesAmountChanged != null)
				event_resourcesAmountChanged(resourcesHave);
			if (target != null)
				ShowResourcesEffect(resources, target.transform.position, EffectType.kEffect_FallDownResource);
		}

		// всплывающие значки ресурсов над объектом
		void ShowResourcesEffect(ResourcesAmount resources, Vector3 position, EffectType type)
		{
			// Nothing shows before EffectManager is ready or for an empty amount, and a created
			// effect of another type is not played.
			if (!EffectManager.Inited || !resources.haveResources)
				return;
			var group = EffectManager.I.CreateEffect(EffectType.kEffect_ResourceGroup, false) as EffectResourcesGroup;
			if (group != null)
				group.Play(resources, position, type);
		}

		public void AddPlayer(string name)
		{
			// Duplicate names are ignored; the name is added before saving, so the stored list
			// already holds it.
			if (ids.Contains(name))
				return;
			ids.Add(name);
			if (!string.IsNullOrEmpty(selectedId))
				Save();
			// Progress, mode and tutorial start from PlayerData defaults.
			PlayerData settings = data;
			data = new PlayerData();
			// новый профиль наследует настройки звука и экрана
			data.soundVolume = settings.soundVolume;
			data.musicVolume = settings.musicVolume;
			data.isMuteSound = settings.isMuteSound;
			data.isMuteMusic = settings.isMuteMusic;
			data.fullscreen = settings.fullscreen;
			data.systemCursor = settings.systemCursor;
			ChangeSelected(name);
		}

		public void SelectPlayer(string name)
		{
			// Unknown names and the current one are ignored; the current data is saved before the
			// other is loaded.
			if (!ids.Contains(name) || name == selectedId)
				return;
			Save();
			data = LoadData(name);
			ChangeSelected(name);
		}

		public void DeletePlayer()
		{
			if (string.IsNullOrEmpty(selectedId))
				return;
			ids.Remove(selectedId);
			// Removes the stored profile; the next selection is the first remaining name, or empty
			// with default settings when none remain.
			PlayerPrefs.DeleteKey(KEY_PROFILE + selectedId);
			string next = ids.Count > 0 ? ids[0] : string.Empty;
			data = LoadData(next);
			ChangeSelected(next);
		}

		void ChangeSelected(string name)
		{
			selectedId = name;
			Save();
			Screen.fullScreen = data.fullscreen;
			if (event_selectedIdChanged != null)
				event_selectedIdChanged(selectedId);
			// Volume events fire so audio listeners pick up the new profile's levels; mode and
			// tutorial events are not raised.
			if (event_sound_volume_changed != null)
				event_sound_volume_changed();
			if (event_music_volume_changed != null)
				event_music_volume_changed();
		}
	}
}
