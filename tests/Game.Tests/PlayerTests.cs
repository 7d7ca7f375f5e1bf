/*
 * Checks that a profile keeps its level progress across a restart, and that changing resources
 * raises the resources event with the player's live totals.
 */
using TimeManagerEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests : HostTest
    {
        [Fact]
        public void GameProgress_IsSavedWithTheProfileAndLevelsOnlyOpen()
        {
            StartWith("Bob");
            Player.I.CurrentLevel = 4;
            Player.I.MaxAvailableLevel = 5;
            // The lower value does not take: after the restart the maximum is still 5, so it only
            // rises.
            Player.I.MaxAvailableLevel = 3;
            Player.I.levelStars[3] = 2;
            Player.I.comicsShowed[0] = 1;
            Player.I.TutorialEnabled = false;
            Player.I.SaveLevelData();
            Assert.False(Player.I.isGameBought);

            // Start is called without a name, and the checks below expect the values saved for
            // Bob.
            Start();
            Assert.Equal(5, Player.I.MaxAvailableLevel);
            Assert.Equal(4, Player.I.CurrentLevel);
            Assert.Equal(2, Player.I.levelStars[3]);
            Assert.Equal(1, Player.I.comicsShowed[0]);
            Assert.False(Player.I.TutorialEnabled);
        }

        [Fact]
        public void Resources_ChangeRaisesTheEvent()
        {
            StartWith("Bob");
            ResourcesAmount seen = null;
            Player.I.event_resourcesAmountChanged += r => seen = r;
            Player.I.AddResources(new ResourcesAmount { food = 10, worker = 2 });
            Player.I.DecreaseResources(new ResourcesAmount { food = 4 }, null);
            // The event hands over the ResourcesHave object itself: 10 - 4 = 6 food, and 2
            // workers.
            Assert.Same(Player.I.ResourcesHave, seen);
            Assert.Equal(6, seen.food);
            Assert.Equal(2, seen.worker);
        }
    }
}
