/*
 * Plays CakeBuilderGame by clicking the active Base objects in order of the child index each
 * shows, from 4 down to 0. Between layers it answers the spread prompt, then places a cherry and
 * presses Done. The second test clicks bases from index 0 upward and expects three such clicks to
 * end the game with die: BAD.
 */
using System.Linq;
using EduUtils.Visual;
using Play;
using UnityStandIn;
using Xunit;

public class CakeBuilderGameTests
{
    private static ObjectSequence BaseShowing(int index) =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy && o.name.StartsWith("Base"))
            .Select(o => o.GetComponent<ObjectSequence>()).First(s => s.CurrentChildIndex == index);

    [Fact]
    public void StackingTheCakeThenDecoratingItWins()
    {
        Player player = new Player("CakeBuilderGame", 1);
        player.Run("wait 1");
        for (int index = 4; index >= 0; index--)
        {
            player.ClickObject(BaseShowing(index).name);
            player.Run("wait 0.5");
            if (index == 0) break;
            string asked = player.Output.Last(l => l.Contains("sound spread"));
            // The object to click is named by the single character right after "spread" in the
            // latest spread sound line; 6 is the length of "spread".
            player.ClickObject(asked.Substring(asked.IndexOf("spread") + 6, 1));
            player.Run("wait 0.5");
        }
        Assert.True(player.Saw("Level completed!"));
        player.Run("wait 3");
        player.ClickObject("Done");
        // Pressing Done before any decoration ends nothing. Only after the cherry is placed at (1,
        // -0.5) does Done give the win.
        Assert.False(player.Saw("die:"));
        player.ClickObject("Cherry");
        player.Click(new UnityEngine.Vector3(1, -0.5f, 0));
        player.ClickObject("Done");
        Assert.True(player.Saw("die: GOOD"));
        Assert.False(player.Saw("sound bad"));
    }

    [Fact]
    public void WrongBasesLoseTheLives()
    {
        Player player = new Player("CakeBuilderGame", 1);
        player.Run("wait 1");
        for (int i = 0; i < 3; i++)
        {
            Assert.False(player.Saw("die:"));
            player.ClickObject(BaseShowing(i).name);
            player.Run("wait 0.5");
        }
        Assert.True(player.Saw("die: BAD"));
    }
}
