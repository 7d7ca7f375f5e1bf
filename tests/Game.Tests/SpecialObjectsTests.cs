/*
 * Plays levels 7 to 13 and 50 through the host and checks each special object or enemy. Each test
 * clicks the object with Run commands, then steps game time until the expected state appears.
 * Helpers read the player's resources, the single scene instance of a component, the achieved
 * amount of one level goal and whether the finish panel is showing. Until is the common wait: it
 * advances time in tenths of a second and fails the test if its condition is still false at the
 * limit.
 */
using System.Linq;
using Assets.Scripts.Objects.MapObjects;
using GnomesGarden.Objects.MapObjects;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The special objects and enemies of levels 7..13 and 50, played through the Game_temp scene.
    public class SpecialObjectsTests : HostTest
    {
        static ResourcesAmount Have { get { return Player.I.ResourcesHave; } }
        /// <summary>
        /// Single throws when the scene holds none or more than one T, so One also checks there is
        /// exactly one.
        /// </summary>
        static T One<T>() where T : Component { return Object.FindObjectsOfType<T>().Single(); }
        /// <summary>
        /// Looks up the goal's position in taskType and reads the amount achieved at that position;
        /// a type the level lacks gives index -1, and the read throws.
        /// </summary>
        static int Goal(TaskType type) { return TaskManager.I.taskHaveAmount[System.Array.IndexOf(TaskManager.I.taskType, (int)type)]; }
        static bool Finished { get { return GameHost.FindActive("FinishPanel") != null; } }

        /// Runs until the condition holds (at most `seconds` of game time).
        void Until(System.Func<bool> condition, float seconds = 30f)
        {
            // The condition is checked before each 0.1 s step, so a condition that is already true
            // costs no time; the default 30 s allows about 300 steps.
            for (float t = 0; t < seconds && !condition(); t += 0.1f) Runtime.Run(0.1f);
            // The condition is checked again after the loop, so reaching the limit fails the test
            // instead of returning quietly.
            Assert.True(condition());
        }

        [Fact]
        public void Altar_RestoredProducesItsResourcesInTurnPayingTheConfiguredReward()
        {
            PlayLevel(7);
            // At least one boost must be available on this level.
            Assert.Contains(BoostsManager.I.boosts.Values, b => b.isAvailable);
            Run("click altar_broken");
            Until(() => One<Altar>().isRestored && One<Altar>().product != null);
            Assert.Equal(ObjectType.Res_Food, One<Altar>().product.ObjectType);
            // The restore_altar goal counts once the altar is restored.
            Assert.Equal(1, Goal(TaskType.restore_altar));
            Run("click Altar(Clone)/Obstacle(Clone)");
            Until(() => Have.food == 10);       // 5 + act_production_altar gives food 5 (not +1)
            Until(() => One<Altar>().product != null);
            // After the food is paid out the next product is wood, so the altar moves through its
            // types in turn.
            Assert.Equal(ObjectType.Res_Wood, One<Altar>().product.ObjectType);
        }

        [Fact]
        public void Altar_AFiveDigitCodeFallsBackToTheDefault()
        {
            PlayLevel(7);
            var altar = Object.Instantiate(ObjectsManager.I.prefab_altar).GetComponent<Altar>();
            // A five-digit code; the test expects the altar to ignore it and use its default
            // order.
            altar.additionalInfo_2 = 10508;
            altar.ObjectPathPoint = PathGraph.I.pathPoints[0];
            altar.Init(ObjectType.Obj_Altar);
            // GetResType is private and reached by name. If it were renamed, GetMethod would
            // return null and Invoke would throw.
            var next = typeof(Altar).GetMethod("GetResType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Four calls give stone, gem, wood and stone again, so the default order repeats after
            // three types.
            Assert.Equal(new object[] { ObjectType.Res_Stone, ObjectType.Res_Gem, ObjectType.Res_Wood, ObjectType.Res_Stone },
                Enumerable.Range(0, 4).Select(i => next.Invoke(altar, null)).ToArray());
        }

        [Fact]
        public void Cableway_RestoredCarriesAUnitToTheOtherStation()
        {
            PlayLevel(7);
            Run("click ObjectsManager/Obstacle(Clone)");
            // Before the cableway is restored, the obstacle across the gap cannot be reached.
            Assert.Contains("No way!", Screen());
            Run("click station", "wait 10");
            Assert.True(Object.FindObjectsOfType<Cableway>().All(c => c.isRestore));
            Assert.Equal(1, Goal(TaskType.build_cableway));
            Run("click ObjectsManager/Obstacle(Clone)", "wait 1");
            // The clicked order sends a unit across in the cabin, which shows the cableway_cabin
            // sprite.
            Assert.Contains("/Cabin: sprite cableway_cabin", Screen());
            Until(() => Have.food == 10, 20f);
        }

        [Fact]
        public void Well_RestoredThenActivatedByAWizard_CountsBothGoals()
        {
            PlayLevel(8);
            var well = Object.FindObjectsOfType<WaterColumn>().Single(w => w.ObjectType == ObjectType.Obj_Well);
            Run("click well_destroyed");
            Until(() => !well.isDestroyed);
            Assert.Equal(1, Goal(TaskType.restore_well));
            // Restoring the well alone does not count activate_well.
            Assert.Equal(0, Goal(TaskType.activate_well));
            Run("wait 3", "click well", "wait 1");
            // Clicking the restored well sends a wizard, which plays its cast animation before the
            // well turns activated.
            Assert.Contains("Wizard(Clone)/Model: anim cast", Screen());
            Until(() => well.activated);
            Assert.Equal("well_activated", well.spriteObject.SpriteName);
            Assert.Equal(1, Goal(TaskType.activate_well));
            Assert.Equal(1, Goal(TaskType.restore_well));
        }

        [Fact]
        public void Fern_HoldsBackWorkersUntilAFiremanOpensIt_ThenFiremenQueueAtTheWaterColumn()
        {
            PlayLevel(8);
            var fern = Object.FindObjectsOfType<Obstacle>().Single(o => o.IsFern);
            Run("click garden_bed_1#2");
            Assert.DoesNotContain("No way!", Screen());
            Run("wait 3");
            // The worker stops at 110,0, in front of the closed fern.
            Assert.Contains("Worker(Clone)/Model: anim idle at 110,0", Screen());
            Run("click ObjectsManager/Obstacle(Clone)", "wait 1");
            Assert.True(fern.IsOpened);
            // Opening the fern leaves the fern object in place.
            Assert.NotNull(fern);
            Run("click garden_bed_1");
            Until(() => Object.FindObjectsOfType<GardenTree>().All(t => t.state == GardenTree.State.sprout));
            Run("wait 2", "click garden_sprout", "click garden_sprout#2", "wait 1.5");
            var column = Object.FindObjectsOfType<WaterColumn>().Single(w => w.IsWaterColumn);
            // Both sprouts' firemen wait at the column, and the first in the queue works at the
            // column's water point.
            Assert.Equal(2, column.queue.Count);
            Assert.Equal(column.waterPoint, column.queue[0].waterColumnWorkPoint);
            Until(() => Goal(TaskType.plant_tree) == 2);
        }

        [Fact]
        public void Portals_RepairedThenActivated_UnitsPassThrough()
        {
            PlayLevel(9);
            var portals = Object.FindObjectsOfType<Portal>();
            Run("click Portal(Clone)");
            Until(() => portals.All(p => p.Rebuilded));
            // Repairing makes every portal Rebuilded but activates none; a second click is needed.
            Assert.DoesNotContain(portals, p => p.Activated);
            Run("wait 2", "click Portal(Clone)");
            Until(() => portals.All(p => p.Activated));
            Assert.Equal(1, Goal(TaskType.enable_portal));   // once, though the clicked one is a Portal02
            Run("wait 3", "click big_portal", "wait 2");
            Assert.Contains(Object.FindObjectsOfType<Worker>(), w => w.transform.position.x > 200f);
        }

        [Fact]
        public void BigPortal_EachStepHasItsCost_TheLastCountsItsGoal()
        {
            PlayLevel(9);
            Run("click Portal(Clone)", "wait 4", "click Portal(Clone)", "wait 7");
            var big = One<BigPortal>();
            int gem = Have.gem;
            Run("click big_portal", "wait 0.5");
            // The first step costs 5 gems.
            Assert.Equal(gem - 5, Have.gem);
            Until(() => big.CurrentStep == 1, 15f);
            Run("wait 3", "click big_portal_state_1", "wait 0.5");
            // The second step costs 10 more: 5 + 10 = 15 below the starting count.
            Assert.Equal(gem - 15, Have.gem);
            Until(() => big.CurrentStep == 2, 15f);
            // Reaching step 2 does not count grade_big_portal; only the highest state does.
            Assert.Equal(0, Goal(TaskType.grade_big_portal));
            Run("wait 3", "click big_portal_state_2");
            Until(() => big.HighestState, 15f);
            Assert.Equal("big_portal_state_3", big.spriteObject.SpriteName);
            Assert.Equal(1, Goal(TaskType.grade_big_portal));
            // Finishing this goal completes the level.
            Until(() => Finished, 10f);
        }

        [Fact]
        public void Sheep_AFiremanCatchesItAndEscortsItToTheRestoredFold()
        {
            PlayLevel(10);
            Assert.NotNull(GameHost.FindActive("market_hall"));
            Run("click Sheep(Clone)");
            // A sheep clicked before any fold is restored gives only this message.
            Assert.Contains("Restore the sheepfold!", Screen());
            Run("click sheepfold_broken");
            Until(() => ObjectsManager.I.sheepFolds.Any(f => f.isRestored));
            Assert.Equal(1, Goal(TaskType.restore_sheepfold));
            Run("click Sheep(Clone)");
            Until(() => Object.FindObjectsOfType<Sheep>().Any(s => s.Destroyed));
            // The caught sheep ends at x = -50 and counts catch_sheep once.
            Assert.Equal(-50f, One<Sheep>().transform.position.x);
            Assert.Equal(1, Goal(TaskType.catch_sheep));
        }

        [Fact]
        public void GrandmaHouse_BuiltThenWorkedByFiremen()
        {
            PlayLevel(10);
            var grandma = One<GrandmaHouse>();
            Run("click grandma_house");
            Until(() => grandma.CurrentStep == 1, 15f);
            // Building the first step leaves 30 wood.
            Assert.Equal(30, Have.wood);
            Run("wait 3", "click grandma_house_state_1", "wait 1");
            // The second step is worked by a fireman, shown by its honk animation.
            Assert.Contains("Fireman(Clone)/Model: anim honk", Screen());
            Until(() => grandma.HighestState, 15f);
            Assert.Equal(1, Goal(TaskType.grade_grandma_house));
        }

        [Fact]
        public void SleepyheadTrollAndKraken_AWizardRemovesThem_ThenLiliesArePlanted()
        {
            PlayLevel(11);
            Run("click sleepyhead");
            // Clearing the sleepyhead frees path point 3.
            Until(() => !PathGraph.I.GetPathPointById(3).IsObstaclePoint);
            Run("click troll", "wait 1.5");
            Assert.False(One<Troll>().render.enabled);       // the cast hides it
            Until(() => Goal(TaskType.remove_troll) == 1);
            Run("wait 2");
            // The troll is gone two seconds after its goal is counted.
            Assert.Empty(Object.FindObjectsOfType<Troll>());
            Run("wait 3", "click ObjectsManager/Obstacle(Clone)#2");
            Until(() => GameHost.FindActive("kraken") == null);
            // Removing the kraken does not count plant_waterlily; the two clicks that follow plant
            // the lilies.
            Assert.Equal(0, Goal(TaskType.plant_waterlily));
            Run("wait 3", "click ObjectsManager/Obstacle(Clone)#2", "wait 1", "click ObjectsManager/Obstacle(Clone)");
            Until(() => Goal(TaskType.plant_waterlily) == 2);
            Until(() => Finished, 10f);
        }

        [Fact]
        public void Gremlin_ComesAfterTheStoneAndItsDelay_PicksUpFoodAndDropsItWhenChased()
        {
            PlayLevel(12);
            Run("wait 3");
            // The gremlin only arrives after the stone is removed and its delay has passed.
            Assert.Empty(Object.FindObjectsOfType<Gremlin>());   // the stone is still there
            Run("click obst_stone01");
            Until(() => Object.FindObjectsOfType<Gremlin>().Any());
            // Removing the stone paid 3 stone.
            Assert.Equal(3, Have.stone);
            Until(() => One<Gremlin>().IsHaveResource && GameHost.FindActive("Gremlin(Clone)/ResourceIcon") != null, 15f);
            Assert.Equal("res_food", Find<tk2dSprite>("Gremlin(Clone)/ResourceIcon").SpriteName);
            int food = Have.food;
            Run("click gremlin");
            // Chasing makes the gremlin drop its food, and 5 of it goes to the player.
            Until(() => Have.food == food + 5, 5f);
            Until(() => !Object.FindObjectsOfType<Gremlin>().Any(), 10f);
            // Chasing the gremlin away also unlocks MusicLover.
            Assert.Equal(1, Player.I.achievements[(int)AchievementType.MusicLover]);
            Run("wait 5");
            Assert.Empty(Object.FindObjectsOfType<Gremlin>());   // no endless respawn
        }

        [Fact]
        public void Chest_ThreeClicksOpenIt_AndItsSoundAndWalkSurviveAPause()
        {
            PlayLevel(12);
            Run("wait 1");
            var chest = One<Chest>();
            Run("wait 3.2", "click Pause");
            // Pausing stops the chest's sound, and Continue plays it again with the Run animation
            // still current.
            Assert.False(chest.GetComponent<AudioSource>().isPlaying);
            Run("click Continue");
            Assert.True(chest.GetComponent<AudioSource>().isPlaying);
            Assert.Equal("Run", chest.animator.current);
            var before = new ResourcesAmount(Have);
            Run("click chest", "click chest");
            // Two clicks change no gems; the third opens the chest.
            Assert.Equal(before.gem, Have.gem);
            Run("click chest", "wait 1");
            Assert.Empty(Object.FindObjectsOfType<Chest>());
            // The opened chest gives between 3 and 6 each of gems and wood.
            Assert.InRange(Have.gem - before.gem, 3, 6);
            Assert.InRange(Have.wood - before.wood, 3, 6);
        }

        [Fact]
        public void MovableObstacle_TakenReappearsAtAnotherOfItsPoints()
        {
            PlayLevel(13);
            var zuzu = One<MovableObstacle>();
            Run("click zuzu", "wait 4");
            Assert.Equal("zuzuHide", zuzu.GetComponent<Animator>().current);
            // While hidden, zuzu leaves point 3 empty.
            Assert.True(PathGraph.I.GetPathPointById(3).IsEmprtyPoint);
            Until(() => zuzu.GetComponent<Animator>().current == "zuzuIdle", 10f);
            // Zuzu reappears on point 3, 5 or 6, placed at that point's x position.
            Assert.Contains(zuzu.ObjectPathPoint.PointID, new[] { 3, 5, 6 });
            Assert.Equal(zuzu.ObjectPathPoint.PointPosition.x, zuzu.transform.position.x);
        }

        [Fact]
        public void HiddenObject_ClickedWindsTheClockBack30SecondsOnce()
        {
            PlayLevel(13);
            Run("wait 40");
            float progress = Find<tk2dUIProgressBar>("TimerPanel/Progress").Value;
            Run("click hidden_object_02", "click hidden_object_02");
            // Two clicks wind the clock back only once: the bar gains between 0.15 and 0.18, while
            // a second 30 s would roughly double that gain.
            Assert.InRange(Find<tk2dUIProgressBar>("TimerPanel/Progress").Value - progress, 0.15f, 0.18f);
            Run("wait 2");
            // The hidden object is removed after its click.
            Assert.Empty(Object.FindObjectsOfType<HiddenObject>());
        }

        [Fact]
        public void HiddenObject_ClickedAfterAStarIsLost_GivesTheStarBack()
        {
            PlayLevel(13);
            Run("wait 95");
            // By 95 s one of the three stars is lost.
            Assert.Equal(2, Player.I.currStarsAmount);
            Run("click hidden_object_02", "wait 1");
            // The 30 s wind-back restores the star and shows Star1 again. Thirty seconds later the
            // clock passes the same point and the star is lost again.
            Assert.Equal(3, Player.I.currStarsAmount);
            Assert.NotNull(GameHost.FindActive("TimerPanel/Star1"));
            Run("wait 30");
            Assert.Equal(2, Player.I.currStarsAmount);
            Assert.Null(GameHost.FindActive("TimerPanel/Star1"));
        }

        [Fact]
        public void Level50_UsesTheCollectionEditionPrefabsAndCountsTheirGoalsOnce()
        {
            PlayLevel(50);
            // Level 50 loads the CE prefabs of the flower altar and the mushroom house.
            Assert.NotNull(GameHost.FindActive("FlowerAltarCE(Clone)"));
            Assert.NotNull(GameHost.FindActive("MushroomHouseCE(Clone)"));
            Run("click Fishnet_broken", "click TowerCE", "click final_house");
            Until(() => Goal(TaskType.grade_lighthouse) > 0 && Goal(TaskType.grade_flower_altar) > 0 && One<FinalHouse>().CurrentStep == 1, 20f);
            Run("wait 1");
            // grade_lighthouse still counts once a second after the condition above was met.
            Assert.Equal(1, Goal(TaskType.grade_lighthouse));    // once
            // After these clicks, the flower altar's sprite is Fishnet.
            Assert.Equal("Fishnet", Find<tk2dSprite>("FlowerAltarCE(Clone)").SpriteName);
            Run("click final_house_state_1");
            Until(() => One<FinalHouse>().CurrentStep == 2, 15f);
            Run("wait 3", "click final_house_state_2", "click mushroom_house");
            Until(() => One<FinalHouse>().HighestState && One<MushroomHouse>().CurrentStep == 1, 15f);
            Run("wait 3", "click mushroom_house_state_1");
            Until(() => Finished, 25f);
            // Both upgrade goals count exactly once by the finish.
            Assert.Equal(1, Goal(TaskType.grade_final_house));
            Assert.Equal(1, Goal(TaskType.grade_mushroom_house));
        }
    }
}
