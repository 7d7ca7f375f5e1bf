/*
 * Checks, on level 1, the lookups that level jobs rely on: which action a map object offers, the
 * costs, rewards and times read from the config, and how goal counters react to destroyed objects,
 * created buildings and resource gains. Each test loads the level through PlayLevel with
 * pressStart false. The start panels therefore stay open and the clock stays stopped, and the
 * tests query the managers directly instead of clicking.
 */
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The rules the level jobs rest on, checked on the objects of level 1.
    public class LevelRulesTests : HostTest
    {
        /// <summary>
        /// Returns the first object of the given type in level 1's object list. First throws if
        /// there is none, so a missing object fails the test at once.
        /// </summary>
        static BaseObject Object(ObjectType type) { return ObjectsManager.I.objectsList.First(o => o.ObjectType == type); }

        [Fact]
        public void AvailableAction_FollowsTheObjectAndItsTier()
        {
            // With the clock stopped, no unit can change an object's state between the calls
            // below.
            PlayLevel(1, pressStart: false);
            Assert.Equal(ActionType.Act_Obst_Remove, GameLogicManager.I.GetAvailableAction(Object(ObjectType.Obst_Stone01), false));
            Assert.Equal(ActionType.Act_Res_Take, GameLogicManager.I.GetAvailableAction(Object(ObjectType.Res_Food), false));
            Assert.Equal(ActionType.Act_Obj_Build, GameLogicManager.I.GetAvailableAction(Object(ObjectType.Obj_BuildingPlace), false));
            Assert.Equal(ActionType.Act_None, GameLogicManager.I.GetAvailableAction(Object(ObjectType.Obj_House01), false));
            // Setting the stone's passive action to its own remove action shows that the lookup
            // reads the object's current state, not only its type.
            Object(ObjectType.Obst_Stone01).currentAction_passive = ActionType.Act_Obst_Remove;
            Assert.Equal(ActionType.Act_None, GameLogicManager.I.GetAvailableAction(Object(ObjectType.Obst_Stone01), false));
        }

        [Fact]
        public void CostsRewardsAndTimes_ComeFromTheConfig()
        {
            PlayLevel(1, pressStart: false);
            // Stone02's removal costs 6 food and 2 workers. The tuple comparison checks both
            // fields in one assert.
            ResourcesAmount cost = ObjectsDataManager.I.GetObstRemoveCost(ObjectType.Obst_Stone02);
            Assert.Equal((6, 2), (cost.food, cost.worker));
            Assert.Equal(5, ObjectsDataManager.I.GetReward(ObjectType.Res_Food, ActionType.Act_Res_Take).food);
            Assert.Equal(3, ObjectsDataManager.I.GetReward(ObjectType.Obst_Stone01, ActionType.Act_Obst_Remove).stone);
            Assert.Equal(10, ObjectsDataManager.I.GetBuildingCost(ObjectType.Obj_Mill01).wood);
            Assert.Equal(2, ObjectsDataManager.I.GetReward(ObjectType.Obj_House02, ActionType.Act_Obj_Build).worker);
            Assert.Equal(10, ObjectsDataManager.I.GetProductionTime(ObjectType.Obj_Mill01));
            Assert.Equal(3, ObjectsDataManager.I.GetActionTime(ObjectType.Obst_Stone01, ActionType.Act_Obst_Remove));
        }

        [Fact]
        public void Goals_CountHigherTiersAsTheFirstAndStockAsItChanges()
        {
            PlayLevel(1, pressStart: false);
            // A second-tier stone, made outside the level, is passed to the destroy hook. Goal 2
            // (index 1) counts it as one removal.
            var stone02 = new GameObject("stone").AddComponent<Obstacle>();
            stone02.ObjectType = ObjectType.Obst_Stone02;
            GameLogicManager.I.BeforeObjectDestroyed(stone02);
            Assert.Equal(1, TaskManager.I.taskHaveAmount[1]);
            // A sawmill passed to the create hook leaves goal 3 (index 2) at zero, so that goal
            // does not count this building.
            var mill = new GameObject("mill").AddComponent<BaseMapObject>();
            mill.ObjectType = ObjectType.Obj_Sawmill01;
            GameLogicManager.I.AfterObjectCreated(mill);
            Assert.Equal(0, TaskManager.I.taskHaveAmount[2]);
            // Goal 1 follows the food stock rather than counting gathered amounts: the 10 food at
            // start plus 3 gives 13 at once.
            Player.I.AddResources(new ResourcesAmount { food = 3 });
            Assert.Equal(13, TaskManager.I.taskHaveAmount[0]);
        }
    }
}
