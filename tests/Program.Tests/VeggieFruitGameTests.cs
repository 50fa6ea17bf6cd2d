/*
 * Plays the veggie game. Named takes the last logged good-item line and finds the active object
 * with the logged name. The win test clicks the top-level object holding that item, then the tube
 * named by the item's parent, for three rounds. The loss test clicks three other slots.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class VeggieFruitGameTests
{
    /// <summary>The item the voice named, as the game logs it (e.g. tomato-1), on screen.</summary>
    private static GameObject Named(Player player)
    {
        string line = player.Output.Last(l => l.Contains("Good veggie or fruit: "));
        // Takes everything after ": ", so a logged tomato-1 yields the name tomato-1.
        string variant = line.Substring(line.IndexOf(": ") + 2);
        return Engine.SceneObjects.First(o => o.activeInHierarchy && o.name == variant);
    }

    [Fact]
    public void ClickingTheNamedItemThenItsColourTubeWins()
    {
        Player player = new Player("VeggieFruitGame", 1);
        player.Run("wait 1");
        for (int round = 0; round < 3; round++)
        {
            GameObject item = Named(player);
            // The part of the parent's name before the first '-' is the colour, giving the tube
            // name.
            string colour = item.transform.parent.name.Split('-')[0];
            player.ClickObject(Player.Path(item).Split('/')[0]);
            player.ClickObject(colour + "Tube");
            Assert.False(player.Saw("die:"));
            // Waits for the next round, whose new log line Named then reads.
            player.Run("wait 4.2");
        }
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongItemsCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("VeggieFruitGame", 1);
        player.Run("wait 1");
        string good = Player.Path(Named(player)).Split('/')[0];
        string[] wrong = { "Slot1", "Slot2", "Slot3", "Slot4", "Slot5" };
        // Clicks the first three slots that are not the named one.
        foreach (string slot in wrong.Where(s => s != good).Take(3)) player.ClickObject(slot);
        Assert.True(player.Saw("die: BAD"));
    }
}
