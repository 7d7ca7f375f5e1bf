/*
 * Displays one achievement trophy sprite, using a greyed variant when the player has not earned
 * it, and forwards button press and release to the shared AchievementDescription popup. The sprite
 * is refreshed whenever the object is enabled and whenever Init assigns a new type. Both paths
 * read Player.Instance.achievements, so the player must exist before either runs.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class AchievementElement : MonoBehaviour
	{
		public AchievementType type;
		public tk2dSpriteCollectionData trophieAtlas;
		public tk2dBaseSprite trophieSprite;
		/// <summary>
		/// Passed straight to AchievementDescription.Show as the vertical multiplier; a positive
		/// value places the popup above the trophy and a negative one below.
		/// </summary>
		public float offsetDirection = 1.0f;

		/// <summary>
		/// Either empty or "_dis", appended to every sprite name in UpdateGraphics to select the
		/// disabled artwork.
		/// </summary>
		string suffix = string.Empty;

		void OnEnable()
		{
			UpdateGraphics();
		}

		/// <summary>
		/// OnEnable may already have drawn the sprite for the previous type, so the graphics are
		/// rebuilt after the type changes.
		/// </summary>
		public void Init(AchievementType val)
		{
			type = val;
			UpdateGraphics();
		}

		/// <summary>
		/// Press and release handlers: the description stays visible only while the trophy button
		/// is held.
		/// </summary>
		public void OnButtonAchievement_Down()
		{
			AchievementDescription.Instance.Show(this, offsetDirection);
		}

		public void OnButtonAchievement_Up()
		{
			AchievementDescription.Instance.Hide();
		}

		void UpdateGraphics()
		{
			// An entry below 1 counts as unearned, so 0 gives "sinker_dis" and 1 or more gives
			// "sinker". If the array is shorter than the enum index, no suffix is added and the
			// trophy looks earned.
			suffix = string.Empty;
			if (Player.Instance.achievements.Length > (int)type && Player.Instance.achievements [(int)type] < 1) 
				suffix = "_dis";

			// Most sprite names mirror the enum name in snake case, but several do not: Lifeguard
			// uses "hidden_object", MovableObst "brave_fireman", Fern "hero" and GardensofBabylon
			// "semiramis". A type with no case keeps whatever sprite was shown before.
			switch (type)
			{
				case AchievementType.Sinker:
					trophieSprite.SetSprite(trophieAtlas, "sinker" + suffix);
					break;

				case AchievementType.Gardener:
					trophieSprite.SetSprite(trophieAtlas, "gardener" + suffix);
					break;

				case AchievementType.Builder:
					trophieSprite.SetSprite(trophieAtlas, "builder" + suffix);
					break;

				case AchievementType.NatureUnity:
					trophieSprite.SetSprite(trophieAtlas, "nature_unity" + suffix);
					break;

				case AchievementType.FirstSeed:
					trophieSprite.SetSprite(trophieAtlas, "first_seed" + suffix);
					break;

				case AchievementType.SecondSeed:
					trophieSprite.SetSprite(trophieAtlas, "second_seed" + suffix);
					break;

				case AchievementType.ThirdSeed:
					trophieSprite.SetSprite(trophieAtlas, "third_seed" + suffix);
					break;

				case AchievementType.FourthSeed:
					trophieSprite.SetSprite(trophieAtlas, "fourth_seed" + suffix);
					break;

				case AchievementType.FifthSeed:
					trophieSprite.SetSprite(trophieAtlas, "fifth_seed" + suffix);
					break;

				case AchievementType.SixthSeed:
					trophieSprite.SetSprite(trophieAtlas, "sixth_seed" + suffix);
					break;

				case AchievementType.SeventhSeed:
					trophieSprite.SetSprite(trophieAtlas, "seventh_seed" + suffix);
					break;

				case AchievementType.MusicLover:
					trophieSprite.SetSprite(trophieAtlas, "music_lover" + suffix);
					break;

				case AchievementType.Pupil:
					trophieSprite.SetSprite(trophieAtlas, "pupil" + suffix);
					break;

				case AchievementType.TimeMasters:
					trophieSprite.SetSprite(trophieAtlas, "time_masters" + suffix);
					break;

				case AchievementType.Architect:
					trophieSprite.SetSprite(trophieAtlas, "architect" + suffix);
					break;

				case AchievementType.Lifeguard:
					trophieSprite.SetSprite(trophieAtlas, "hidden_object" + suffix);
					break;

				case AchievementType.Wizard:
					trophieSprite.SetSprite(trophieAtlas, "wizard" + suffix);
					break;

				case AchievementType.Sheep:
					trophieSprite.SetSprite(trophieAtlas, "sheep" + suffix);
					break;

				case AchievementType.Boatman:
					trophieSprite.SetSprite(trophieAtlas, "boatman" + suffix);
					break;

				case AchievementType.FathersDaughter:
					trophieSprite.SetSprite(trophieAtlas, "fathers_daughter" + suffix);
					break;

				case AchievementType.Expert01:
					trophieSprite.SetSprite(trophieAtlas, "expert01" + suffix);
					break;

				case AchievementType.Expert02:
					trophieSprite.SetSprite(trophieAtlas, "expert02" + suffix);
					break;

				case AchievementType.Expert03:
					trophieSprite.SetSprite(trophieAtlas, "expert03" + suffix);
					break;

				case AchievementType.AllTrophies:
					trophieSprite.SetSprite(trophieAtlas, "all_trophies" + suffix);
					break;

				case AchievementType.BigPortal:
					trophieSprite.SetSprite(trophieAtlas, "big_portal" + suffix);
					break;

				case AchievementType.MovableObst:
					trophieSprite.SetSprite(trophieAtlas, "brave_fireman" + suffix);
					break;

				case AchievementType.Fern:
					trophieSprite.SetSprite(trophieAtlas, "hero" + suffix);
					break;

				case AchievementType.Mushroom:
					trophieSprite.SetSprite(trophieAtlas, "mushroom_house" + suffix);
					break;

				case AchievementType.GardensofBabylon:
					trophieSprite.SetSprite(trophieAtlas, "semiramis" + suffix);
					break;

				case AchievementType.FlowerAltar:
					trophieSprite.SetSprite(trophieAtlas, "flower_altar" + suffix);
					break;

				case AchievementType.Lighthouse:
					trophieSprite.SetSprite(trophieAtlas, "lighthouse" + suffix);
					break;
			} 
		}
	}
}
