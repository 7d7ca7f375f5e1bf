/*
 * Runs the level map scene. OnEnable hides the buy and restore buttons, makes the highest unlocked
 * level current, and hides the trophy button when trophies are disabled. Start may open the
 * rate-us panel and then fades in. UpdateButtons raises OnMapButtonUpdate so level buttons and
 * decorations redraw. Navigation methods fade to black, and FadeOut maps a mode number to
 * Player.NextScene before loading "Loader". Buy and restore show a loading overlay; the result
 * callbacks unlock levels on success and fade the overlay out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace TimeManagerEngine
{
	public class MetaMapManager : wqLocalSingletonBehaviour<MetaMapManager>
	{
		public delegate void LevelsDataChanged();

		/// <summary>
		/// Raised by UpdateButtons; MapLevelButton and MapEnvironmentObject subscribe in Start.
		/// </summary>
		public event LevelsDataChanged OnMapButtonUpdate;

		public wqWindowManager windowManager;

		[SerializeField] private Animation bottomPanelAnim;

		[SerializeField] private Image shadowScene;

		[SerializeField] private GameObject trophyButton;

		[SerializeField] private GameObject rateUsPanel;
		[SerializeField] private GameObject extraLevelsButton;

		public GameObject selectEffect;

		[Header("Panel Buttons")] public tk2dSpriteButton m_BuyButton;
		public tk2dTextMesh m_BuyButtonLabel;

		public tk2dSpriteButton m_RestoreButton;
		public tk2dTextMesh m_RestoreButtonLabel;

		[Header("Loading Animation")] public tk2dSprite m_ShadowBack;
		public tk2dSprite m_SpriteAnim;

		public bool videoLoaded = false;

		/// <summary>
		/// Label colour for the restore button while it is disabled.
		/// </summary>
		public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

		void OnEnable()
		{
			m_BuyButton.gameObject.SetActive( false );
			m_RestoreButton.gameObject.SetActive( false );
			// Each time the map is enabled, the selection resets to the highest unlocked level.
			Player.I.CurrentLevel = Player.I.MaxAvailableLevel;

			if (!ProjectSettings.I.isTrophiesEnabled)
			{
				trophyButton.SetActive(false);
			}
		}

		void OnDisable()
		{
			
		}
		
		void Start()
		{
			// ShowRateUs also requires levelShowRateUs to equal CurrentLevel.
			if (PlayerProfile.I.data.isShowRateUs)
			{
				ShowRateUs();
			}
			
			StartCoroutine(FadeIn());
		}

		public void GetProductData(bool _connected)
		{
		}

		public void OnGetProductsData(bool _result, HashSet<string> _products)
		{
			if (_result)
			{
				// True enables both buttons. False only greys and disables Restore, leaving Buy as
				// it was.
				ActivateButton(true);
			}
			else
			{
				ActivateButton(false);
			}
		}

		public void ActivateButton(bool _activate)
		{
			if (_activate)
			{
				m_BuyButtonLabel.color = Color.white;
				m_BuyButtonLabel.Commit();

				m_RestoreButtonLabel.color = Color.white;
				m_RestoreButtonLabel.Commit();

				m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
				m_RestoreButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
			}
			else
			{
				if (m_RestoreButtonLabel == null)
					return;

				m_RestoreButtonLabel.color = m_DisabledColor;
				m_RestoreButtonLabel.Commit();

				m_RestoreButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
			}
		}

		public void OnButtonBuy_Clicked()
		{
			StartCoroutine(ShowLoading());
		}

		public void OnGameBought(bool _result)
		{
			if (_result)
			{
				// Sets all 49 unlock flags, indices 0 to 48.
				for (int i = 0; i < 49; ++i)
				{
					Player.I.levelUnlock[i] = 1;
				}

				UpdateButtons();

				Player.I.Save();

				Player.I.isGameBought = true;
				PlayerProfile.I.Save();

				m_BuyButton.gameObject.SetActive(false);
				m_RestoreButton.gameObject.SetActive(false);
			}
			else
			{
				Debug.Log("Game wasn't bought!");
			}
            
			// Stops a ShowLoading still fading in, and any other coroutine on this behaviour such
			// as a running fade, before HideLoading starts from full opacity.
			StopAllCoroutines();
			StartCoroutine(HideLoading());
		}

		public void OnButtonRestore_Clicked()
		{
			StartCoroutine(ShowLoading());
		}

		public void OnRestorePurchases(bool _result, HashSet<string> _products)
		{
			if (_result)
			{
				Debug.Log("Restore products success!");
				foreach (string item in _products)
				{
					// Only the "BuyFullGame" product counts. OnGameBought also restarts
					// HideLoading, and the lines below restart it once more.
					if (item == "BuyFullGame")
					{
						OnGameBought(true);
					}
				}
			}
			else
			{
				Debug.LogError("Restore products failed!");
			}
            
			StopAllCoroutines();
			StartCoroutine( HideLoading() );
		}
		
		public void OpenAchievementsPanel()
		{
			windowManager.ShowWnd("AchievementsPanel");
		}
		
		public void OpenSettingsPanel()
		{
			windowManager.ShowWnd("SettingsPanel");
		}
		
		public void MoveToMainMenu()
		{
			windowManager.HideAll();
			StartCoroutine(FadeOut(0));
		}

		public void MoveToGame()
		{
			windowManager.HideAll();
			StartCoroutine(FadeOut(1));
		}
		
		public void MoveToExtraLevels()
		{
			windowManager.HideAll();
			StartCoroutine(FadeOut(3));
		}
		
		public void MoveToMetaMap()
		{
			windowManager.HideAll();
			StartCoroutine(FadeOut(2));
		}
		
		public void RateUsLater()
		{
			// Postpones the prompt by five levels; for example, 10 becomes 15, so ShowRateUs shows
			// it once CurrentLevel equals 15.
			PlayerProfile.I.data.levelShowRateUs += 5;
			rateUsPanel.gameObject.SetActive(false);
		}
		
		public void OpenURLRateGame()
		{
			// Choosing to rate turns the prompt off for good.
			PlayerProfile.I.data.isShowRateUs = false;
			Application.OpenURL(LinkManager.urlRateGame);
			
			rateUsPanel.gameObject.SetActive(false);
		}
		
		public void UpdateButtons()
		{
			// Activated before the event fires so the current level's button can move it into
			// place.
			if (!selectEffect.gameObject.activeSelf)
				selectEffect.gameObject.SetActive(true);

			// The event is null when nobody has subscribed, so it is checked before calling.
			if (OnMapButtonUpdate != null)
			{
				OnMapButtonUpdate();
			}
		}
		
		void Update()
		{
			// The O key cheat works only when isCheatEnabled is set.
			if (!ProjectSettings.I.isCheatEnabled)
				return;
			
			if (Input.GetKeyDown(KeyCode.O))
			{
				// Unlocks through level 49 and gives indices 0 to 47 three stars and every later
				// index one star.
				Player.Instance.MaxAvailableLevel = 49;
				
				for (int i = 0; i < Player.Instance.levelStars.Length; ++i)
				{
					if (i < 48)
					{
						Player.Instance.levelStars[i] = 3;
					}
					else
					{
						Player.Instance.levelStars[i] = 1;
					}
				}
				UpdateButtons();
			}			
		}

		IEnumerator FadeIn()
		{
			// Without the shadow image the whole fade-in, including the bottom panel animation, is
			// skipped.
			if (shadowScene == null)
			{
				yield break;
			}
			
			Color col = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			shadowScene.color = col;
			shadowScene.gameObject.SetActive(true);

			bottomPanelAnim.Play("bottom_panel_show");
			
			// Holds full black for 0.1 s before fading.
			yield return new WaitForSeconds( 0.1f );
			
			while (col.a > 0.0f)
			{
				shadowScene.color = col;
				col.a = Mathf.Max(0.0f, col.a - 1.5f*Time.deltaTime);
				yield return null;
			}
			
			shadowScene.gameObject.SetActive(false);
		}

		IEnumerator FadeOut(int mode)
		{
			Color col = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			shadowScene.gameObject.SetActive(true);

			bottomPanelAnim.Play("bottom_panel_hide");
			
			while (col.a < 1.0f)
			{
				shadowScene.color = col;
				col.a = Mathf.Min(1.0f, col.a + 2.0f*Time.deltaTime);
				yield return null;
			}

			// Modes: 0 is the main menu, 1 the game scene, 2 this map, and 3 the extra levels.
			switch (mode)
			{
				case 0:
				{
					Player.I.NextScene = "MainMenu";
				}
				break;
				
				case 1:
				{
					Player.I.NextScene = "Game_temp";
				}
				break;
				
				case 2:
				{
					Player.I.NextScene = "MetaMap";
				}
				break;
				
				case 3:
				{
					// The first visit to extra levels plays Comics10, sets CurrentLevel to
					// EXTRA_LEVEL_INDEX, and saves comic flag 9. Later visits go straight to
					// MetaMapExtra.
					if (Player.I.comicsShowed[9] == 0)
					{
						Player.I.NextScene = "Comics10";
						Player.I.CurrentLevel = GameLogicManager.EXTRA_LEVEL_INDEX;
						Player.I.comicsShowed[9] = 1;
						Player.I.Save();
					}
					else
					{
						Player.I.NextScene = "MetaMapExtra";
					}
				}
				break;
			}
			
			Application.LoadLevel("Loader");
		}

		IEnumerator ShowLoading()
		{
			float col = 0f;

			m_ShadowBack.gameObject.SetActive(true);
			m_SpriteAnim.gameObject.SetActive(true);
			
			while (col < 1.0f)
			{
				// The backdrop peaks at half the spinner's alpha; for example, col 0.5 gives 0.25
				// and 0.5. It reaches full in 0.5 s at 2 per second.
				m_ShadowBack.alpha = col/2f;
				m_SpriteAnim.alpha = col;
				col = Mathf.Min(1.0f, col + 2.0f*Time.deltaTime);
				yield return null;
			}
		}
		
		IEnumerator HideLoading()
		{
			float col = 1f;

			while (col > 0.0f)
			{
				m_ShadowBack.alpha = col/2f;
				m_SpriteAnim.alpha = col;
				// At 1.5 per second, hiding takes about 0.67 s before both objects are
				// deactivated.
				col = Mathf.Max(0.0f, col - 1.5f*Time.deltaTime);
				yield return null;
			}
			
			m_ShadowBack.gameObject.SetActive(false);
			m_SpriteAnim.gameObject.SetActive(false);
		}
		
		void ShowRateUs()
		{
			// Exact equality, so the panel appears only when the current level is exactly the
			// scheduled one.
			if (PlayerProfile.I.data.levelShowRateUs == Player.I.CurrentLevel)
			{
				rateUsPanel.gameObject.SetActive(true);
			}
		}
	}
}
