/*
 * Plays ChaseTheBeeGame. One test clicks the collider centre of the first live bee every half
 * second until the round ends. The other never clicks, expects two bees to reach the face, then
 * checks that one click ends the game.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ChaseTheBeeGameTests
{
    [Fact]
    public void ShootingEveryBeeUntilTheTimeIsUpWins()
    {
        Player player = new Player("ChaseTheBeeGame", 1);
        // The 65-second cap stops the loop if no outcome is ever logged.
        while (!player.Saw("die:") && Time.time < 65)
        {
            player.Run("wait 0.5");
            BeeControler bee = Engine.SceneObjects.Select(o => o.GetComponent<BeeControler>()).FirstOrDefault(b => b != null && b.isAlive);
            if (bee != null) player.Click(bee.colliderObject.bounds.center);
        }
        Assert.True(player.Saw("die: GOOD"));
        Assert.False(player.Saw("bad hit!"));
    }

    [Fact]
    public void BeesReachingTheFaceTakeEveryLife()
    {
        Player player = new Player("ChaseTheBeeGame", 1);
        player.Run("wait 65");
        Assert.Equal(2, player.Output.Count(l => l.Contains("bad hit!")));
        player.Run("clickat 0 0");
        // Indexes from the end: the last two output lines must be the loss and then game over.
        Assert.EndsWith("die: BAD", player.Output[^2]);
        Assert.EndsWith("game over", player.Output[^1]);
        // The scene left running after the loss spawns no more bees and reports no win.
        Engine.Run(60);
        Assert.Equal(2, player.Output.Count(l => l.Contains("bad hit!")));
        Assert.False(player.Saw("End game good!"));
    }
}
