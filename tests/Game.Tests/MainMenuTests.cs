/*
 * Exercises the main menu: the logo per UI language, entering the menu, first-launch naming,
 * profiles, data privacy, settings, credits, trophies, extras, links, quitting, restarting with
 * the same saved data, and the window manager's showing, hiding and shadow. Most tests begin with
 * StartWith to get profiles made through the panels. They then drive the menu with click, type and
 * wait commands. Results are read from the Player singleton, from PlayerPrefs backed by the test's
 * temporary file, and from the host's screen dump.
 */
using System;
using System.Globalization;
using System.IO;
using GnomesGarden.GUI;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : HostTest
    {
        [Fact]
        public void Logo_IsReadFromTheLanguageFolder()
        {
            Start();
            // The logo's texture height tells the two logo textures apart: 4 for the default
            // language and 6 for Russian.
            Assert.Equal(4, Find<MeshRenderer>("Logo").material.mainTexture.height);
            CultureInfo saved = CultureInfo.CurrentUICulture;
            // The culture is changed only around reloading the menu and is restored in finally, so
            // later code sees the saved culture even if an assert fails.
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            try
            {
                Runtime.LoadSceneNow("MainMenu");
                // A tenth of a second lets the reloaded menu pick its logo.
                Runtime.Run(0.1f);
                Assert.Equal(6, Find<MeshRenderer>("Logo").material.mainTexture.height);
            }
            finally { CultureInfo.CurrentUICulture = saved; }
        }

        [Fact]
        public void EnterMenu_FadesInPlaysMusicAndGreetsTheSelectedPlayer()
        {
            StartWith("Bob", "Ann");
            // The shadow being gone shows that the fade-in has finished.
            Assert.Null(GameHost.FindActive("MainMenu/Shadow"));
            Assert.Contains("AudioManager: plays music_main_menu", Screen());
            Assert.NotNull(GameHost.FindActive("Trophies"));
            // Ann, the last profile made, is the selected one. Picking Player1 switches the
            // greeting to Bob.
            Assert.Equal("Hello, Ann", TextOf("WelcomeLabel/Label"));
            Run("click Profiles", "click Player1");
            Assert.Equal("Hello, Bob", TextOf("WelcomeLabel/Label"));

            // The trophies flag is read when the menu scene starts, so it takes effect only after
            // the reload.
            ProjectSettings.I.isTrophiesEnabled = false;
            Runtime.LoadSceneNow("MainMenu");
            Runtime.Run(0.1f);
            Assert.Null(GameHost.FindActive("Trophies"));
        }

        [Fact]
        public void FirstLaunch_AsksForAValidNewName()
        {
            // With no names given, no profile is made, so the first-launch panel stays open and
            // its Cancel is disabled.
            StartWith();
            Assert.Equal(tk2dSpriteButton.eButtonState.kDisabled, Find<tk2dSpriteButton>("NewPlayerPanel/Cancel").ButtonState);
            // An empty name brings up a message. Its Ok returns to the still-open naming panel.
            Run("click NewPlayerPanel/Ok");
            Assert.Equal("Please enter a name.", TextOf("MessagePanel/Body"));
            Run("click MessagePanel/Ok");
            Assert.NotNull(GameHost.FindActive("NewPlayerPanel"));
            Assert.Null(GameHost.FindActive("MessagePanel"));

            // Two spaces follow NameInput, so the typed name is " Bob " with a leading and a
            // trailing space. It is stored as "Bob".
            Run("type NameInput  Bob ", "click NewPlayerPanel/Ok", "wait 1");
            Assert.Equal(new[] { "Bob" }, Player.I.Ids);
            Assert.Null(GameHost.FindActive("NewPlayerPanel"));

            // A second profile named Bob is refused with a message, and the list stays at one.
            Run("click Profiles", "click Create", "type NameInput Bob", "click NewPlayerPanel/Ok");
            Assert.Equal("A player with this name already exists.", TextOf("MessagePanel/Body"));
            Assert.Single(Player.I.Ids);
        }

        [Fact]
        public void Profiles_SelectCreateDeleteWithinTheLimits()
        {
            StartWith("A", "B");
            Run("click Profiles");
            // The border marks the selected profile, which is B, the last one made. Clicking
            // Player1 selects A and moves the border.
            Assert.NotNull(GameHost.FindActive("Player2/Border"));
            Assert.Null(GameHost.FindActive("Player1/Border"));
            Run("click Player1");
            Assert.Equal("A", Player.I.SelectedId);
            Assert.NotNull(GameHost.FindActive("Player1/Border"));

            // Delete asks first. No keeps both profiles, and Yes removes A and moves the selection
            // to B.
            Run("click Delete", "click No");
            Assert.Equal(2, Player.I.Ids.Count);
            Run("click Delete");
            Assert.Equal("Delete the player A?", TextOf("ConfirmPanel/Body"));
            Run("click Yes");
            Assert.Equal(new[] { "B" }, Player.I.Ids);
            Assert.Equal("B", Player.I.SelectedId);
            // With a single profile left, Delete is disabled, and the host reports the click
            // instead of acting on it.
            Assert.Equal(tk2dSpriteButton.eButtonState.kDisabled, Find<tk2dSpriteButton>("PlayersPanel/Delete").ButtonState);
            Assert.Equal("PlayersPanel/Delete is disabled", Run("click PlayersPanel/Delete"));

            // Five more names bring the count to six. At six, Create is disabled.
            foreach (string name in new[] { "C", "D", "E", "F", "G" })
                Run("click Create", "type NameInput " + name, "click NewPlayerPanel/Ok");
            Assert.Equal(6, Player.I.Ids.Count);
            Assert.Equal(tk2dSpriteButton.eButtonState.kDisabled, Find<tk2dSpriteButton>("PlayersPanel/Create").ButtonState);
            // Ok writes the profile list to PlayerPrefs as quoted strings.
            Run("click PlayersPanel/Ok");
            Assert.Contains("\"G\"", PlayerPrefs.GetString("Player.Ids"));
        }

        [Fact]
        public void DataPrivacy_AcceptHidesThePanelAndIsStored()
        {
            StartWith("Bob");
            // Accept hides the panel and stores 1 under DataPrivacy.
            Run("click Accept");
            Assert.Null(GameHost.FindActive("DataPrivacy"));
            Assert.Equal(1, PlayerPrefs.GetInt("DataPrivacy"));
        }

        [Fact]
        public void Settings_OkKeepsAndDeclineRestores()
        {
            StartWith("Bob");
            // Each control applies at once, before Ok. Sound goes to 40, the music button mutes
            // music (volume 0 and the source silenced), fullscreen and the system cursor turn on
            // with the custom cursor cleared, and the mode becomes Easy.
            Run("click Settings", "type SoundSlider 40", "click MusicButton", "click Fullscreen", "click SystemCursor", "click Mode", "click Easy");
            Assert.Equal(40, Player.I.SoundVolume);
            Assert.Equal(0, Player.I.MusicVolume);
            Assert.Equal(tk2dSpriteButton.eButtonState.SoundOff, Find<tk2dSpriteButton>("MusicButton").ButtonState);
            Assert.Equal(0f, Find<AudioSource>("AudioManager").volume);
            Assert.True(Player.I.Fullscreen);
            Assert.True(Player.I.SystemCursor);
            Assert.Null(Cursor.Current);
            Assert.Equal(Mode.Easy, Player.I.CurrentMode);
            Run("click SettingsPanel/Ok");
            Assert.Null(GameHost.FindActive("SettingsPanel"));

            // Decline undoes everything changed since Settings opened: sound returns to 40, and
            // the two toggles flip back to on.
            Run("click Settings", "type SoundSlider 70", "click Fullscreen", "click SystemCursor", "click Decline");
            Assert.Equal(40, Player.I.SoundVolume);
            Assert.True(Player.I.Fullscreen);
            Assert.True(Player.I.SystemCursor);
            Assert.Null(Cursor.Current);
            Assert.Null(GameHost.FindActive("SettingsPanel"));
        }

        [Fact]
        public void Credits_OkReturnsToSettings()
        {
            StartWith("Bob");
            // Credits replaces the settings panel, and its Ok brings settings back.
            Run("click Settings", "click Credits");
            Assert.NotNull(GameHost.FindActive("CreditsPanel"));
            Assert.Null(GameHost.FindActive("SettingsPanel"));
            Run("click CreditsPanel/Ok");
            Assert.NotNull(GameHost.FindActive("SettingsPanel"));
            Assert.Null(GameHost.FindActive("CreditsPanel"));
        }

        [Fact]
        public void Trophies_AreDimmedUntilEarnedAndDescribedWhileHeld()
        {
            StartWith("Bob");
            // An achievement slot holding 1 counts as earned, so Builder shows its full sprite
            // while unearned Sinker shows the "_dis" sprite.
            Player.I.achievements[(int)AchievementType.Builder] = 1;
            Run("click Trophies");
            Assert.Equal("builder", Find<tk2dSprite>("AchievementsPanel/Builder").SpriteName);
            Assert.Equal("sinker_dis", Find<tk2dSprite>("AchievementsPanel/Sinker").SpriteName);
            // The description shows only while the trophy is held down and hides on release.
            Find<tk2dUIItem>("AchievementsPanel/Builder").SimulateDown();
            Assert.Equal("Builder", TextOf("AchievementDescription/Panel/Title"));
            Find<tk2dUIItem>("AchievementsPanel/Builder").SimulateUp();
            Assert.Null(GameHost.FindActive("AchievementDescription/Panel"));
        }

        [Fact]
        public void Extras_MusicAndConceptArtWorkWhenCalled()
        {
            StartWith("Bob");
            Assert.Null(GameHost.FindActive("Extras"));
            // No Extras button is active, so the window is reached as a child of MainMenuManager
            // and its handlers are called directly.
            var extra = UnityEngine.Object.FindObjectOfType<MainMenuManager>().transform.Find("ExtraWindow").GetComponent<ExtraWindow>();
            // The music window hides the bottom panel and lists two tracks.
            extra.OnMusicWindowClicked();
            Assert.Null(GameHost.FindActive("BottomPanel"));
            Assert.Equal("track_forest", TextOf("Track2/Name"));
            Assert.Null(GameHost.FindActive("Track3"));
            // Playing a track from the window pauses the menu music.
            Run("click Track1/Play");
            Assert.Equal("track_garden", Find<AudioSource>("MusicWindow").clip.name);
            Assert.True(AudioManager.I.musicPaused);
            Run("wait 125");                                                   // the menu music's clip comes round again: it stays paused
            Assert.DoesNotContain("plays music_main_menu", Screen());
            // Pausing the track stops the window's source and lifts the pause on the menu music.
            Run("click Track1/Pause");
            Assert.False(Find<AudioSource>("MusicWindow").isPlaying);
            Assert.False(AudioManager.I.musicPaused);
            Run("click MusicWindow/Close");
            Assert.NotNull(GameHost.FindActive("BottomPanel"));

            // The concept art opens on the first picture with no Prev button. Two Next clicks
            // reach the third and last picture, which hides Next.
            extra.OnConceptArtWindowClicked();
            Assert.Null(GameHost.FindActive("ConceptArtWindow/Prev"));
            Run("click ConceptArtWindow/Next", "click ConceptArtWindow/Next");
            Assert.Equal("concept_art_03", Find<SpriteRenderer>("ConceptArtWindow/Picture").sprite.name);
            Assert.Null(GameHost.FindActive("ConceptArtWindow/Next"));
            Run("click ConceptArtWindow/Prev");
            Assert.Equal("concept_art_02", Find<SpriteRenderer>("ConceptArtWindow/Picture").sprite.name);
        }

        [Fact]
        public void Links_OpenTheirAddresses()
        {
            StartWith("Bob");
            // The host reports OpenURL on the console, so Printed captures the three addresses.
            string output = Printed(() => Run("click PrivacyPolicy", "click TermsOfService", "click OurGames"));
            Assert.Contains("OpenURL: https://studio.example/pp/", output);
            Assert.Contains("OpenURL: https://studio.example/tos/", output);
            Assert.Contains("OpenURL: https://store.example/apps/developer?id=sample-studio", output);
        }

        [Fact]
        public void Quit_AsksAndSavesOnYes()
        {
            StartWith("Bob");
            // No closes the confirmation without quitting.
            Run("click Exit", "click No");
            Assert.Null(GameHost.FindActive("ConfirmPanel"));
            Assert.False(host.Quit);
            // Yes sets the host's Quit flag and saves the profile, so the changed level shows up
            // in Bob's saved data.
            Player.I.MaxAvailableLevel = 7;
            Run("click Exit", "click Yes");
            Assert.True(host.Quit);
            Assert.Contains("\"maxAvailableLevel\":7", PlayerPrefs.GetString("Player.Profile.Bob"));
        }

        [Fact]
        public void Restart_KeepsProfilesVolumesModeAndTrophies()
        {
            StartWith("Bob", "Ann");
            // Music and mode are changed while Ann, the last one made, is selected, and the trophy
            // is set on her too.
            Run("click Settings", "type MusicSlider 30", "click Mode", "click Easy", "click SettingsPanel/Ok");
            Player.I.achievements[(int)AchievementType.Pupil] = 1;
            Run("click Exit", "click Yes");

            // Start is called again on the same host with the same prefs file, as a second launch.
            Start();
            Run("wait 1");
            Assert.Equal(new[] { "Bob", "Ann" }, Player.I.Ids);
            Assert.Equal("Ann", Player.I.SelectedId);
            // These values belong to the profile: after the restart Ann keeps music 30, Easy and
            // her trophy, while Bob still has 100 and Standart.
            Assert.Equal(30, Player.I.MusicVolume);
            Assert.Equal(Mode.Easy, Player.I.CurrentMode);
            Assert.Equal(1, Player.I.achievements[(int)AchievementType.Pupil]);
            Assert.Null(GameHost.FindActive("NewPlayerPanel"));
            Player.I.SelectPlayer("Bob");
            Assert.Equal(100, Player.I.MusicVolume);
            Assert.Equal(Mode.Standart, Player.I.CurrentMode);
        }

        [Fact]
        public void WindowManager_ChangeHidesTheShownWindowAndHideAllClears()
        {
            StartWith("Bob");
            var manager = MainMenuManager.I.windowManager;
            // Showing the same window twice and then changing to another leaves one shown window.
            // The screen dump lists windows on its second line.
            manager.ShowWnd("SettingsPanel");
            manager.ShowWnd("SettingsPanel");
            Run("wait 1");
            manager.ChangeWndTo("AchievementsPanel");
            Run("wait 1");
            Assert.Equal("windows: AchievementsPanel", Screen().Split('\n')[1].Trim());
            // An unknown window name is asked for and then everything is hidden; the containers
            // end empty.
            manager.ShowWnd("Unknown");
            manager.HideAll();
            Run("wait 1");
            Assert.True(manager.isContainersEmpty());
            Assert.Null(GameHost.FindActive("AchievementsPanel"));
        }

        [Fact]
        public void WindowManager_ShadowFollowsAWindowHiddenOrShownWhileItFades()
        {
            StartWith("Bob");
            var manager = MainMenuManager.I.windowManager;
            // Hiding Settings 0.1 seconds into its fade-in still ends with the shadow off.
            manager.ShowWnd("SettingsPanel");
            Run("wait 0.1");
            manager.HideWnd("SettingsPanel");
            Run("wait 1");
            Assert.False(manager.shadow.activeSelf);
            manager.ShowWnd("SettingsPanel");
            Run("wait 1");
            // A window shown while another is fading out keeps the shadow on, at an alpha of 0.4.
            manager.HideWnd("SettingsPanel");
            Run("wait 0.1");
            manager.ShowWnd("AchievementsPanel");
            Run("wait 1");
            Assert.True(manager.shadow.activeSelf);
            Assert.Equal(0.4f, manager.shadow.GetComponent<tk2dSprite>().color.a, 3);
        }

        [Fact]
        public void WindowManager_GroupAnimationHidesTheShadowAfterHideAll()
        {
            StartWith("Bob");
            // SceneKit.Set turns on the manager's isGroupAnimation field and returns the manager.
            var manager = SceneKit.Set(MainMenuManager.I.windowManager, "isGroupAnimation", true);
            manager.ShowWnd("SettingsPanel");
            manager.ShowWnd("AchievementsPanel");
            Run("wait 1");
            manager.HideAll();
            Run("wait 1");
            Assert.True(manager.isContainersEmpty());
            Assert.False(manager.shadow.activeSelf);
        }
    }
}
