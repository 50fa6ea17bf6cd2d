/*
 * Plays PandaFoodGame by clicking the spawned bamboo and then a panda. The winning test feeds
 * Panda1 to Panda3 in turn, three times each and 1.9 s apart, then waits out the game. Another
 * test checks that bamboo collected under one Player is absent under a new one. The last test
 * leaves the pandas unfed and expects the BAD end between 49.9 and 50.1 seconds.
 */
using Play;
using UnityStandIn;
using Xunit;

public class PandaFoodGameTests
{
    [Fact]
    public void FeedingEveryPandaThreeTimesSurvivesTheGame()
    {
        Player player = new Player("PandaFoodGame", 1);
        player.Run("wait 2.5");
        for (int feed = 0; feed < 9; feed++)
        {
            player.Run("click Bamboo(Clone)");
            // feed % 3 + 1 cycles through panda numbers 1, 2, 3.
            player.Run("click Panda" + (feed % 3 + 1));
            player.Run("wait 1.9");
        }
        Assert.False(player.Saw("sound bad"));
        player.Run("wait 40");
        Assert.True(player.Saw("die: GOOD"));
        Assert.False(player.Saw("die: BAD"));
        // A panda starving in the scene left running after the win costs no life.
        Engine.Run(20);
        Assert.False(player.Saw("sound bad"));
    }

    [Fact]
    public void BambooCollectedInOneGameIsNotThereInTheNext()
    {
        Player first = new Player("PandaFoodGame", 1);
        first.Run("wait 2.5");
        first.Run("click Bamboo(Clone)");
        Player next = new Player("PandaFoodGame", 1);
        next.Run("click Panda1");
        Assert.True(next.Saw("No bamboo collected!"));
    }

    [Fact]
    public void PandasLeftHungryStarveUntilTheGameIsLost()
    {
        Player player = new Player("PandaFoodGame", 1);
        player.Run("wait 49.9");
        Assert.False(player.Saw("die:"));
        player.Run("wait 0.2");
        Assert.True(player.Saw("die: BAD"));
    }
}
