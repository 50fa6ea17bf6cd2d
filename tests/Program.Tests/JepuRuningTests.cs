/*
 * Plays JepuRuning by stepping the engine until horik's x passes a point and then pressing Space.
 * The winning test jumps one unit before each of the points 20, 50, 80, 110 and 140 and expects to
 * keep life3. The losing test jumps the first gap and then the fire, and lets the ice and later
 * gaps take the lives.
 */
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class JepuRuningTests
{
    private static void RunTo(float x)
    {
        Transform horik = Player.Find("horik").transform;
        while (horik.position.x < x) Engine.Step();
    }

    [Fact]
    public void JumpingEveryGapWins()
    {
        Player player = new Player("JepuRuning", 1);
        foreach (float gap in new[] { 20f, 50f, 80f, 110f, 140f })
        {
            RunTo(gap - 1);
            player.Run("key Space");
        }
        player.Run("wait 15");
        Assert.True(player.Saw("die: GOOD"));
        Assert.NotNull(Player.Find("Lives/life3"));
    }

    [Fact]
    public void IceWithoutFireAndGapsCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("JepuRuning", 1);
        RunTo(19);
        player.Run("key Space");
        RunTo(27.5f);
        player.Run("key Space"); // over the fire, so the ice ahead cannot be melted
        player.Run("wait 5");
        Assert.True(player.Saw("turture1"));
        // life3 is expected to be gone after the ice, while the game still runs.
        Assert.Null(Player.Find("Lives/life3"));
        Assert.False(player.Saw("die:"));
        player.Run("wait 25"); // no more jumps: the next gap takes the other lives
        Assert.True(player.Saw("die: BAD"));
    }
}
