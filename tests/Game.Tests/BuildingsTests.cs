/*
 * Plays levels 2 to 6 through the host's command runner and checks what the commands leave behind:
 * stock, goal progress, active scene objects and the managers' lists. Every test but the trigger
 * test loads a level with PlayLevel. It then sends Run strings of clicks on named objects and
 * waits in game seconds, and reads the result from the shared singletons Player.I, TaskManager.I,
 * ObjectsManager.I and ActionsQueueManager.I. The helpers Stock, Goal and One read those
 * singletons, so they only make sense after a level is loaded. The trigger test instead resets the
 * runtime and steps it directly with two plain GameObjects.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Objects.MapObjects;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// Levels 02–06 played through the Game_temp scene: swamp, pit and bridge, building places, upgrades, production,
    /// the humorist's speed-up, farms, garden and dead trees, landmarks and the market hall.
    public class BuildingsTests : HostTest
    {
        /// <summary>
        /// Read fresh at each use, so each assertion sees the stock as it stands after the
        /// preceding Run.
        /// </summary>
        static ResourcesAmount Stock { get { return Player.I.ResourcesHave; } }

        /// Progress of the level goal of that TaskType value.
        static int Goal(int taskType) { return TaskManager.I.taskHaveAmount[Array.IndexOf(TaskManager.I.taskType, taskType)]; }

        /// <summary>
        /// Single fails the test when no object or more than one object matches, so each use also
        /// checks that the object is unique on the level.
        /// </summary>
        static T One<T>(ObjectType type) where T : BaseObject
        {
            // OfType already drops null references; the != null test also drops entries that
            // Unity's overloaded equality reports as null, as it does for destroyed objects.
            return ObjectsManager.I.objectsList.OfType<T>().Single(o => o != null && o.ObjectType == type);
        }

        [Fact]
        public void SwampPitBridge_EachClearedOpensTheWayToTheNext_AndCountsItsGoal()
        {
            PlayLevel(2);
            // Clicking the pit first must queue nothing, because the swamp still blocks the way to
            // it.
            Run("click obst_pit01");
            Assert.Empty(ActionsQueueManager.I.actionsQueue); // behind the swamp: no way
            // Baseline before any clearing; the three clearings bring food down to 14, as checked
            // at the end of the test.
            Assert.Equal(20, Stock.food);
            // Kept as a reference because the swamp becomes a bridge in place, so its sprite and
            // path-point membership can be read after clearing.
            BaseObject swamp = One<Obstacle>(ObjectType.Obst_Swamp01);
            Run("click obst_swamp01", "wait 5");
            Assert.Equal("obst_swamp01_bridge", swamp.spriteObject.SpriteName);
            // The cleared swamp must leave its path point's object list; after that, the pit click
            // that follows is carried out.
            Assert.DoesNotContain(swamp, swamp.ObjectPathPoint.PointObjects);
            Assert.Equal(1, Goal(28));
            Run("click obst_pit01", "wait 5");
            Assert.NotNull(GameHost.FindActive("obst_pit01_engulf"));
            Assert.Equal(1, Goal(29));
            // The broken bridge gets 6 s rather than the 5 s of the other two obstacles.
            Run("click obst_bridge01_left_broken", "wait 6");
            Assert.NotNull(GameHost.FindActive("obst_bridge01_left"));
            // The mended bridge is active but its collider is off, which is why the next click is
            // refused.
            Assert.False(GameHost.FindActive("obst_bridge01_left").GetComponent<Collider>().enabled);
            // Run returns the host's report for a click it could not deliver, and that report is
            // compared as text.
            Assert.Equal("obst_bridge01_left is disabled", Run("click obst_bridge01_left", "wait 6"));     // a mended bridge takes no click
            Assert.Equal(1, Goal(30));
            Assert.Equal(new[] { 14, 5 }, new[] { Stock.food, Stock.wood });
        }

        [Fact]
        public void MarketHall_FirstClickShowsTheTrade_NextPaysAndTheWorkerBringsTheGems()
        {
            PlayLevel(2);
            // Clears the same three obstacles as the previous test to reach the hall; this first
            // hall click only opens the trade panel.
            Run("click obst_swamp01", "wait 5", "click obst_pit01", "wait 5", "click obst_bridge01_left_broken", "wait 6", "click market_hall");
            Assert.Equal("5", TextOf("TradePanel/From/Amount"));
            Assert.Equal("resurses_cristall_1", Find<tk2dSprite>("TradePanel/To").SpriteName);
            Assert.Equal("Market: trade", TextOf("TradePanel/Title"));
            // Still 14: showing the trade costs nothing.
            Assert.Equal(14, Stock.food);
            // The second click closes the panel and pays at once: 14 − 5 = 9 food, the amount
            // shown in the panel.
            Run("click market_hall");
            Assert.Null(GameHost.FindActive("TradePanel"));
            Assert.Equal(9, Stock.food);
            // The gems arrive only after the worker's trip, so gem is checked after this wait and
            // not right after paying.
            Run("wait 4");
            Assert.Equal(new[] { 9, 2 }, new[] { Stock.food, Stock.gem });
            Assert.Equal(2, Goal(4));
            // Three more seconds after the delivery are enough for the finish panel to appear.
            Run("wait 3");
            Assert.NotNull(GameHost.FindActive("FinishPanel"));
        }

        [Fact]
        public void BuildingPlaces_BuildEachOfTheEightKinds_AndBuiltHousesAddTheirUnits()
        {
            PlayLevel(3);
            // The #n suffix picks the nth of the clones that share the name "BuildingArea(Clone)";
            // these eight orders alone bring wood, stone and gem to zero.
            for (int i = 1; i <= 8; i++) Run("click BuildingArea(Clone)#" + i);
            Assert.Equal(0, Stock.wood + Stock.stone + Stock.gem);
            // 25 s lets every construction finish, so no building place is left afterwards.
            Run("wait 25");
            Assert.Empty(ObjectsManager.I.objectsList.OfType<BuildingArea>());
            // Nine building types come from eight places, so at least one was not built here.
            // OrderBy sorts by enum value, so the expected array follows ObjectType's declaration
            // order, not build order.
            Assert.Equal(new[] { ObjectType.Obj_House01, ObjectType.Obj_House02, ObjectType.Obj_WizardHouse01, ObjectType.Obj_FiremanHouse01,
                ObjectType.Obj_Mill01, ObjectType.Obj_Sawmill01, ObjectType.Obj_Quarry01, ObjectType.Obj_Mine01, ObjectType.Obj_HumoristHouse01 },
                ObjectsManager.I.objectsList.OfType<BaseBuilding>().Select(o => o.ObjectType).OrderBy(t => t));
            Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { Stock.worker, Stock.wizard, Stock.fireman, Stock.humorist });
            Assert.Equal(5, ObjectsManager.I.housesList.Count);
            Assert.All(new[] { 5, 8, 11, 61, 14, 23 }, t => Assert.Equal(1, Goal(t)));
        }

        [Fact]
        public void Upgrade_HousesProductionAndPigeonHouseUpToTheAllowedTier_KeepingUnitsAndProduct()
        {
            PlayLevel(4);
            // The first worker is kept so the test can check that units survive two upgrades of
            // their house.
            House house = One<House>(ObjectType.Obj_House01);
            Unit worker = house.workers[0];
            // 11 s gives the mill time to finish a product, which must then pass to the upgraded
            // mill.
            Run("wait 11");
            BaseObject product = One<ProductionBuilding>(ObjectType.Obj_Mill01).product;
            Assert.NotNull(product);
            foreach (string name in new[] { "mill01", "house01", "firemanhouse01", "wizardhouse01", "humoristhouse01", "devocote01_0" }) Run("click " + name);
            // Second round: house02 and devocote02_0 are upgraded again, while the other buildings
            // stay at their second tier.
            Run("wait 24", "click house02", "wait 14", "click devocote02_0", "wait 8");
            // Assert.Same: the upgraded mill holds the very same product object, not a new one.
            Assert.Same(product, One<ProductionBuilding>(ObjectType.Obj_Mill02).product);
            Assert.Null(GameHost.FindActive("mill01"));
            Assert.Null(GameHost.FindActive("house02"));
            // The worker from the first house ends up in the third-tier house, so units follow
            // their house through each upgrade.
            Assert.Contains(worker, One<House>(ObjectType.Obj_House03).workers);
            Assert.Equal(new[] { 3, 2, 2, 2 }, new[] { Stock.worker, Stock.fireman, Stock.wizard, Stock.humorist });
            Assert.Equal(ActionType.Act_None, GameLogicManager.I.GetAvailableAction(One<House>(ObjectType.Obj_FiremanHouse02), true)); // barracks01: 2
            Assert.NotNull(One<Devocote>(ObjectType.Obj_devocote03));
            Assert.All(new[] { 7, 12, 9, 62, 15, 66 }, t => Assert.Equal(1, Goal(t)));
        }

        [Fact]
        public void Production_EachBuildingMakesItsResourceAfterItsTime_TakingItStartsTheNext()
        {
            PlayLevel(4);
            Run("wait 5");
            // Compared with == rather than Assert.Null so that Unity's equality, which also treats
            // a destroyed object as null, decides.
            Assert.True(One<ProductionBuilding>(ObjectType.Obj_Quarry01).product == null);
            Run("wait 6");
            // By 11 s all four production buildings hold the resource they make, in matching
            // order.
            Assert.Equal(new[] { ObjectType.Res_Food, ObjectType.Res_Wood, ObjectType.Res_Stone, ObjectType.Res_Gem },
                new[] { ObjectType.Obj_Mill01, ObjectType.Obj_Sawmill01, ObjectType.Obj_Quarry01, ObjectType.Obj_Mine01 }.Select(t => One<ProductionBuilding>(t).product.ObjectType));
            // The stone taken adds 4, so the stock was 20 before the pickup.
            Run("click res_stone", "wait 3");
            Assert.Equal(24, Stock.stone); // act_production_stone01 gives 4
            Assert.True(One<ProductionBuilding>(ObjectType.Obj_Quarry01).product == null);
            Run("wait 6");
            // Nine seconds after the click there is still no new stone. By 11.5 s there is, so the
            // next product appears between 9 and 11.5 s after the pickup.
            Assert.True(One<ProductionBuilding>(ObjectType.Obj_Quarry01).product == null);
            Run("wait 2.5");
            Assert.Equal(ObjectType.Res_Stone, One<ProductionBuilding>(ObjectType.Obj_Quarry01).product.ObjectType);
        }

        [Fact]
        public void SpeedUp_WithNoUpgradeLeftTheHumoristGoesInAndProductionRunsTwiceAsFast()
        {
            PlayLevel(4);
            var sawmill = One<ProductionBuilding>(ObjectType.Obj_Sawmill01);
            // The icon marks a building that can take a humorist: the sawmill has no upgrade left
            // here, while the mill still has one.
            Assert.True(sawmill.m_HumoristIcon.activeSelf);
            Assert.False(One<ProductionBuilding>(ObjectType.Obj_Mill01).m_HumoristIcon.activeSelf); // it can still be upgraded
            // The wood is taken first, and the following click on sawmill01 starts the speed-up
            // action checked next.
            Run("wait 11", "click res_wood", "click sawmill01");
            Assert.Contains(ActionsQueueManager.I.actionsInProgress, a => a.action == ActionType.Act_Obj_SpeedUpProduction && a.target == sawmill);
            Run("wait 2");
            // Two seconds later the humorist is inside and the active icon is showing.
            Assert.NotNull(sawmill.CurrentHumorist);
            Assert.True(sawmill.m_ActiveHumoristIcon.activeSelf);
            Run("wait 4.5");
            // Timeline: wood taken at 11 s, humorist in by 13 s, new wood ready by 17.5 s.
            Assert.Equal(ObjectType.Res_Wood, sawmill.product.ObjectType); // 10 s of work in about 6
            // After 20 more seconds the humorist has left and the active icon is off again, so the
            // speed-up lasts a limited time.
            Run("wait 20");
            Assert.Null(sawmill.CurrentHumorist);
            Assert.False(sawmill.m_ActiveHumoristIcon.activeSelf);
        }

        [Fact]
        public void Farms_DestroyedIsRestored_DryNeedsAFiremansWater_NormalIsHarvested()
        {
            PlayLevel(6);
            // The normal farm is the first in the list; the dry and destroyed farms are picked out
            // by type and by flag.
            Farm normal = ObjectsManager.I.objectsList.OfType<Farm>().First();
            Farm dry = One<Farm>(ObjectType.Obj_Farm02);
            Farm destroyed = ObjectsManager.I.objectsList.OfType<Farm>().Single(f => f.isDestroyed);
            Assert.Equal(ActionType.Act_Obj_Upgrade, GameLogicManager.I.GetAvailableAction(destroyed, true));
            // The destroyed farm is rebuilt through a building place and then its own click; 9 s
            // later it is growing again.
            Run("click BuildingArea(Clone)", "click farm_wheat_destroyed", "wait 9");
            Assert.Equal(FarmState.ProductionInProgress, destroyed.farmState);
            Assert.Equal(1, Goal(48));
            Assert.Equal(1, Goal(11));
            // Printed captures the console output written during this Run, and the words "final
            // state" must not appear in it.
            string log = Printed(() => Run("click farm_corn_dry", "wait 12"));
            Assert.DoesNotContain("final state", log);
            // Either state passes, since within 12 s the growth may already have finished.
            Assert.Contains(dry.farmState, new[] { FarmState.ProductionInProgress, FarmState.ReadyToCollectHarvest });
            Assert.Equal("farm_wheat_harvest", normal.spriteObject.SpriteName);
            int food = Stock.food;
            // The click goes straight to the component instead of through a name lookup.
            normal.SimulateClick();
            Run("wait 6");
            // Harvesting adds 10 food and puts the farm back to its growing sprite.
            Assert.Equal(food + 10, Stock.food);
            Assert.Equal("farm_wheat", normal.spriteObject.SpriteName);
        }

        [Fact]
        public void Trees_BedIsPlantedAndTheSproutWateredIntoATree_DeadTreeIsRestored()
        {
            PlayLevel(6);
            // One run plants the bed and restores the burnt tree; 9 s is enough for both.
            Run("click BuildingArea(Clone)", "click garden_bed_1", "click garden_tress_burnen_1", "wait 9");
            Assert.NotNull(GameHost.FindActive("garden_sprout"));
            Assert.NotNull(GameHost.FindActive("garden_tress_2"));
            // The restored tree must show its Flowers child's renderer.
            Assert.True(GameHost.FindActive("garden_tress_2").transform.Find("Flowers").GetComponent<Renderer>().enabled);
            Assert.Equal(1, Goal(45));
            // Watering the sprout turns it into garden_tress_1 within 10 s.
            Run("click garden_sprout", "wait 10");
            Assert.NotNull(GameHost.FindActive("garden_tress_1"));
            Assert.Equal(1, Goal(37));
        }

        [Fact]
        public void Landmarks_EachIsRestoredShowsItAndCountsItsGoal()
        {
            PlayLevel(5);
            // The bees are held before the restorations so the test can check afterwards that they
            // were destroyed.
            Bees bees = ObjectsManager.I.objectsList.OfType<Bees>().Single();
            foreach (string name in new[] { "stonehenge_part_1_broken", "magic_tree", "beehive_1_destroy", "Fishnet_broken", "TowerCE", "ship_0" }) Run("click " + name);
            Run("wait 25");
            // A path such as "Tower(Clone)/Signal" names a child under its parent, so these checks
            // also cover the effect children that restoring turns on.
            foreach (string name in new[] { "stonehenge_part_1_norm", "beehive_1", "Fishnet", "ship_done", "Tower(Clone)/Signal", "Beehives(Clone)/Honey" })
                Assert.NotNull(GameHost.FindActive(name));
            Assert.True(ObjectsManager.I.objectsList.OfType<MagicTree>().Single().isRestore);
            // Assert.True with == rather than Assert.Null, because only Unity's overloaded
            // equality reports a destroyed component as null.
            Assert.True(bees == null);
            Assert.All(new[] { 47, 32, 33, 50, 49, 35 }, t => Assert.Equal(1, Goal(t)));
        }

        [Fact]
        public void Landmarks_StatueAndCastle()
        {
            PlayLevel(6);
            Castle castle = ObjectsManager.I.objectsList.OfType<Castle>().Single();
            // The castle's renderer stays off until it is restored.
            Assert.False(castle.GetComponent<Renderer>().enabled);
            Run("click statue_broken", "click castle", "wait 20");
            Assert.NotNull(GameHost.FindActive("statue"));
            Assert.NotNull(GameHost.FindActive("Statue(Clone)/Shine"));
            Assert.True(castle.GetComponent<Renderer>().enabled);
            Assert.True(castle.m_Particles.activeSelf);
            Assert.Equal(1, Goal(57));
            Assert.Equal(1, Goal(60));
        }

        [Fact]
        public void Prefabs_EveryObjectOfTheLevelsHasItsOwnClass_AndClonesHaveTheirOwnWorkPoints()
        {
            PlayLevel(6);
            ObjectsManager objects = ObjectsManager.I;
            // GetComponent<BaseObject> returns the attached subclass instance, and IsType checks
            // that it is exactly that class.
            Assert.IsType<MagicTree>(objects.GetPrefab(ObjectType.Obj_MagicTree).GetComponent<BaseObject>());
            Assert.IsType<Hall>(objects.GetPrefab(ObjectType.Obj_Hall).GetComponent<BaseObject>());
            Assert.IsType<Devocote>(objects.GetPrefab(ObjectType.Obj_devocote02).GetComponent<BaseObject>());
            var farms = objects.objectsList.OfType<Farm>().ToList();
            // Each farm clone has its own work point objects, and each visual point is parented to
            // its own farm's transform.
            Assert.NotSame(farms[0].workPoints[0], farms[1].workPoints[0]);
            Assert.Same(farms[1].transform, farms[1].workPoints[0].visualPoint.parent);
        }

        /// The stand-in's 3D triggers: a collider's object hears OnTriggerEnter/Exit when it comes into another's box and leaves it.
        class Listener : MonoBehaviour
        {
            public int entered, exited;
            void OnTriggerEnter(Collider other) { entered++; }
            void OnTriggerExit(Collider other) { exited++; }
        }

        [Fact]
        public void Triggers_EnterOnceWhenInsideABox_ExitWhenLeaving()
        {
            // Reset clears the runtime, so only the two objects made below take part.
            Runtime.Reset();
            var box = new GameObject("Box").AddComponent<BoxCollider>();
            var listener = new GameObject("Walker").AddComponent<Listener>();
            listener.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
            listener.transform.position = new Vector3(200f, 0f, 0f);
            // A first step with the walker far away sets the starting state with no enter raised.
            Runtime.Run(0.1f);
            listener.transform.position = new Vector3(10f, 0f, 0f);
            // One step after moving close must raise exactly one enter.
            Runtime.Run(0.1f);
            Assert.Equal(1, listener.entered);
            listener.transform.position = new Vector3(200f, 0f, 0f);
            // Moving away again raises one exit and no second enter.
            Runtime.Run(0.1f);
            Assert.Equal(new[] { 1, 1 }, new[] { listener.entered, listener.exited });
        }
    }
}
