/*
 * Follows the way from the main menu to a level: the Loader scene, the comics, the main map and
 * the extra map, with their panels, the rate prompt and a level-unlock key. Scene changes pass
 * through Loader over several seconds, so tests call Go to run frames until the expected scene is
 * loaded. OnMap gives a profile that skips the first comic and stands on the main map. Comic flags
 * and level limits are set on Player before the scenes that read them are loaded.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// From the main menu to a level: Loader, comics and the level maps.
    public class MapTests : HostTest
    {
        /// Runs frames until the named scene is the loaded one (a scene change takes a few seconds through Loader).
        static void Go(string scene)
        {
            // Runs at most 100 steps of 0.1 seconds, 10 seconds of simulated time. The assert then
            // names the scene reached if it is not the expected one.
            for (int i = 0; i < 100 && Application.loadedLevelName != scene; i++) Runtime.Run(0.1f);
            Assert.Equal(scene, Application.loadedLevelName);
        }

        /// Bob, past the first comic, with levels up to `max` open, on the map.
        void OnMap(int max)
        {
            // Marking the first comic as shown lets Play go straight to the map.
            StartWith("Bob");
            Player.I.MaxAvailableLevel = max;
            Player.I.comicsShowed[0] = 1;
            Run("click Play");
            Go("MetaMap");
            Run("wait 1");
        }

        /// <summary>
        /// The sprite name shows a level point's state, such as locked or how many stars it earned.
        /// </summary>
        static string SpriteOf(string name) { return Find<tk2dSprite>(name).SpriteName; }

        [Fact]
        public void Play_FirstTimeGoesThroughComics01AndSavesTheFlag_ThenToTheMap()
        {
            StartWith("Bob");
            // Play is clicked while Settings is open. After 0.3 seconds Settings is closed and the
            // menu shadow is part-way through its fade-out.
            Run("click Settings");
            Find<tk2dUIItem>("Play").SimulateClick();
            Runtime.Run(0.3f);
            Assert.Null(GameHost.FindActive("SettingsPanel"));
            Assert.InRange(Find<tk2dSprite>("MainMenu/Shadow").alpha, 0.3f, 0.9f);
            Go("Loader");
            Go("Comics01");
            // The comic's flag is saved in the profile as soon as Comics01 is reached, before the
            // comic is read.
            Assert.Contains("\"comicsShowed\":[1,", PlayerPrefs.GetString("Player.Profile.Bob"));

            // A second launch on the same prefs reads the flag back, so Play goes straight to the
            // map.
            Start();
            Run("wait 1", "click Play");
            Go("MetaMap");
        }

        [Fact]
        public void Loader_FillsItsBarThenActivatesTheNextScene()
        {
            StartWith("Bob");
            // NextScene is set before Loader is loaded directly, because Loader reads it to know
            // where to go.
            Player.I.NextScene = "MetaMap";
            Runtime.LoadSceneNow("Loader");
            Run("wait 1");
            Assert.Equal("Loader", Application.loadedLevelName);
            // After one second the progress bar stands between 0.3 and 0.6, is drawn, and is
            // logged on the screen dump. Another 1.5 seconds bring up MetaMap.
            Assert.InRange(Find<tk2dUIProgressBar>("ProgressBar").Value, 0.3f, 0.6f);
            Assert.True(Find<MeshRenderer>("ProgressBar").enabled);
            Assert.Contains("ProgressBar: progress ", Screen());
            Run("wait 1.5");
            Assert.Equal("MetaMap", Application.loadedLevelName);
        }

        [Fact]
        public void Comics_NextScrollsThePanelsThenGoesToTheMapOrTheNextLevel()
        {
            StartWith("Bob");
            Runtime.LoadSceneNow("Comics01");
            // Each Next slides the panels one screen width left, so the first puts them at -1366.
            Run("wait 1", "click Next", "wait 1");
            Assert.Equal(-1366f, GameHost.FindActive("Panels").transform.localPosition.x);
            Run("click Next", "wait 1");
            Assert.Equal("To be continued...", TextOf("Panel3/LastText"));
            // Next on the third and last panel leaves the comic for the map.
            Run("click Next");
            Go("MetaMap");

            Player.I.MaxAvailableLevel = 5;
            Player.I.CurrentLevel = 5;
            // Comics02, entered with level 5 current, ends in Game_temp and keeps level 5.
            Runtime.LoadSceneNow("Comics02");
            Run("wait 1", "click Next", "wait 1", "click Next", "wait 1", "click Next");
            Go("Game_temp");
            Assert.Equal(5, Player.I.CurrentLevel);
        }

        [Fact]
        public void Comics_WithoutAProfileOpensNewPlayerPanelWhoseButtonsWork()
        {
            // The host starts straight on Comics01 with no profile, so the comic opens the naming
            // panel itself.
            host.Start(prefs, "Comics01");
            Run("wait 1");
            Assert.NotNull(GameHost.FindActive("NewPlayerPanel"));
            Run("click NewPlayerPanel/Ok");
            Assert.Equal("Please enter a name.", TextOf("MessagePanel/Body"));
            Run("click MessagePanel/Ok", "type NameInput Ann", "click NewPlayerPanel/Ok");
            Assert.Equal("Ann", Player.I.SelectedId);
            Assert.Null(GameHost.FindActive("NewPlayerPanel"));
        }

        [Fact]
        public void Map_ShowsLocksMedalsAndTheCurrentLevelWithFlagStarsAndSelection()
        {
            StartWith("Bob");
            // Stars of 3, 2 and 1 for levels 1 to 3, none for level 4, and 2 for level 5, with
            // level 5 the highest open one.
            Player.I.levelStars[0] = 3;
            Player.I.levelStars[1] = 2;
            Player.I.levelStars[2] = 1;
            Player.I.levelStars[4] = 2;
            Player.I.MaxAvailableLevel = 5;
            Player.I.comicsShowed[0] = 1;
            Run("click Play");
            Go("MetaMap");
            // 2.5 seconds let the map finish placing its marks and effects.
            Run("wait 2.5");
            Assert.Equal(new[] { "point_gold", "point_silver", "point_copper", "point_blue", "point_blue", "point_lock" },
                new[] { "Level01", "Level02", "Level03", "Level04", "Level05", "Level06" }.Select(SpriteOf));
            // Only Level05 carries the flag, and it shows its two stars. Locked Level06 has no
            // stars at all.
            Assert.NotNull(GameHost.FindActive("Level05/Flag"));
            Assert.NotNull(GameHost.FindActive("Level05/Stars/Star2"));
            Assert.Null(GameHost.FindActive("Level05/Stars/Star3"));
            Assert.Null(GameHost.FindActive("Level04/Flag"));
            Assert.Null(GameHost.FindActive("Level06/Stars"));
            Assert.Equal(GameHost.FindActive("Level05").transform.position, GameHost.FindActive("SelectEffect").transform.position);
            // The mill's idle animation plays while the fountain does not, and no Buy button is
            // shown.
            Assert.Contains("Mill: animates mill_idle", Screen());
            Assert.False(Find<Animation>("Fountain").isPlaying);
            Assert.Null(GameHost.FindActive("Buy"));
        }

        [Fact]
        public void SelectLevel_UnlockedBecomesCurrentLockedDoesNothing()
        {
            OnMap(4);
            // Selecting an open level makes it current and moves the flag and the selection effect
            // there.
            Run("click Level02");
            Assert.Equal(2, Player.I.CurrentLevel);
            Assert.NotNull(GameHost.FindActive("Level02/Flag"));
            Assert.Null(GameHost.FindActive("Level04/Flag"));
            Assert.Equal(GameHost.FindActive("Level02").transform.position, GameHost.FindActive("SelectEffect").transform.position);
            // Level07 lies past the open four, so clicking it changes neither the current level
            // nor the flag.
            Run("click Level07");
            Assert.Equal(2, Player.I.CurrentLevel);
            Assert.Equal("point_lock", SpriteOf("Level07"));
            Assert.NotNull(GameHost.FindActive("Level02/Flag"));
        }

        [Fact]
        public void StartLevel_PlayGoesThroughLoaderToGameTempWithTheSelectedLevel()
        {
            OnMap(4);
            // Play on the selected level goes through Loader, which carries a BackTextureManager,
            // to Game_temp with level 3.
            Run("click Level03", "click Play");
            Go("Loader");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<BackTextureManager>());
            Go("Game_temp");
            Assert.Equal(3, Player.I.CurrentLevel);
        }

        [Fact]
        public void SwitchMaps_ExtraLevelsThroughComics10OnceAndBackToMapAndMenu()
        {
            OnMap(50);
            // On the map, the Trophies and Settings panels close with Ok, and Settings also closes
            // with Decline.
            Run("click Trophies");
            Assert.NotNull(GameHost.FindActive("AchievementsPanel"));
            Run("click AchievementsPanel/Ok", "click Settings");
            Assert.NotNull(GameHost.FindActive("SettingsPanel"));
            Run("click SettingsPanel/Ok");
            Assert.Null(GameHost.FindActive("SettingsPanel"));
            Run("click Settings", "click Decline");
            Assert.Null(GameHost.FindActive("SettingsPanel"));

            // The first trip to the extra levels goes through Comics10 and sets its flag, slot 9.
            Run("click ExtraLevels");
            Go("Comics10");
            Assert.Equal(1, Player.I.comicsShowed[9]);
            Run("wait 1", "click Next", "wait 1", "click Next", "wait 1", "click Next");
            Go("MetaMapExtra");
            // With 50 levels open, level 50 is open on the extra map and 51 is locked.
            Assert.Equal("point_blue", SpriteOf("Level50"));
            Assert.Equal("point_lock", SpriteOf("Level51"));
            Run("click MainMap");
            Go("MetaMap");
            // With the comic already seen, the second trip goes through Loader instead. Menu then
            // returns to MainMenu.
            Run("wait 1", "click ExtraLevels");
            Go("Loader");
            Go("MetaMapExtra");
            Run("wait 1", "click Menu");
            Go("MainMenu");
        }

        [Fact]
        public void ExtraLevels_FirstTripFromAnySelectedLevelEndsOnMetaMapExtraAndSavesComics10()
        {
            OnMap(11);
            // Even from level 10 selected, the first trip still passes Comics10. Its flag is saved
            // in the profile before the comic is read.
            Run("click Level10", "click ExtraLevels");
            Go("Comics10");
            Assert.Contains("\"comicsShowed\":[1,0,0,0,0,0,0,0,0,1,", PlayerPrefs.GetString("Player.Profile.Bob"));
            Run("wait 1", "click Next", "wait 1", "click Next", "wait 1", "click Next");
            Go("MetaMapExtra");
        }

        [Fact]
        public void LastLevel_FinishedGoesThroughComics11ToMetaMapExtra_WhosePlayPlaysLevel59()
        {
            PlayLevel(59);
            // Up to three rounds of clicking the three final buildings and waiting 25 seconds. The
            // loop stops as soon as FinishPanel shows.
            for (int i = 0; i < 3 && GameHost.FindActive("FinishPanel") == null; i++)
                Run("click MushroomHouseCE(Clone)", "click FinalHouseCE(Clone)", "click TowerCE", "wait 25");
            Run("click ButtonsExpert/Continue");
            // Finishing the last level leads through Comics11 to the extra map. The open limit
            // stays at 59.
            Go("Comics11");
            Run("wait 1", "click Next", "wait 1", "click Next", "wait 1", "click Next");
            Go("MetaMapExtra");
            Assert.Equal(59, Player.I.MaxAvailableLevel);
            // Play on the extra map starts level 59 again, as its timer panel's label confirms.
            Run("wait 1", "click Play");
            Go("Game_temp");
            Run("wait 3");
            Assert.Equal("Level 59", TextOf("TimerPanel/Level"));
        }

        [Fact]
        public void RateUs_LaterMovesThePromptFiveLevelsOnRateOpensTheAddressAndStops()
        {
            OnMap(5);
            // The prompt shows on the map at 5 open levels. Later hides it and moves the next
            // prompt to level 10, that is 5 + 5.
            Assert.Equal("Do you like the game? Please rate it!", TextOf("RateUsPanel/Body"));
            Run("click Later");
            Assert.Null(GameHost.FindActive("RateUsPanel"));
            Assert.Equal(10, PlayerProfile.I.data.levelShowRateUs);

            Player.I.MaxAvailableLevel = 10;
            Runtime.LoadSceneNow("MetaMap");
            Run("wait 1");
            // At 10 open levels the prompt returns. Rate prints the store address and turns the
            // prompt off, so the next map load shows none.
            Assert.Contains("OpenURL: https://store.example/apps/details?id=com.sample.game", Printed(() => Run("click Rate")));
            Assert.False(PlayerProfile.I.data.isShowRateUs);
            Runtime.LoadSceneNow("MetaMap");
            Run("wait 1");
            Assert.Null(GameHost.FindActive("RateUsPanel"));
        }

        [Fact]
        public void Cheat_KeyOOpensLevelsUpTo49OnlyWhenEnabled()
        {
            OnMap(1);
            // Without the cheat flag the key is ignored and level 2 stays locked.
            Run("key O");
            Assert.Equal("point_lock", SpriteOf("Level02"));
            ProjectSettings.I.isCheatEnabled = true;
            // With the flag on, the key opens levels up to 49 and sets the marks shown on levels
            // 1, 48 and 49.
            Run("key O");
            Assert.Equal(49, Player.I.MaxAvailableLevel);
            Assert.Equal("point_gold", SpriteOf("Level48"));
            Assert.Equal("point_copper", SpriteOf("Level49"));
            Assert.Equal("point_blue", SpriteOf("Level01"));
        }
    }
}
