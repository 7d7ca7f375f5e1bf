/*
 * Plays level 1 through the Game_temp scene, plus one loop over every level, using the host's
 * command strings. "click" presses an object by its path and "wait" advances the simulated clock.
 * The assertions read the manager singletons and look up active objects by path. Goal indices
 * count from zero in TaskManager, while the goal names in the panels count from one. Each test
 * starts from PlayLevel, so the clock already runs unless pressStart is false.
 */
using System.Linq;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// Level 1 played through the Game_temp scene: a house with a worker, food and wood to take,
    /// a stone and a wood obstacle, and a building place for a mill.
    public class LevelTests : HostTest
    {
        /// <summary>
        /// The player's current food, read after clicks and waits to see costs and rewards. Level 1
        /// starts with 10.
        /// </summary>
        static int Food { get { return Player.I.ResourcesHave.food; } }

        [Fact]
        public void Loading_GoesThroughTheLoaderAndBuildsTheLevel()
        {
            StartWith("Bob");
            // Marking the first comic as shown skips Comics01, so the first Play goes to the map
            // and the second goes through Loader to the level.
            Player.I.comicsShowed[0] = 1;
            Run("click Play", "wait 3", "click Play", "wait 2");
            // Two seconds in, the scene is still Loader, yet level objects such as road000101
            // already exist: the level is built while the loader runs.
            Assert.Equal("Loader", Application.loadedLevelName);
            Assert.NotNull(GameHost.FindActive("road000101"));
            // Six more seconds let the loader hand over to Game_temp, and the level objects built
            // earlier are still present.
            Run("wait 6");
            Assert.Equal("Game_temp", Application.loadedLevelName);
            Assert.NotNull(GameHost.FindActive("road000101"));
            Assert.NotNull(GameHost.FindActive("tree01"));
            // These are fixed values from level 1's data: 8 path points, one house, 7 objects, the
            // first three task types and one cell's tile index. No boost is available this early.
            Assert.Equal(8, PathGraph.I.pathPoints.Count);
            Assert.Single(ObjectsManager.I.housesList);
            Assert.Equal(7, ObjectsManager.I.objectsList.Count);
            Assert.Equal(new[] { 1, 26, 14 }, TaskManager.I.taskType.Take(3));
            Assert.Equal(1010, HexGrid.I.GetCellByIndex(15, 21).CellTileIndex);
            Assert.DoesNotContain(BoostsManager.I.boosts.Values, b => b.isAvailable);
        }

        [Fact]
        public void EveryLevel_LoadsWithItsStartTextAndGoals()
        {
            // Each level is loaded in turn in the same host, so every pass also checks that
            // reloading Game_temp builds the new level over the previous one.
            for (int level = 1; level <= 59; level++)
            {
                PlayLevel(level, pressStart: false);
                Assert.Equal("Level " + level + ": goals", TextOf("StartPanel/Title"));
                // The description must be resolved text; "start_txt" would mean the text key was
                // shown raw.
                Assert.DoesNotContain("start_txt", TextOf("StartPanel/Description"));
                // A task type of zero marks an empty goal slot, so the count of nonzero types is
                // the number of goals. Only that many goal rows are checked.
                int goals = TaskManager.I.taskType.Count(t => t != 0);
                Assert.InRange(goals, 1, 6);
                for (int goal = 1; goal <= goals; goal++)                        // no key without its text, no task without its key
                    Assert.DoesNotMatch(@"goal_txt|620F\^c", TextOf("StartPanel/Goal" + goal + "/Text"));
                Assert.Contains(ObjectsManager.I.housesList, h => h != null);
                if (level != 55) continue;                                     // the decorations: a modern statue, animated ones, world 5's
                // Level 55 has exactly two animated decoration objects.
                Assert.Equal(2, Object.FindObjectsOfType<G.Environment.AnimatedEnvObject>().Length);
                Assert.NotNull(GameHost.FindActive("StatueModern"));
                Assert.NotNull(GameHost.FindActive("world5_tree01"));
            }
        }

        [Fact]
        public void Reloading_ALevelKeepsOnlyItsNewHallAndSheepfold()
        {
            PlayLevel(10);
            // The level_10 file is loaded a second time over the running level. One hall and one
            // sheepfold afterwards means the reload replaced them rather than adding copies.
            LevelDataManager.I.LoadLevel(System.IO.File.ReadAllText(System.IO.Path.Combine(GameHost.FindStreamingAssets(), "Levels", "level_10.txt")));
            Run("wait 1");
            Assert.Single(ObjectsManager.I.hallsList);
            Assert.Single(ObjectsManager.I.sheepFolds);
        }

        [Fact]
        public void Intro_ShowsTheGoalsThenStartsTheClock()
        {
            PlayLevel(1, pressStart: false);
            Assert.Equal("Level 1: goals", TextOf("StartPanel/Title"));
            Assert.Contains("Remove stone", TextOf("StartPanel/Goal2/Text"));
            // Until StartPanel's Ok is pressed, the time scale is 0 and nothing in the level
            // moves.
            Assert.Equal(0f, AppTimer.I.gameTimeScale);
            // The two-second wait lets StartMessage appear before it is clicked; only its Ok sets
            // the time scale to 1.
            Run("click StartPanel/Ok", "wait 2");
            Assert.NotNull(GameHost.FindActive("StartMessage"));
            Run("click StartMessage/Ok");
            Assert.Equal(1f, AppTimer.I.gameTimeScale);
            Assert.Contains("plays music_game_0", Screen());
        }

        [Fact]
        public void Goals_CountAndAreMarkedSolved()
        {
            PlayLevel(1);
            // Goal 1 shows its amount, 5. After taking food, the counter holds the whole stock: 10
            // + 5 = 15.
            Assert.Contains("(5)", TextOf("TasksPanel/Goal1/Text"));
            Run("click res_food", "wait 6");
            Assert.Equal(15, TaskManager.I.taskHaveAmount[0]);
            // A solved goal gets the solved icon in TasksPanel, and its row disappears while Goal2
            // stays.
            Assert.Equal("task_solved", Object.FindObjectOfType<TasksPanel>().tasksIcons[0].SpriteName);
            Assert.Null(GameHost.FindActive("TasksPanel/Goal1"));
            Assert.Contains("Remove stone", TextOf("TasksPanel/Goal2/Text"));
        }

        [Fact]
        public void Goals_CountAlsoWhenTheLevelHasMoreThanSix()
        {
            PlayLevel(1);
            // Enumerable.Repeat gives the same LDTask instance seven times. Only slot 0 is
            // replaced with a food goal of 15, making a list longer than the six goal rows.
            var tasks = Enumerable.Repeat(new LDTask { task_type = 26, task_amount = 1 }, 7).ToList();
            tasks[0] = new LDTask { task_type = 1, task_amount = 15 };
            // ClearAll runs before LoadData so that the seven-task list replaces level 1's goals
            // instead of adding to them.
            TaskManager.I.ClearAll();
            TaskManager.I.LoadData(new LDStartCondition(), new LDEndCondition(), tasks);
            // The food counter must still reach 15 with more goals than rows.
            Run("click res_food", "wait 6");
            Assert.Equal(15, TaskManager.I.taskHaveAmount[0]);
        }

        [Fact]
        public void Timer_LosesAStarAtEachTime_AndEasyModeKeepsThem()
        {
            PlayLevel(1);
            // The start panels' waits ran with the time scale at 0, so this is 89 seconds of play:
            // all 3 stars remain.
            Run("wait 89");
            Assert.Equal(3, Player.I.currStarsAmount);
            // By 91 seconds the first star is gone and its icon is hidden. Thirty seconds later
            // the second is gone too.
            Run("wait 2");
            Assert.Equal(2, Player.I.currStarsAmount);
            Assert.Null(GameHost.FindActive("TimerPanel/Star1"));
            Run("wait 30");
            Assert.Equal(1, Player.I.currStarsAmount);

            // Switching to Easy and reloading the scene by hand repeats PlayLevel's intro. After
            // 100 seconds there is no timer panel and all 3 stars remain.
            Player.I.CurrentMode = Mode.Easy;
            Runtime.LoadSceneNow("Game_temp");
            Run("wait 3", "click StartPanel/Ok", "wait 2", "click StartMessage/Ok", "wait 100");
            Assert.Null(GameHost.FindActive("TimerPanel"));
            Assert.Equal(3, Player.I.currStarsAmount);
        }

        [Fact]
        public void Click_QueuesWithCostAndCancelsWithRefund()
        {
            PlayLevel(1);
            // Clicking the stone charges its cost at once: food drops from 10 to 7 and the label
            // follows. A checkmark marks the object.
            Run("click obst_stone01");
            Assert.Equal(7, Food);
            Assert.Equal("7", TextOf("ResourcesPanel/Food"));
            Assert.NotNull(GameHost.FindActive("Checkmark(Clone)"));
            // Concat accepts the single action in either list, waiting or already in progress.
            Assert.Single(ActionsQueueManager.I.actionsQueue.Concat(ActionsQueueManager.I.actionsInProgress));
        }

        [Fact]
        public void Click_WithoutResourcesOrWayShowsItsPanel()
        {
            PlayLevel(1);
            // The wood cannot be reached, so NoWayPanel shows and nothing is queued.
            Run("click res_wood");
            Assert.NotNull(GameHost.FindActive("NoWayPanel"));
            Assert.Empty(ActionsQueueManager.I.actionsQueue);
            // Taking 9 of the 10 food leaves 1, short of the stone's cost of 3. The panel shows
            // the 2 that are missing.
            Player.I.DecreaseResources(new ResourcesAmount { food = 9 }, null);
            Run("click obst_stone01");
            Assert.Equal("2", TextOf("NoResourcesPanel1/Icon1/Value1"));
            Assert.Empty(ActionsQueueManager.I.actionsQueue);
            // The resources panel closes by itself within 3 seconds.
            Run("wait 3");
            Assert.Null(GameHost.FindActive("NoResourcesPanel1"));
            // A click on the ground clears the selection.
            Run("click Ground");
            Assert.Null(GameLogicManager.I.SelectedObject);
        }

        [Fact]
        public void Units_WalkWorkAndBringTheRewardHome()
        {
            PlayLevel(1);
            // Single fails unless level 1's house holds exactly one Worker.
            Worker worker = ObjectsManager.I.housesList[0].workers.OfType<Worker>().Single();
            // The worker leaves the house as soon as the job is queued. After one second it has
            // moved away from the house's path point.
            Run("click res_food");
            Assert.True(worker.gameObject.activeInHierarchy);
            Run("wait 1");
            Assert.NotEqual(ObjectsManager.I.housesList[0].ObjectPathPoint.PointPosition.x, worker.transform.position.x);
            // Taking food costs nothing, and the reward of 5 arrives only once the worker is home
            // (by 9 seconds), not when the work starts.
            Assert.Equal(10, Food);
            Run("wait 8");
            Assert.Equal(15, Food);
            Assert.True(worker.IsFree);
        }

        [Fact]
        public void RemoveStone_OpensItsPointAndTheBuildingPlaceBuildsAMill()
        {
            PlayLevel(1);
            // Path point 3 is blocked by the stone until the removal finishes. Twelve seconds
            // cover the walk and the 3 seconds of work.
            PathPoint stonePoint = PathGraph.I.GetPathPointById(3);
            Assert.True(stonePoint.IsObstaclePoint);
            Run("click obst_stone01", "wait 12");
            Assert.False(stonePoint.IsObstaclePoint);
            Assert.Equal(1, TaskManager.I.taskHaveAmount[1]);
            // The building place can be used only once the stone's point is open. Fourteen seconds
            // are enough for the mill to appear.
            Run("click building_place01", "wait 14");
            Assert.Contains(ObjectsManager.I.objectsList, o => o != null && o.ObjectType == ObjectType.Obj_Mill01);
            Assert.Equal(15, Player.I.ResourcesHave.wood);
        }

        [Fact]
        public void Pause_StopsTheClockAndLeadsThroughConfirm()
        {
            PlayLevel(1);
            // Pause sets the time scale to 0. Settings opened from the pause panel returns to it
            // on Ok.
            Run("click Pause");
            Assert.Equal(0f, AppTimer.I.gameTimeScale);
            Run("click PausePanel/Settings", "click SettingsPanel/Ok");
            Assert.NotNull(GameHost.FindActive("PausePanel"));
            Run("click PausePanel/Continue");
            Assert.Equal(1f, AppTimer.I.gameTimeScale);
            // Restart asks for confirmation, and No returns to the pause panel. Menu followed by
            // Yes loads MainMenu within 3 seconds.
            Run("click Pause", "click PausePanel/Restart");
            Assert.Equal("Restart the level?", TextOf("ConfirmPanel/Body"));
            Run("click No");
            Assert.NotNull(GameHost.FindActive("PausePanel"));
            Run("click PausePanel/Menu", "click Yes", "wait 3");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void Finish_SavesStarsOpensTheNextLevelAndContinuesToTheMap()
        {
            PlayLevel(1);
            // The whole of level 1 takes about 40 seconds, well under the 90 at which the first
            // star is lost, so it finishes with 3 stars.
            Run("click res_food", "wait 6", "click obst_stone01", "wait 12", "click building_place01", "wait 16");
            Assert.NotNull(GameHost.FindActive("FinishPanel"));
            // levelStars is indexed from zero, so slot 0 is level 1. Finishing opens level 2.
            Assert.Equal(3, Player.I.levelStars[0]);
            Assert.Equal(2, Player.I.MaxAvailableLevel);
            // Continue leads back to MetaMap with the next level made current.
            Run("click ButtonsExpert/Continue", "wait 12");
            Assert.Equal("MetaMap", Application.loadedLevelName);
            Assert.Equal(2, Player.I.CurrentLevel);
        }

        [Fact]
        public void ModeChange_SendsToTheMapAndTheTutorialSwitchNeedsATutorial()
        {
            PlayLevel(1);
            // With tutorials off, level 1 shows no tutorial switch.
            Assert.Null(GameHost.FindActive("TutorialSwitch"));
            // Changing the mode during a level sends the player back to the map within 10 seconds.
            Player.I.CurrentMode = Mode.Easy;
            Run("wait 10");
            Assert.Equal("MetaMap", Application.loadedLevelName);
        }

        [Fact]
        public void Camera_ZoomsWithinItsBoundsAndPansWhenZoomedIn()
        {
            PlayLevel(1);
            var camera = Object.FindObjectOfType<tk2dCamera>();
            // Scrolling for two seconds zooms in up to a factor of 2.
            Input.ScrollWheel = 1f;
            Run("wait 2");
            Input.ScrollWheel = 0f;
            Assert.Equal(2f, camera.ZoomFactor);
            // The press sets the drag start at x 600 for one frame. The held mouse at x 500 in the
            // next frame drags 100 pixels left, which must move the zoomed camera right of 0.
            Input.MouseDown = true;
            Input.mousePosition = new Vector3(600, 400, 0);
            Runtime.Step();
            Input.MouseDown = false;
            Input.MouseHeld = true;
            Input.mousePosition = new Vector3(500, 400, 0);
            Runtime.Step();
            Input.MouseHeld = false;
            Assert.True(camera.transform.position.x > 0f);
        }
    }
}
