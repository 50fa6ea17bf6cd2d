/*
 * Plays FlowerPetalGame by watching the log for "Shooting petal: " lines and moving the mouse
 * relative to the named petal. Play polls every half second until a die line appears or 60 seconds
 * of game time pass. A side of 1 aims along the petal to catch it, and -1 aims the opposite way to
 * miss.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class FlowerPetalGameTests
{
    /// <summary>Each time a petal shakes, moves the mouse 3 units out from the flower along (or against) that petal.</summary>
    private static void Play(Player player, float side)
    {
        int aimed = 0;
        while (!player.Saw("die:") && Time.time < 60)
        {
            string[] shots = player.Output.Where(l => l.Contains("Shooting petal: ")).ToArray();
            // aimed counts the shot lines already handled, so each new shot moves the mouse
            // exactly once.
            if (shots.Length > aimed)
            {
                aimed = shots.Length;
                Vector3 petal = Player.Find(shots.Last().Split(": ").Last()).transform.localPosition;
                // Divides the petal's local position by 0.8 and scales it by 3, e.g. a petal at
                // (0.8, 0) gives "mouse 3 0" for side 1 and "mouse -3 0" for side -1.
                player.Run("mouse " + (petal.x * side / 0.8f * 3) + " " + (petal.y * side / 0.8f * 3));
            }
            player.Run("wait 0.5");
        }
    }

    [Fact]
    public void CatchingEveryPetalOfThreeFlowersWins()
    {
        Player player = new Player("FlowerPetalGame", 1);
        Play(player, 1);
        Assert.Equal(15, player.Output.Count(l => l.Contains("Petal caught!")));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void MissingPetalsTakesEveryLife()
    {
        Player player = new Player("FlowerPetalGame", 1);
        Play(player, -1);
        Assert.False(player.Saw("Petal caught!"));
        Assert.True(player.Saw("die: BAD"));
    }
}
