/*
 * Plays the BatDragonGame scene through the Player command driver and judges each run only by its
 * output lines. One test steers the dragon away from each rock still to come, in 0.1-second steps,
 * until a die: line appears. The other test never steers and expects the rocks to take every life.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class BatDragonGameTests
{
    [Fact]
    public void DodgingTheRocksUntilTheFlightEndsWins()
    {
        Player player = new Player("BatDragonGame", 1);
        Transform dragon = Player.Find("Dragon").transform;
        // The 61-second cap ends the loop even if no die: line ever appears, so a stuck game fails
        // the asserts below instead of hanging the test.
        while (!player.Saw("die:") && Time.time < 61)
        {
            // The next rock still to come: a low one means fly high, a high one fly low.
            Transform rock = Engine.SceneObjects.Where(o => o.GetComponent<ObstacleMover>() != null)
                .Select(o => o.transform).Where(t => t.position.x > dragon.position.x + 0.2f)
                .OrderBy(t => t.position.x).FirstOrDefault();
            // A positive y scale marks a low rock. The dragon is only moved while it is inside
            // -2.5..2.5, so it never runs past those limits.
            bool low = rock != null && rock.localScale.y > 0;
            if (rock != null && low && dragon.position.y < 2.5f) player.Run("key UpArrow 0.1");
            else if (rock != null && !low && dragon.position.y > -2.5f) player.Run("key DownArrow 0.1");
            else player.Run("wait 0.1");
        }
        Assert.False(player.Saw("Dragon was hit"));
        Assert.Single(player.Output, l => l.Contains("die: GOOD"));
        Assert.Single(player.Output, l => l.Contains("sound finish"));
    }

    [Fact]
    public void FlyingIntoTheRocksLosesEveryLife()
    {
        Player player = new Player("BatDragonGame", 1);
        player.Run("wait 5");
        Assert.False(player.Saw("die:"));
        player.Run("wait 3");
        // After 8 seconds with no input, exactly three hit sounds and a BAD outcome show that
        // three rocks took all the lives.
        Assert.Equal(3, player.Output.Count(l => l.Contains("sound hit")));
        Assert.True(player.Saw("die: BAD"));
    }
}
