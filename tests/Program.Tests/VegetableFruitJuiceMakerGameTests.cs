/*
 * Plays the juice game. TubeFor reads a piece's colour from the name of its shown child. The win
 * test pours each of three pieces into its colour's tube, waiting four seconds between rounds. The
 * loss test selects the first piece and clicks three tubes of other colours.
 */
using Play;
using UnityEngine;
using Xunit;

public class VegetableFruitJuiceMakerGameTests
{
    /// <summary>The tube for a piece: its shown child is named colour_name.</summary>
    private static string TubeFor(string piece) =>
        Player.Find(piece).GetComponent<ClickableJuiceTarget>().CurrentChild.name.Split('_')[0] + "Tube";

    [Fact]
    public void PouringAPieceIntoItsColourTubeEachRoundWins()
    {
        Player player = new Player("VegetableFruitJuiceMakerGame", 1);
        player.Run("wait 1");
        for (int round = 1; round <= 3; round++)
        {
            string piece = "Piece" + round;
            string tube = TubeFor(piece);
            player.ClickObject(piece);
            player.ClickObject(tube);
            Assert.False(player.Saw("die:"));
            player.Run("wait 4");
        }
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongTubesCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("VegetableFruitJuiceMakerGame", 1);
        player.Run("wait 1");
        string right = TubeFor("Piece1");
        player.ClickObject("Piece1");
        int wrong = 0;
        // Walks the colours in enum order, skips the right tube and stops clicking after three
        // wrong ones; at least three other colours are needed for the loss.
        foreach (TargetColor colour in System.Enum.GetValues(typeof(TargetColor)))
        {
            if (colour + "Tube" == right || wrong == 3) continue;
            player.ClickObject(colour + "Tube");
            wrong++;
        }
        Assert.True(player.Saw("die: BAD"));
    }
}
