/*
 * Plays SaladBuilderGame by reading the ingredients asked for by the shown salad's active
 * EmptyIngredient slots and clicking objects named "Table" plus each SaladElement. The winning
 * test builds three salads and checks the completion lines after each one. The losing test clicks
 * ingredients the salad does not ask for.
 */
using System.Linq;
using Play;
using UnityStandIn;
using Xunit;

public class SaladBuilderGameTests
{
    /// <summary>What the shown salad's slots ask for.</summary>
    private static SaladElement[] Wanted() =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<EmptyIngredient>())
            .Where(e => e != null).Select(e => e.Ingredient).ToArray();

    [Fact]
    public void MakingEverySaladWins()
    {
        Player player = new Player("SaladBuilderGame", 1);
        for (int salad = 0; salad < 3; salad++)
        {
            player.Run("wait 1");
            foreach (SaladElement element in Wanted()) player.ClickObject("Table" + element);
            // The completion line count must equal the number of salads built so far.
            Assert.Equal(salad + 1, player.Output.Count(l => l.Contains("Salad is completed!")));
            player.Run("wait 3");
        }
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongIngredientsLoseTheLives()
    {
        Player player = new Player("SaladBuilderGame", 1);
        player.Run("wait 1");
        // The first three SaladElement values, in declaration order, that the shown salad does not
        // ask for.
        SaladElement[] wrong = System.Enum.GetValues<SaladElement>().Except(Wanted()).Take(3).ToArray();
        player.ClickObject("Table" + wrong[0]);
        player.ClickObject("Table" + wrong[1]);
        // Three wrong clicks, one of them a repeat, still leave the game running; the fourth ends
        // it.
        player.ClickObject("Table" + wrong[1]);
        Assert.False(player.Saw("die:"));
        player.ClickObject("Table" + wrong[2]);
        Assert.True(player.Saw("die: BAD"));
    }
}
