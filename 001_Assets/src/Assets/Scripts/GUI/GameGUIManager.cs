/*
 * Drives the in-level interface. At start it fades the scene in and opens the start panel. When
 * tasks complete, it saves progress, waits for effects and a finish firework, and opens the finish
 * panel. When the level is left, it hides windows, plays the hide animations and fades to black,
 * then loads the loader scene with the next scene stored on the player. Opening the pause or
 * finish panel sets the game time scale to zero. It also keeps a tutorial toggle button in step
 * with the player's tutorial setting and asks for confirmation before changing it.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine {
    public class GameGUIManager : wqLocalSingletonBehaviour<GameGUIManager> {

    public wqWindowManager windowManager;
    [SerializeField] Animation bottomPanelAnim;
    [SerializeField] Animation resourcesPanelAnim;
    [SerializeField] Animation timerPanelAnim;
    [SerializeField] tk2dSprite shadowScene;

    [SerializeField] GameObject uiBlocker;
    [SerializeField] GameObject changeTutorialEnabledButton;
    [SerializeField] tk2dTextMesh changeTutorialEnabledLabel;

    [SerializeField] MobileGUIManager mobileGuiManager;



    // Use this for initialization
    void Start() {
        // FinishLevel removes itself from this event, so the finish sequence runs once for this
        // subscription.
        TaskManager.Instance.event_tasksCompleted += FinishLevel;
        StartCoroutine(IE_FadeIn());

        mobileGuiManager.Init();
    }

    private void OnEnable() {
       

        Player.I.event_tutorial_enabled_changed += UpdateChangeTutorialButton;

        // Refreshes the button again 0.2 seconds later on the main thread, besides refreshing it
        // whenever the player's tutorial event is raised.
        UniRx.Scheduler.Schedule(UniRx.Scheduler.MainThread, UniRx.Scheduler.MainThread.Now.AddSeconds(0.2f), UpdateChangeTutorialButton);


    }

    private void OnDisable() {
        Player.I.event_tutorial_enabled_changed -= UpdateChangeTutorialButton;
    }

    private void UpdateChangeTutorialButton() {
        changeTutorialEnabledLabel.text = Player.I.TutorialEnabled ? LocalizationManager.GetLocalizedString("game_btn_disable_tutorial") : LocalizationManager.GetLocalizedString("game_btn_enable_tutorial");
        // The button is only shown for levels the tutorial manager has an implementation for.
        changeTutorialEnabledButton.SetActive(TutorialsManager.I.HasImplementationForLevel(Player.I.CurrentLevel));
    }

    public void OpenPausePanel()
    {
        windowManager.ShowWnd("PausePanel");
        AppTimer.Instance.gameTimeScale = 0.0f;
    }

    public void OpenFinishPanel()
    {
        windowManager.ShowWnd("FinishPanel");
        AppTimer.Instance.gameTimeScale = 0.0f;
    }

    /// <summary>
    /// With isRestart true the current scene reloads after the fade; with false the player goes on
    /// to a comic or map scene instead.
    /// </summary>
    public void MoveToGame(bool isRestart = true)
    {
        windowManager.HideAll(true);
        StartCoroutine(IE_FadeOut(0, isRestart));
    }

    public void MoveToMetaMap()
    {
        windowManager.HideAll(true);
        StartCoroutine(IE_FadeOut(1));
    }

    public void MoveToMetaMapExtra() {
        windowManager.HideAll(true);
        StartCoroutine(IE_FadeOut(1));
    }

    public void MoveToMainMenu()
    {
        windowManager.HideAll(true);
        StartCoroutine(IE_FadeOut(2));
    }

    public void ShowGamePanel()
    {
        StartCoroutine(IE_ShowingGamePanels());
    }

    public void FinishLevel() {
        TaskManager.Instance.event_tasksCompleted -= FinishLevel;
        // Levels are counted from 1 here, so level 3 writes slot 2. The stored value is the best
        // star count so far, so a replay with fewer stars leaves it unchanged.
        Player.Instance.levelStars[Player.Instance.CurrentLevel - 1] = Mathf.Max(Player.Instance.levelStars[Player.Instance.CurrentLevel - 1], Player.Instance.currStarsAmount);
        // Unlocks the following level and saves before the finish effects start.
        Player.Instance.MaxAvailableLevel = Player.Instance.CurrentLevel + 1;
        Player.Instance.Save();
        AudioManager.I.PlaySound(AudioClipId.sound_mission_completed, 3f);
        // Blocks input for the rest of the finish sequence; the finish panel then opens over it.
        UIBlockerSetActive(true);
        changeTutorialEnabledButton.SetActive(false);

        StartCoroutine(IE_FinishLevel());
    }

    IEnumerator IE_ShowingGamePanels()
    {
        bottomPanelAnim.Play("bottom_panel_show");

        if (!Player.I.isGameBought)
        {
            resourcesPanelAnim.Play("resource_panel_show_banner");
        }
        else {
            resourcesPanelAnim.Play("resource_panel_show");
        }
        timerPanelAnim.Play("timer_panel_show");

        // Input stays blocked for the 0.9 seconds the show animations play, and the start message
        // opens after that.
        UIBlockerSetActive(true);
        yield return new WaitForSeconds(0.9f);
        GameGUIManager.I.windowManager.ShowWnd("StartMessage", true, false, false);

        UIBlockerSetActive(false);
    }

    public void UIBlockerSetActive(bool val) {
        uiBlocker.gameObject.SetActive(val);
    }

    IEnumerator IE_FinishLevel()
    {
        // Polls every 0.1 seconds until the effect manager allows the finish, then waits for the
        // finish effect to stop before opening the finish panel.
        while (!EffectManager.I.CanFinishLevel())
        {
            yield return new WaitForSeconds(0.1f);
        }

        EffectBase eff = EffectManager.I.CreateEffect(EffectType.kEffect_LevelFinish, true);
        AudioManager.I.PlaySound(AudioClipId.sound_firework, 1f);
        while (eff.IsPlaying)
        {
            yield return 0;
        }
        OpenFinishPanel();
    }

    IEnumerator IE_FadeIn()
    {
        Color col = new Color(0, 0, 0, 1);
        shadowScene.color = col;
        shadowScene.gameObject.SetActive(true);

        while (col.a > 0)
        {
            shadowScene.color = col;
            // Alpha drops by 1.5 per second of Time.deltaTime, so the black cover fades out in
            // about two thirds of a second.
            col.a = Mathf.Max(0, col.a - 1.5f * Time.deltaTime);
            yield return 0;
        }
        shadowScene.gameObject.SetActive(false);

        windowManager.ShowWnd("StartPanel");
    }

    /// <summary>
    /// mode 0 returns to the game, 1 goes to the meta map, and any other value goes to the main
    /// menu. Every path except a restart ends by loading the Loader scene with Player.NextScene
    /// set.
    /// </summary>
    IEnumerator IE_FadeOut(int mode, bool isRestart = true)
    {
        // Read before the first yield, so it holds the level as it was when the fade started,
        // before the caller's later statements in the same frame run.
        int currLevel = Player.I.CurrentLevel;

        Color col = new Color(0, 0, 0, 0);
        shadowScene.gameObject.SetActive(true);

        bottomPanelAnim.Play("bottom_panel_hide");
        if (!Player.I.isGameBought)
        {
            resourcesPanelAnim.Play("resource_panel_hide_banner");
        }
        else {
            resourcesPanelAnim.Play("resource_panel_hide");
        }
        timerPanelAnim.Play("timer_panel_hide");

        while (col.a < 1)
        {
            shadowScene.color = col;
            // Alpha rises by 2 per second, so the fade to black takes about half a second.
            col.a = Mathf.Min(1, col.a + 2 * Time.deltaTime);
            yield return 0;
        }

        if (mode == 0)
        {
            if (isRestart) {
                // A restart reloads the current scene directly and does not go through the loader.
                Application.LoadLevel(Application.loadedLevel);
                yield break;
            }
            else
            {
                // Each comic plays once after its level is finished and is then flagged in
                // comicsShowed. For example, finishing level 13 with flag 2 unset sends the player
                // to Comics03 and sets that flag. Only the first matching branch applies.
                if (!isRestart && Player.I.comicsShowed[1] == 0 && currLevel == 4)
                {
                    Player.I.NextScene = "Comics02";
                    Player.I.comicsShowed[1] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[2] == 0 && currLevel == 13)
                {
                    Player.I.NextScene = "Comics03";
                    Player.I.comicsShowed[2] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[3] == 0 && currLevel == 24)
                {
                    Player.I.NextScene = "Comics04";
                    Player.I.comicsShowed[3] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[4] == 0 && currLevel == 30)
                {
                    Player.I.NextScene = "Comics05";
                    Player.I.comicsShowed[4] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[5] == 0 && currLevel == 36)
                {
                    Player.I.NextScene = "Comics06";
                    Player.I.comicsShowed[5] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[6] == 0 && currLevel == 37)
                {
                    Player.I.NextScene = "Comics07";
                    Player.I.comicsShowed[6] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[7] == 0 && currLevel == 48)
                {
                    Player.I.NextScene = "Comics08";
                    Player.I.comicsShowed[7] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[8] == 0 && currLevel == 49)
                {
                    Player.I.NextScene = "Comics09";
                    Player.I.comicsShowed[8] = 1;
                }
                else if (!isRestart && Player.I.comicsShowed[10] == 0 && currLevel == 59)
                {
                    Player.I.NextScene = "Comics11";
                    Player.I.comicsShowed[10] = 1;
                }
                else if (!isRestart && currLevel > 49)
                {
                    if (!isRestart && Player.I.comicsShowed[9] == 0)
                    {
                        Player.I.NextScene = "Comics10";
                        Player.I.comicsShowed[9] = 1;
                    }
                    else
                    {
                        Player.I.NextScene = "MetaMapExtra";
                    }
                }
                else
                {
                    Player.I.NextScene = "MetaMap";
                }
                // Saves so that the comic flags set above persist.
                Player.I.Save();
            }
        }
        else if (mode == 1)
        {
            // Unlike mode 0, this reads the current level at the end of the fade and compares it
            // with the extra-level index.
            if (Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX)
            {
                if (Player.I.comicsShowed[9] == 0)
                {
                    Player.I.NextScene = "Comics10";
                    Player.I.comicsShowed[9] = 1;
                }
                else
                {
                    Player.I.NextScene = "MetaMapExtra";
                }
            }
            else
            {
                Player.I.NextScene = "MetaMap";
            }
        }
        else {
            Player.I.NextScene = "MainMenu";
        }

        Application.LoadLevel("Loader");
    }

    void OnChangeTutorialEnabledButton_clicked() {
            // The confirm callbacks and texts are stored on GUIPanelsParams before the confirm
            // panel is opened. Yes flips the tutorial setting and closes the panel; No only closes
            // it.
            GUIPanelsParams.OnConfirmYes = () => {
                Player.I.TutorialEnabled = !Player.I.TutorialEnabled;
                GameGUIManager.I.windowManager.HideWnd("ConfirmPanel");
            };

            GUIPanelsParams.OnConfirmNo = () => {
                GameGUIManager.I.windowManager.HideWnd("ConfirmPanel");
            };

            if (Player.I.TutorialEnabled) {
                GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("tutorial_txt_disable_tutorial");
                GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("tutorial_dlg_disable_tutorial");
            } else {
                GUIPanelsParams.confirmTitle = LocalizationManager.GetLocalizedString("tutorial_txt_enable_tutorial");
                GUIPanelsParams.confirmBody = LocalizationManager.GetLocalizedString("tutorial_dlg_enable_tutorial");
            TimerPanel.I.PauseTimer = false;
            }
            
            GameGUIManager.I.windowManager.ChangeWndTo("ConfirmPanel");

        }
    }
}
