/*
 * Plays the syllable train game. For each of four words it waits while the word plays, clicks as
 * many wagons as the shown element's syllable count, presses Check and waits for the train,
 * expecting four GOOD lines and a win. The second test loads one wagon too many and expects the
 * third Check, counting the one after Reset, to end the game.
 */
using System.Linq;
using Play;
using UnityStandIn;
using Xunit;

public class TrainSylableCountGameTests
{
    /// <summary>The word asked now: the one shown element.</summary>
    private static CrystalElement Question() =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<CrystalElement>()).First(e => e != null);

    [Fact]
    public void LoadingAWagonASyllableDrivesTheTrainToTheEnd()
    {
        Player player = new Player("TrainSylableCountGame", 1);
        for (int word = 0; word < 4; word++)
        {
            player.Run("wait 1");
            for (int wagon = 1; wagon <= Question().elementSylableCount; wagon++)
            {
                player.Run("click Wagon" + wagon);
                player.Run("wait 1");
            }
            player.Run("click Check");
            player.Run("wait 6");
        }
        // Counts log lines ending in "] GOOD!", one for each word answered right.
        Assert.Equal(4, player.Output.Count(l => l.EndsWith("] GOOD!")));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongCountsCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("TrainSylableCountGame", 1);
        player.Run("click Check"); // while the word plays: ignored
        Assert.False(player.Saw("BAD!"));
        player.Run("wait 1");
        // One more wagon than the syllable count makes the first Check wrong.
        for (int wagon = 1; wagon <= Question().elementSylableCount + 1; wagon++)
        {
            player.Run("click Wagon" + wagon);
            player.Run("wait 1");
        }
        player.Run("click Check");
        player.Run("click Reset");
        player.Run("click Check");
        // After two wrong Checks the game has not ended yet.
        Assert.False(player.Saw("die:"));
        player.Run("click Check");
        Assert.True(player.Saw("die: BAD"));
    }
}
