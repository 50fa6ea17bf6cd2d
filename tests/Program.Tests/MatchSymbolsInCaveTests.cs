/*
 * Plays MatchSymbolsInCave through the scene's ObjectSequence components, whose CurrentChildIndex
 * tells which symbol each one shows. The winning test groups the six symbols by that index and
 * clicks each group in turn. The losing test clicks one mismatched pair three times and expects
 * the third to end the game.
 */
using System.Linq;
using EduUtils.Visual;
using Play;
using UnityStandIn;
using Xunit;

public class MatchSymbolsInCaveTests
{
    /// <summary>
    /// Every scene object with an ObjectSequence counts here, active or not.
    /// </summary>
    private static ObjectSequence[] Symbols() =>
        Engine.SceneObjects.Select(o => o.GetComponent<ObjectSequence>()).Where(s => s != null).ToArray();

    [Fact]
    public void MatchingEveryPairWins()
    {
        Player player = new Player("MatchSymbolsInCave", 1);
        player.Run("wait 3");
        ObjectSequence[] symbols = Symbols();
        Assert.Equal(6, symbols.Length);
        // Symbols with the same index form a pair that is clicked together.
        foreach (var pair in symbols.GroupBy(s => s.CurrentChildIndex))
        {
            foreach (ObjectSequence symbol in pair) player.Click(symbol.transform.position);
            player.Run("wait 1");
        }
        player.Run("wait 3");
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongPairsCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("MatchSymbolsInCave", 1);
        player.Run("wait 3");
        ObjectSequence[] symbols = Symbols();
        ObjectSequence first = symbols[0];
        // The first symbol showing a different index from the first one.
        ObjectSequence other = symbols.First(s => s.CurrentChildIndex != first.CurrentChildIndex);
        for (int i = 0; i < 2; i++)
        {
            player.Click(first.transform.position);
            player.Click(other.transform.position);
        }
        // Two wrong pairs must still leave the game running.
        Assert.False(player.Saw("die:"));
        player.Click(first.transform.position);
        player.Click(other.transform.position);
        Assert.True(player.Saw("die: BAD"));
    }
}
