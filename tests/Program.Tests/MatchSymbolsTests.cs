/*
 * Plays MatchSymbols by reading the last "form to click: " log line and clicking objects by that
 * name. The winning test clicks the asked form four times in each of four rounds. The losing test
 * clicks three forms other than the asked one, repeating the first, and expects the fourth click
 * to end the game.
 */
using System.Linq;
using Play;
using Xunit;

public class MatchSymbolsTests
{
    /// <summary>
    /// The forms that wrong choices are taken from.
    /// </summary>
    private static readonly string[] Forms = { "circle", "square", "triangle", "star" };

    /// <summary>The form the voice asked for last, as the log prints it.</summary>
    private static string Asked(Player player) =>
        player.Output.Last(l => l.Contains("form to click: ")).Split("form to click: ")[1];

    [Fact]
    public void ClickingEveryNamedFormWins()
    {
        Player player = new Player("MatchSymbols", 1);
        for (int form = 0; form < 4; form++)
        {
            string asked = Asked(player);
            // ClickObject is called four times with the same name each round.
            for (int shape = 0; shape < 4; shape++) player.ClickObject(asked);
            Assert.False(player.Saw("die:"));
        }
        player.Run("wait 2");
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongShapesCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("MatchSymbols", 1);
        // Nothing has been clicked yet, so every call to Asked returns the same form.
        string[] wrong = Forms.Where(f => f != Asked(player)).ToArray();
        player.ClickObject(wrong[0]);
        player.ClickObject(wrong[0]);
        player.ClickObject(wrong[1]);
        Assert.False(player.Saw("die:"));
        player.ClickObject(wrong[2]);
        Assert.True(player.Saw("die: BAD"));
    }
}
