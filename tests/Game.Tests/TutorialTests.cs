/*
 * Plays the tutorials of levels 2 to 18 through the host with tutorials on. The tests check which
 * tip shows after each command, whether the UI blocker keeps clicks off the map, and how the
 * TutorialSwitch hides a tutorial or restarts the level with it. Tutorial reads the manager's
 * private implementation field, Shown reduces it to the name of the visible step, and Steps
 * collects the sequence of tips that a list of commands passes through.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The tutorials of levels 2..18 played through the Game_temp scene and the shipped levels: each runs step by step on its
    /// level when the profile has tutorials on, and the TutorialSwitch hides it or brings it back.
    public class TutorialTests : HostTest
    {
        /// <summary>
        /// The implementation field is private, so it is read by name through SceneKit; it is null
        /// when the level has no tutorial.
        /// </summary>
        static TutorialImplementation Tutorial { get { return (TutorialImplementation)SceneKit.Get(TutorialsManager.I, "implementation"); } }

        /// The name of the tip shown, or "-" when none is.
        static string Shown
        {
            get
            {
                // A missing or hidden tutorial counts as no tip.
                if (Tutorial == null || !Tutorial.gameObject.activeInHierarchy) return "-";
                // The first active child whose name starts with "Step" names the tip; if none is
                // active, the result is also "-".
                return Tutorial.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf && t.name.StartsWith("Step"))?.name ?? "-";
            }
        }

        static bool Blocked { get { return GameHost.FindActive("UIBlocker") != null; } }

        /// Runs each command, none of them kept off by the blocker, and notes the tip shown after it.
        List<string> Steps(params string[] commands)
        {
            // The tip before any command is always the first entry.
            var shown = new List<string> { Shown };
            foreach (string c in commands)
            {
                // Run's reply marks a click kept off by the blocker or the windows' shadow with
                // "behind", as in "obst_swamp01 is behind the UI blocker".
                Assert.DoesNotContain("behind", Run(c));   // each click is taken
                // Only changes are added, so a command that leaves the tip as it was adds nothing;
                // on level 3 the three commands give "Step1 Step2 Step3 -", with Step1 recorded
                // before the first command.
                if (Shown != shown.Last()) shown.Add(Shown);
            }
            return shown;
        }

        [Theory]
        [InlineData(2, "click Step1/Ok|click Step2/Ok|click obst_swamp01|wait 5|click obst_pit01|wait 5|click obst_bridge01_left_broken|wait 6|click Step3/Ok", "Step1 Step2 - Step3 -")]
        [InlineData(3, "click Step1/Ok|click HiddenButton|click Step3/Ok", "Step1 Step2 Step3 -")]
        [InlineData(4, "click Step1/Hand|wait 1|click Step2/Hand|click Step3/Hand|click Step4/Ok", "Step1 Step2 Step3 Step4 -")]
        [InlineData(5, "click Step1/Ok|click HiddenButton|click Step3/Ok", "Step1 Step2 Step3 -")]
        [InlineData(6, "click Step1/Hand|click Step2/Ok|wait 10|click Step3/Hand|click Step4/Ok", "Step1 Step2 - Step3 Step4 -")]
        [InlineData(7, "wait 1|click MovementSpeed|click Step2/Hand|click Step3/Ok", "Step1 Step2 Step3 -")]
        [InlineData(9, "click Step1/Hand1|click Step1/Hand2|click Step1/Hand3|click Step2/Hand|click Step3/Ok", "Step1 Step2 Step3 -")]
        [InlineData(10, "click Step1/Hand|click Step1/Hand|wait 6|click Step2/Ok", "Step1 - Step2 -")]
        [InlineData(11, "click Step1/Ok|click Step2/Ok|click sleepyhead|wait 15|click Step3/Ok", "Step1 Step2 - Step3 -")]
        [InlineData(12, "click obst_stone01|wait 6|click Tip/Ok|click gremlin|wait 10", "Step1 -")]
        [InlineData(16, "click Step1/Ok|click Step2/Ok|click obst_stone01|wait 6|click Step3/Ok|click Step4/Ok", "Step1 Step2 - Step3 Step4 -")]
        [InlineData(18, "click Step1/Ok|click HiddenButton|click Step3/Ok", "Step1 Step2 Step3 -")]
        public void EachTutorial_RunsOnItsLevelStepByStep_AndEnds(int level, string commands, string steps)
        {
            PlayLevel(level, true);
            // Level 2 gives "Tutorial02(Clone)", since the number is padded to two digits.
            Assert.Equal("Tutorial" + level.ToString("00") + "(Clone)", Tutorial.name);
            Assert.NotNull(GameHost.FindActive("TutorialSwitch"));
            // Commands are split at '|', and the recorded tips are joined with spaces to compare
            // with the expected sequence.
            Assert.Equal(steps, string.Join(" ", Steps(commands.Split('|'))));
            // At the end the tutorial object is inactive and the blocker is gone.
            Assert.False(Tutorial.gameObject.activeSelf);
            Assert.False(Blocked);
        }

        [Fact]
        public void Tutorial02_WaitsForTheBridge_AndAMistakeOnTheWayChangesNothing()
        {
            PlayLevel(2, true);
            // The blocker is up from the start of level 2's tutorial.
            Assert.True(Blocked);
            Run("click Step1/Ok", "click market_hall", "click Step2/Ok");   // the hall is out of reach yet
            // Clicking the unreachable hall on the way neither shows a tip nor brings the blocker
            // back.
            Assert.Equal("-", Shown);
            Assert.False(Blocked);
            Run("click obst_swamp01", "wait 5", "click obst_pit01", "wait 5");
            Assert.Equal("-", Shown);                                      // a swamp and a pit are no bridge
            Run("click obst_bridge01_left_broken", "wait 6");
            Assert.Equal("Step3", Shown);
            Assert.Equal("The bridge stands! The market hall is in reach now.", TextOf("Step3/Text"));
        }

        [Fact]
        public void Click_TheBlockerKeepsItOffTheMapAndTheShadowOffAllButTheWindows()
        {
            PlayLevel(2, true);
            Assert.Equal("obst_swamp01 is behind the UI blocker", Run("click obst_swamp01"));
            // The blocked click queues no action.
            Assert.Empty(ActionsQueueManager.I.actionsQueue);
            Run("click Step1/Ok", "click Pause");
            // With the pause window open, its shadow keeps the switch from being clicked, so no
            // ConfirmPanel opens.
            Assert.Equal("TutorialSwitch is behind the windows' shadow", Run("click TutorialSwitch"));
            Assert.Null(GameHost.FindActive("ConfirmPanel"));
        }

        [Fact]
        public void Tutorial04_FreezesTimeOnceTheWorkerIsOut_AndTheDequeuedOrderIsRefunded()
        {
            PlayLevel(4, true);
            Run("click Step1/Hand", "wait 1");
            // One second after the Step1 click, the tutorial holds game time at scale 0.
            Assert.Equal(0f, AppTimer.I.gameTimeScale);
            var before = new ResourcesAmount(Player.I.ResourcesHave);
            Run("click Step2/Hand");
            Assert.Single(ActionsQueueManager.I.actionsQueue);              // the only worker is busy: the house waits
            // The house order waits in the queue, and its 15 wood is already paid.
            Assert.Equal(before.wood - 15, Player.I.ResourcesHave.wood);
            Run("click Step3/Hand");
            Assert.Empty(ActionsQueueManager.I.actionsQueue);
            // Step3 takes the order off the queue and refunds food and wood, and time runs again.
            Assert.Equal(new[] { before.food, before.wood }, new[] { Player.I.ResourcesHave.food, Player.I.ResourcesHave.wood });
            Assert.Equal(1f, AppTimer.I.gameTimeScale);
        }

        [Fact]
        public void HiddenButton_OnlyItsObjectMovesTheStepOn_AClickElsewhereChangesNothing()
        {
            PlayLevel(18, true);
            Run("click Step1/Ok", "click Step2/Ok", "click res_food", "wait 3");
            Assert.Equal("Step2", Shown);
            // A resource click and waiting keep Step2 and the blocker in place.
            Assert.True(Blocked);
            float progress = Find<tk2dUIProgressBar>("TimerPanel/Progress").Value;
            Run("click HiddenButton");
            Assert.Equal("Step3", Shown);
            // HiddenButton both moves the tutorial to Step3 and raises the timer bar.
            Assert.True(Find<tk2dUIProgressBar>("TimerPanel/Progress").Value > progress);   // the hidden object winds the clock back
        }

        [Fact]
        public void Tutorial16_TheGremlinTipComesAfterTheCurrentStep_AndEasyModeDropsTheClickStep()
        {
            PlayLevel(16, true);
            // Unlike level 2, level 16 starts without the blocker.
            Assert.False(Blocked);
            Assert.Equal("Step1 Step2 - Step3 Step4 -", string.Join(" ", Steps("click Step1/Ok", "click Step2/Ok", "click obst_stone01", "wait 6", "click Step3/Ok", "click Step4/Ok")));
            // A second PlayLevel starts the level again, now in Easy mode, where Step2 is left
            // out.
            PlayLevel(16, true, Mode.Easy);
            Assert.Equal("Step1 - Step3 Step4 -", string.Join(" ", Steps("click Step1/Ok", "click obst_stone01", "wait 6", "click Step3/Ok", "click Step4/Ok")));
        }

        [Fact]
        public void Switch_OffHidesTheTutorialForGood_OnRestartsTheLevelWithIt()
        {
            PlayLevel(2, true);
            Run("click Step1/Ok", "click TutorialSwitch");
            Assert.Equal("Switch the tutorial off?", TextOf("ConfirmPanel/Body"));
            Run("click ConfirmPanel/Yes");
            // Confirming switches tutorials off in the profile, hides the tip and the blocker, and
            // changes the label to "Tutorial on".
            Assert.False(Player.I.TutorialEnabled);
            Assert.Equal("-", Shown);
            Assert.False(Blocked);
            Assert.Equal("Tutorial on", TextOf("TutorialSwitch/Label"));
            Run("click obst_swamp01", "wait 5", "click obst_pit01", "wait 5", "click obst_bridge01_left_broken", "wait 6");
            Assert.Equal("-", Shown);                                      // the awaited bridge brings no tip back
            Assert.False(Blocked);
            // Switching on again asks for the same confirmation and restarts the level, which
            // shows the StartPanel.
            Run("click TutorialSwitch", "click ConfirmPanel/Yes", "wait 3");
            Assert.NotNull(GameHost.FindActive("StartPanel"));
            Run("click StartPanel/Ok", "wait 2", "click StartMessage/Ok");
            Assert.Equal("Step1", Shown);
            // After the restart the swamp obstacle is on the map again, so the level was reloaded
            // together with the tutorial.
            Assert.Contains("obst_swamp01", ObjectsManager.I.objectsList.Select(o => o.spriteObject.SpriteName));
        }

        [Fact]
        public void Switch_OffBeforeTheGremlinComes_TheGremlinBringsNoTipAndNoBlocker()
        {
            PlayLevel(16, true);
            Run("click TutorialSwitch", "click ConfirmPanel/Yes", "click obst_stone01", "wait 6");
            Assert.NotEmpty(Object.FindObjectsOfType<Gremlin>());
            Assert.Equal("-", Shown);
            // Once the switch is off, the gremlin brings no arrow and no blocker.
            Assert.Null(GameHost.FindActive("Arrow"));
            Assert.False(Blocked);
        }

        [Fact]
        public void Switch_OffWhileTutorial04HoldsTheTime_LetsTheTimeRunAgain()
        {
            PlayLevel(4, true);
            Run("click Step1/Hand", "wait 1", "click TutorialSwitch", "click ConfirmPanel/Yes");
            Assert.Equal("-", Shown);
            // The time freeze ends together with the tutorial.
            Assert.Equal(1f, AppTimer.I.gameTimeScale);
        }

        [Fact]
        public void Launch_ResetsTheCamera_AlsoAfterTheSwitchRestartedTheLevel()
        {
            PlayLevel(2, tutorials: false);
            Run("click TutorialSwitch", "click ConfirmPanel/Yes", "wait 3", "click StartPanel/Ok", "wait 2");
            // The zoom is changed after the restart but before the start message is confirmed, so
            // the launch must set it back to 1.
            Object.FindObjectOfType<tk2dCamera>().ZoomFactor = 2f;
            Run("click StartMessage/Ok");
            Assert.Equal("Step1", Shown);
            Assert.Equal(1f, Object.FindObjectOfType<tk2dCamera>().ZoomFactor);
        }

        [Fact]
        public void NoTutorial_OnALevelWithoutOne_OrWhenTheProfileHasThemOff()
        {
            PlayLevel(1, true);
            // Level 1 has no tutorial and shows no switch.
            Assert.Null(Tutorial);
            Assert.Null(GameHost.FindActive("TutorialSwitch"));
            PlayLevel(12, tutorials: false);
            Assert.Null(Tutorial);
            // With tutorials off in the profile, level 12 loads none but still shows the switch,
            // offering to turn them on.
            Assert.Equal("Tutorial on", TextOf("TutorialSwitch/Label"));
        }
    }
}
