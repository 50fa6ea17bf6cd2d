/*
 * Scripts HorikJumpGame: one test sends five alternating arrow-key lines and expects five glow
 * triggers and then a GOOD end, and the other sends nothing and expects a fall to end the game
 * BAD.
 */
using Play;
using Xunit;

public class HorikJumpGameTests
{
    [Fact]
    public void ClimbingTheGlowsToTheFinishWins()
    {
        Player player = new Player("HorikJumpGame", 1);
        foreach (string line in new[] { "key RightArrow 0.25", "key LeftArrow 0.5", "key RightArrow 0.55",
                                        "key LeftArrow 0.55", "key RightArrow 0.6" })
            player.Run(line);
        // One glow trigger is expected per key line.
        Assert.Equal(5, player.Output.FindAll(l => l.Contains("Glow triggered")).Count);
        player.Run("wait 1");
        Assert.True(player.Saw("Jump completed successfully"));
        // The die line must not appear right after the jump completes; GOOD comes only after two
        // more seconds.
        Assert.False(player.Saw("die:"));
        player.Run("wait 2");
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void FallingBackToTheGroundLoses()
    {
        Player player = new Player("HorikJumpGame", 1);
        player.Run("wait 2");
        Assert.True(player.Saw("sound bad"));
        Assert.True(player.Saw("die: BAD"));
    }
}
