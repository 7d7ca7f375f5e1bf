/*
 * Map point for one level. Its look is refreshed on start, on press and release, and whenever
 * MetaMapManager raises OnMapButtonUpdate. A locked level shows a lock. An unlocked level that is
 * not current shows a medal by its stars. The current level gets a blue point, the flag, its stars
 * and the shared select effect. Clicking an unlocked level makes it current, then UpdateButtons
 * redraws every button.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class MapLevelButton : MonoBehaviour
	{
		/// <summary>
		/// Level numbers start at 1; levelStars is read at levelNum - 1.
		/// </summary>
		public int levelNum;
		public Collider btnCollider;
		public Renderer btnRenderer;
		public tk2dSpriteCollectionData mapButtonAtlas;
		public tk2dBaseSprite buttonSprite;
		public GameObject flag;
		public GameObject starsGroup;
		public GameObject road;
		public GameObject[] stars;

		private tk2dUIItem uiItem;
		private int i;
		
		void Start()
		{
			uiItem = gameObject.GetComponent<tk2dUIItem>();
			uiItem.OnClick += HandleOnClick;
			uiItem.OnDown += HandleOnDown;
			uiItem.OnUp += HandleOnRelease;

			MetaMapManager.Instance.OnMapButtonUpdate += HandleOnMapButtonUpdate;
			HandleOnMapButtonUpdate();
		}

		void HandleOnRelease()
		{
			HandleOnMapButtonUpdate();
		}

		void HandleOnDown()
		{
			HandleOnMapButtonUpdate();
		}

		void HandleOnClick()
		{
			if (Player.Instance.MaxAvailableLevel >= levelNum)
			{
				// Clicking a locked level leaves CurrentLevel unchanged but still refreshes the
				// map.
				Player.Instance.CurrentLevel = levelNum;
			}

			wqLocalSingletonBehaviour<MetaMapManager>.Instance.UpdateButtons();
		}

		public void HandleOnMapButtonUpdate()
		{
			Player player = Player.Instance;

			if (player.MaxAvailableLevel < levelNum)
			{
				buttonSprite.SetSprite(mapButtonAtlas, "point_lock");
				flag.SetActive(false);
				starsGroup.SetActive(false);
			}
			else
			{
				if (player.CurrentLevel != levelNum)
				{
					// Three or more stars shows gold, 2 silver, 1 copper, and 0 or a negative
					// count blue.
					if (player.levelStars[levelNum-1] >= 3)
					{
						buttonSprite.SetSprite(mapButtonAtlas, "point_gold");
					}
					else if (player.levelStars[levelNum-1] == 2)
					{
						buttonSprite.SetSprite(mapButtonAtlas, "point_silver");
					}
					else if (player.levelStars[levelNum-1] == 1)
					{
						buttonSprite.SetSprite(mapButtonAtlas, "point_copper");
					}
					else
					{
						buttonSprite.SetSprite(mapButtonAtlas, "point_blue");
					}
					
					flag.SetActive(false);
					starsGroup.SetActive(false);
				}
				else
				{					
					// Only the current level's button moves the shared selectEffect onto itself.
					wqLocalSingletonBehaviour<MetaMapManager>.Instance.selectEffect.transform.position = transform.position;
					buttonSprite.SetSprite(mapButtonAtlas, "point_blue");

					for (i = 0; i < stars.Length; ++i)
					{
						// For example, 2 stars with three star objects turns on the first two and
						// turns off the third.
						if (i < player.levelStars[levelNum-1])
						{
							stars[i].SetActive(true);
						}
						else
						{
							stars[i].SetActive(false);
						}
					}
					
					flag.SetActive(true);

					// A negative count hides the group; 0 shows the group with every star off.
					if (player.levelStars[levelNum-1] < 0)
					{
						starsGroup.SetActive(false);
					}
					else
					{
						starsGroup.SetActive(true);
					}
				}
			}
		}
	}
}
