/*
 * Checks the level scene's feedback systems through the same host runner: boosts and their
 * cooldowns, trophies with their toast, finish panel and saved prefs, hint panels and highlights,
 * and effect objects. Tests load levels with PlayLevel, drive them with Run command strings, and
 * read BoostsManager.I, Player.I, AchievementManager.I and ActionsQueueManager.I directly. Several
 * tests also write into those singletons (stars, current level, goal arrays, achievements) to
 * reach a condition without playing for it. Until steps the runtime in small ticks and returns how
 * long a condition took, so tests can assert durations as ranges.
 */
using System.IO;
using System.Linq;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// Boosts, trophies, hints and effects of the level scene, played through Game_temp on the shipped levels.
    public class FeedbackTests : HostTest
    {
        static BoostsManager.Boost Boost(BoostsManager.BoostType type) { return BoostsManager.I.boosts[type]; }
        static int Trophy(AchievementType type) { return Player.I.achievements[(int)type]; }
        /// <summary>
        /// FindObjectsOfType plus Single fails the test unless the scene holds exactly one such
        /// component.
        /// </summary>
        static T One<T>() where T : Component { return Object.FindObjectsOfType<T>().Single(); }

        /// Game seconds until the condition holds (at most `seconds`).
        static float Until(System.Func<bool> condition, float seconds = 30f)
        {
            // Steps 0.02 s at a time until the condition holds or the limit runs out. The final
            // assert turns a timeout into a test failure, so Until also serves as a bounded wait.
            float t = 0;
            // The returned time is a float sum of 0.02 ticks, for example about 125 ticks for 2.5
            // s, so callers compare it with ranges, never exact values.
            for (; t < seconds && !condition(); t += 0.02f) Runtime.Run(0.02f);
            Assert.True(condition());
            return t;
        }

        // ---- boosts --------------------------------------------------------------------------------------

        [Fact]
        public void BoostRules_CooldownFromTheStart_DurationThenCooldownAgain_FreezeOffInEasy()
        {
            // Level 7 offers the movement and work boosts but has no freeze button.
            PlayLevel(7);
            Assert.Null(GameHost.FindActive("BoostsPanel/FreezeTime"));
            Assert.NotNull(GameHost.FindActive("BoostsPanel/MovementSpeed"));
            Assert.NotNull(GameHost.FindActive("BoostsPanel/WorkSpeed"));
            var speed = Boost(BoostsManager.BoostType.MovementSpeed);
            Run("click MovementSpeed");                                      // still cooling down: nothing happens
            Assert.False(speed.isWorking);
            Assert.NotNull(GameHost.FindActive("MovementSpeed/CooldownLine"));
            // The ready effect shows up between 20 and 30 s, so the movement cooldown runs from
            // the level's start.
            Assert.InRange(Until(() => GameHost.FindActive("EffectBoostAvailable(Clone)") != null), 20f, 30f);
            Assert.True(speed.isReadyToUse);
            Assert.False(Boost(BoostsManager.BoostType.WorkSpeed).isReadyToUse);   // 40 s
            Run("click MovementSpeed");
            Assert.True(speed.isWorking);
            // While the boost works, movement runs at twice its normal coefficient.
            Assert.Equal(2f, BoostsManager.I.MovementSpeedCoeff);
            Assert.NotNull(GameHost.FindActive("MovementSpeed/Active"));
            Run("click MovementSpeed");                                      // already working: the time is not renewed
            // The remaining time is already below a fresh start, which shows the second click did
            // not reset it.
            Assert.InRange(speed.remainingWorkTime, 28.5f, 29.1f);
            Run("wait 29");
            Assert.False(speed.isWorking);
            Assert.Equal(1f, BoostsManager.I.MovementSpeedCoeff);
            // Once the work time ends, a new cooldown begins at once, so UseBoost refuses right
            // away.
            Assert.InRange(speed.RemainingCooldownTime, 29f, 30f);
            Assert.False(BoostsManager.I.UseBoost(BoostsManager.BoostType.MovementSpeed));
            Assert.False(BoostsManager.I.UseBoost(BoostsManager.BoostType.FreezeTime));   // not in this level

            // Mode and level are set before the scene loads, and the clicks that follow dismiss
            // the start panel and the start message.
            Player.I.CurrentMode = Mode.Easy;
            Player.I.CurrentLevel = 13;
            Runtime.LoadSceneNow("Game_temp");
            Run("wait 3", "click StartPanel/Ok", "wait 2", "click StartMessage/Ok");
            // On easy, freeze is unavailable and its button hidden, even on level 13, where the
            // next test uses it.
            Assert.False(Boost(BoostsManager.BoostType.FreezeTime).isAvailable);
            Assert.Null(GameHost.FindActive("BoostsPanel/FreezeTime"));
        }

        [Fact]
        public void Boosts_FreezeStopsTheTimer_SpeedDoublesThePace_WorkHalvesTheWorkTime()
        {
            PlayLevel(13);
            // On level 13 the freeze cooldown starts at about 120 s.
            Assert.InRange(Boost(BoostsManager.BoostType.FreezeTime).RemainingCooldownTime, 119f, 120f);
            Run("wait 120", "click FreezeTime");
            Assert.True(Boost(BoostsManager.BoostType.FreezeTime).isWorking);
            float progress = Find<tk2dUIProgressBar>("TimerPanel/Progress").Value;
            Run("wait 19");
            // While frozen, the timer bar does not move for 19 s. By 21 s it has moved again, so
            // the freeze lasts between 19 and 21 s.
            Assert.Equal(progress, Find<tk2dUIProgressBar>("TimerPanel/Progress").Value);
            Run("wait 2");
            Assert.True(Find<tk2dUIProgressBar>("TimerPanel/Progress").Value < progress);
            // Using the freeze earns TimeMasters.
            Assert.Equal(1, Trophy(AchievementType.TimeMasters));

            PlayLevel(7);
            // At 40 s both the movement boost and the work boost are ready, and both are turned on
            // before the altar click.
            Run("wait 40", "click MovementSpeed", "click WorkSpeed");
            Find<tk2dUIItem>("altar_broken").SimulateClick();
            // The first 0.1 s step lets the workers set off and the second one is measured. Max
            // picks the worker that moves, because idle ones stay in place.
            Runtime.Run(0.1f);
            var workers = Object.FindObjectsOfType<Worker>();
            var from = workers.Select(w => w.transform.position).ToArray();
            Runtime.Run(0.1f);
            Assert.InRange(workers.Select((w, i) => Vector3.Distance(from[i], w.transform.position)).Max(), 95f, 101f);   // 1000 a second, not 500
            Assert.Equal(new[] { 1, 1 }, new[] { Trophy(AchievementType.Pupil), Trophy(AchievementType.Boatman) });
            Altar altar = One<Altar>();
            // Waiting for the work panel first means the restore time is measured from the start
            // of the work, not from the walk.
            Until(() => GameHost.FindActive("WorkPanel(Clone)") != null);
            Assert.InRange(Until(() => altar.isRestored), 2.2f, 2.8f);         // act_restore_altar: 5 s, halved
        }

        // ---- trophies ------------------------------------------------------------------------------------

        [Fact]
        public void Trophies_EarnedOnceWithAToast_ShownInFinishPanelAndAchievementsPanel_AndSaved()
        {
            PlayLevel(1);
            // On level 1, taking the food and then clearing the stone earns Sinker.
            Run("click res_food", "wait 6", "click obst_stone01");
            Until(() => Trophy(AchievementType.Sinker) == 1);
            // One more tick lets the toast panel update after the trophy is set.
            Run("wait 0.1");
            Assert.Equal("sinker", Find<tk2dSprite>("GameAchievementPanel/Trophy").SpriteName);
            Assert.Equal("game_achievement_show_banner", Find<Animation>("GameAchievementPanel/Toast").current);
            // Building the place earns Builder and ends the level; earnedList keeps the order in
            // which trophies were earned.
            Run("wait 4", "click building_place01", "wait 16");
            Assert.Equal(new[] { AchievementType.Sinker, AchievementType.Builder }, AchievementManager.I.earnedList);
            Assert.Equal("sinker", Find<tk2dSprite>("FinishPanel/Trophies/Trophy1").SpriteName);
            Assert.Equal("builder", Find<tk2dSprite>("FinishPanel/Trophies/Trophy2").SpriteName);
            Assert.Null(GameHost.FindActive("FinishPanel/Trophies/Trophy3"));
            // The trophies are already in the prefs file, and the check matches the start of the
            // saved achievements array.
            Assert.Contains("\"achievements\":[1,0,1,", File.ReadAllText(prefs));

            // The restart replays the level, and since both trophies are already held, none is
            // listed and no toast plays.
            Run("click ButtonsExpert/Restart", "wait 4", "click StartPanel/Ok", "wait 2", "click StartMessage/Ok", "click obst_stone01", "wait 14");
            Assert.Empty(AchievementManager.I.earnedList);                   // each trophy is earned once
            Assert.Null(Find<Animation>("GameAchievementPanel/Toast").current);   // no toast this time

            // Start() comes from the base class. After it, the Trophies button opens
            // AchievementsPanel, where held trophies use their plain sprite and missing ones a
            // _dis sprite.
            Start();
            Run("wait 1", "click Trophies");
            Assert.Equal("sinker", Find<tk2dSprite>("AchievementsPanel/Sinker").SpriteName);
            Assert.Equal("builder", Find<tk2dSprite>("AchievementsPanel/Builder").SpriteName);
            Assert.Equal("pupil_dis", Find<tk2dSprite>("AchievementsPanel/Pupil").SpriteName);
        }

        /// Restarts level 13 from its FinishPanel, takes the movable obstacle off the way and gathers the missing food.
        void Replay()
        {
            Run("click ButtonsExpert/Restart", "wait 4", "click StartPanel/Ok", "wait 2", "click StartMessage/Ok", "click zuzu", "wait 4", "click res_food", "wait 10");
            // The finish check here makes every caller fail at the replay step if the level did
            // not finish.
            Assert.NotNull(GameHost.FindActive("FinishPanel"));
        }

        [Fact]
        public void TrophyRules_HiddenObjectMovableObstacleStarsLastLevelsAndAll()
        {
            PlayLevel(13);
            int[] counted = { 15, 18, 19, 20, 21, 22, 25 };                   // Lifeguard, FathersDaughter, Expert01-03, AllTrophies, MovableObst
            for (int i = 0; i < 31; i++) Player.I.achievements[i] = counted.Contains(i) ? 0 : 1;   // 24 earned before
            // These clicks add Lifeguard and MovableObst, giving 26 held trophies.
            Run("click hidden_object_02", "click zuzu", "wait 4");
            Assert.Equal(new[] { 1, 1 }, new[] { Trophy(AchievementType.Lifeguard), Trophy(AchievementType.MovableObst) });
            for (int i = 0; i < 3; i++) Player.I.levelStars[i] = 3;           // 3 + this one: 4 levels at 3 stars
            Player.I.CurrentLevel = 49;                                        // finishing a level >= 49
            Run("click res_food", "wait 10");
            Assert.NotNull(GameHost.FindActive("FinishPanel"));
            // FathersDaughter comes from finishing a level at 49 or above. With four three-star
            // levels Expert01 is still not earned, which puts its threshold above four.
            Assert.Equal(new[] { 1, 0 }, new[] { Trophy(AchievementType.FathersDaughter), Trophy(AchievementType.Expert01) });

            Player.I.levelStars[3] = 3;                                         // 5 levels (with 49 saved now: 6)
            Player.I.CurrentLevel = 13;
            // Replaying with six three-star levels now earns Expert01, and it is the only trophy
            // listed for this finish.
            Replay();
            Assert.Equal(new[] { AchievementType.Expert01 }, AchievementManager.I.earnedList);
            Assert.Equal(0, Trophy(AchievementType.Expert02));                 // 28 earned: no AllTrophies yet

            // Every level gets three stars except index 12, which the replay of level 13 fills in.
            for (int i = 0; i < Player.I.levelStars.Length; i++) Player.I.levelStars[i] = i == 12 ? 0 : 3;
            Replay();
            // All three come in one finish: 28 held + Expert02 + Expert03 = 30, and AllTrophies
            // makes 31, the whole array.
            Assert.Equal(new[] { AchievementType.Expert02, AchievementType.Expert03, AchievementType.AllTrophies }, AchievementManager.I.earnedList);
        }

        [Fact]
        public void TrophyRules_EachGoalTrophyWhenItsGoalIsMet()
        {
            PlayLevel(13);
            // Each entry is a goal type, the level set as current and the trophy expected. The
            // seed trophies all use grade_big_portal and differ only by level, so the current
            // level decides which trophy that goal gives.
            var goals = new (TaskType task, int level, AchievementType trophy)[]
            {
                (TaskType.build_sawmill01, 13, AchievementType.Architect), (TaskType.grade_lighthouse, 13, AchievementType.Lighthouse),
                (TaskType.restore_lotus, 13, AchievementType.NatureUnity), (TaskType.burn_signal_fire, 13, AchievementType.Wizard),
                (TaskType.restore_sheepfold, 13, AchievementType.Sheep), (TaskType.grade_big_portal, 13, AchievementType.BigPortal),
                (TaskType.plant_tree, 13, AchievementType.Gardener), (TaskType.grade_flower_altar, 13, AchievementType.FlowerAltar),
                (TaskType.plant_big_tree, 13, AchievementType.GardensofBabylon), (TaskType.grade_mushroom_house, 13, AchievementType.Mushroom),
                (TaskType.grade_big_portal, 7, AchievementType.FirstSeed), (TaskType.grade_big_portal, 10, AchievementType.SecondSeed),
                (TaskType.grade_big_portal, 18, AchievementType.ThirdSeed), (TaskType.grade_big_portal, 21, AchievementType.FourthSeed),
                (TaskType.grade_big_portal, 27, AchievementType.FifthSeed), (TaskType.grade_big_portal, 39, AchievementType.SixthSeed),
                (TaskType.grade_big_portal, 43, AchievementType.SeventhSeed),
            };
            foreach (var (task, level, trophy) in goals)
            {
                Player.I.CurrentLevel = level;
                // Goal slot 1 is overwritten with the entry's type and a target of 2; holding 1
                // leaves it unmet.
                TaskManager.I.taskType[1] = (int)task;
                TaskManager.I.taskAmount[1] = 2;
                TaskManager.I.taskHaveAmount[1] = 1;
                Player.I.AddResources(new ResourcesAmount { wood = 1 }, null);         // goals change, this one not met
                Assert.Equal(0, Trophy(trophy));
                TaskManager.I.taskHaveAmount[1] = 2;
                // With the goal now met, the same call grants the trophy, so granting happens on
                // that call and not on its own.
                Player.I.AddResources(new ResourcesAmount { wood = 1 }, null);
                Assert.Equal(1, Trophy(trophy));
                // Slot 1 is cleared so the next entry starts from a type of zero.
                TaskManager.I.taskType[1] = 0;
            }
        }

        // ---- hints and feedback ----------------------------------------------------------------------------

        [Fact]
        public void Hints_PanelsNearTheObject_PathHighlight_WorkCountdown_UpgradeIcon_PeriodicHighlight()
        {
            PlayLevel(1);
            Obstacle wood = Object.FindObjectsOfType<Obstacle>().Single(o => o.ObjectType == ObjectType.Obst_Wood01);
            Run("click res_wood");                                             // behind the wood obstacle
            Transform panel = GameHost.FindActive("NoWayPanel").transform;
            Vector3 near = GameHost.FindActive("res_wood").transform.position + ActionPanelsManager.I.PanelOffset;
            // Only x and y are compared; the panel sits at the clicked resource plus PanelOffset,
            // whatever its depth.
            Assert.Equal((near.x, near.y), (panel.position.x, panel.position.y));
            Assert.NotEqual(Vector3.one, wood.transform.localScale);         // the obstacle on the way pulses
            // 1.6 s is enough for the panel to close by itself.
            Run("wait 1.6");
            Assert.Null(GameHost.FindActive("NoWayPanel"));

            // Every 15 s the objects whose action can be done now pulse in the highlight atlas.
            tk2dSprite Glow(ObjectType type) { return Object.FindObjectsOfType<Obstacle>().First(o => o.ObjectType == type).transform.Find("highlightElement").GetComponent<tk2dSprite>(); }
            // The glow is 0 before the first highlight. Waiting 16 s covers one 15 s period plus a
            // margin.
            Assert.Equal(0f, Glow(ObjectType.Obst_Stone01).alpha);
            Until(() => Glow(ObjectType.Obst_Stone01).alpha > 0.5f, 16f);
            // Only objects whose action can be done now glow, so the unreachable wood stays dark.
            Assert.Equal(0f, Glow(ObjectType.Res_Wood).alpha);                 // no way to it

            Run("click obst_stone01");
            Until(() => GameHost.FindActive("WorkPanel(Clone)") != null);
            // The pattern accepts 00:01 to 00:09, so at least one second must still be left.
            Assert.Matches("00:0[1-9]", TextOf("WorkPanel(Clone)/Timer"));    // the work countdown over the stone
            Until(() => GameHost.FindActive("WorkPanel(Clone)") == null, 10f);

            PlayLevel(13);
            Assert.Equal("building_not_enough_resources_to_upgrade", Find<tk2dSprite>("House01(Clone)/UpgradeIcon").SpriteName);
            Player.I.AddResources(new ResourcesAmount { food = 50, wood = 50, stone = 50, gem = 50 }, null);
            // The icon sprite follows the stock at once: adding 50 of each switches it with no Run
            // in between.
            Assert.Equal("building_enough_resources_to_upgrade", Find<tk2dSprite>("House01(Clone)/UpgradeIcon").SpriteName);
        }

        [Fact]
        public void Hints_NoWellSheepfoldAndNotEnoughResourcesPanels_AndTheHallInfoPanel()
        {
            PlayLevel(10);
            // Without a restored sheepfold, clicking the sheep shows a panel that closes after 2
            // s.
            Run("click Sheep(Clone)");
            Assert.Equal("Restore the sheepfold!", TextOf("SheepfoldPanel"));
            Run("wait 2");
            Assert.Null(GameHost.FindActive("SheepfoldPanel"));
            Run("click market_hall", "wait 1");                                // the hall's info panel: its trade
            Assert.Equal("Market: trade", TextOf("TradePanel/Title"));
            // Clicking another object closes the hall's trade panel.
            Run("click Sheep(Clone)");
            Assert.Null(GameHost.FindActive("TradePanel"));

            PlayLevel(8);
            Run("click garden_bed_1", "wait 12");
            // Marks every water column as destroyed, so the sprout cannot be watered.
            foreach (WaterColumn column in Object.FindObjectsOfType<WaterColumn>()) column.isDestroyed = true;
            Run("click garden_sprout");
            Assert.Equal("No well!", TextOf("NoWellPanel"));
            Assert.Empty(ActionsQueueManager.I.actionsQueue);
            Run("wait 2");
            Assert.Null(GameHost.FindActive("NoWellPanel"));
            ResourcesAmount have = Player.I.ResourcesHave;
            // Takes away exactly the current stock, bringing all four resources to zero before the
            // well is clicked.
            Player.I.DecreaseResources(new ResourcesAmount { food = have.food, wood = have.wood, stone = have.stone, gem = have.gem }, null);
            Run("click well_destroyed");
            // Matched by name prefix, so the panel is found whatever follows its base name.
            Assert.Contains(Runtime.Objects, o => o.activeInHierarchy && o.name.StartsWith("NoResourcesPanel"));
        }

        [Fact]
        public void NoWell_ShownUntilTheBrokenWaterColumnIsRestored()
        {
            PlayLevel(20);                                                     // the level's only water column starts broken
            Run("click farm_corn_dry");
            Assert.Equal("No well!", TextOf("NoWellPanel"));
            // Neither queued nor in progress: the click is refused outright.
            Assert.Empty(ActionsQueueManager.I.actionsQueue.Concat(ActionsQueueManager.I.actionsInProgress));
            Run("click water_column_1_destroyed", "wait 8");
            // Restoring takes under 8 s and switches the column to its whole sprite.
            Assert.Equal("water_column_1", Find<tk2dSprite>("WaterColumn(Clone)").SpriteName);
            Run("click farm_corn_dry", "wait 10");
            Assert.Null(GameHost.FindActive("NoWellPanel"));
            Assert.Equal(FarmState.ProductionInProgress, One<Farm>().farmState);    // the fireman brought water
        }

        // ---- effects --------------------------------------------------------------------------------------

        [Fact]
        public void Effects_MadeWhenAskedRemovedWhenDone_TheFinishWaitsForTheFireworks()
        {
            PlayLevel(1);
            Run("click res_food", "wait 6", "click obst_stone01");
            Until(() => GameHost.FindActive("EffectStoneDestruction(Clone)") != null);      // the pick's strikes
            Until(() => Trophy(AchievementType.Sinker) == 1);
            // The strike effect removes itself within 3 s of the trophy.
            Until(() => GameHost.FindActive("EffectStoneDestruction(Clone)") == null, 3f);
            // names is indexed by EffectType value, so its order must match the enum's declaration
            // order.
            string[] names = { "FinishLevel", "BuildingEnd", "BuildingLevelUp", "BuildingLoop", "StoneDestruction", "WoodDestruction", "WorkSpark",
                "FallDownResource", "FlyUpResources", "ResourceGroup", "FarmGrow", "ItemFly", "Seed", "CommonMagic", "BoostAvailable", "Butterflies" };
            foreach (EffectType type in System.Enum.GetValues(typeof(EffectType)))
                Assert.Equal("Effect" + names[(int)type] + "(Clone)", EffectManager.I.CreateEffect(type, new Vector3(5, 5, 0)).name);
            Run("wait 6");
            // Six seconds later, these effects have removed themselves.
            foreach (string name in new[] { "StoneDestruction", "WorkSpark", "FarmGrow", "CommonMagic", "BoostAvailable", "Butterflies", "FinishLevel" })
                Assert.Null(GameHost.FindActive("Effect" + name + "(Clone)"));
            Assert.NotNull(GameHost.FindActive("EffectBuildingLoop(Clone)"));         // loops until its building stops it

            // Stopped by hand, since no building owns this one.
            GameHost.FindActive("EffectBuildingLoop(Clone)").GetComponent<EffectBase>().Stop();
            Run("click building_place01");
            Until(() => GameHost.FindActive("EffectFinishLevel(Clone)") != null, 20f);
            // The fireworks come before the finish panel, so the panel waits for them.
            Assert.Null(GameHost.FindActive("FinishPanel"));
            float t = Until(() => GameHost.FindActive("FinishPanel") != null, 6f);
            Assert.InRange(t, 3.5f, 4.5f);                                     // 1 s of sparks and 3 s after
            Run("wait 0.2");
            // The fireworks object is gone shortly after the panel appears.
            Assert.Null(GameHost.FindActive("EffectFinishLevel(Clone)"));
        }
    }
}
