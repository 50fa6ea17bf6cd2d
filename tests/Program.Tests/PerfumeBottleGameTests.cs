/*
 * Plays PerfumeBottleGame by telling loose pieces from slots and matching the two by equal names.
 * Loose pieces are active root-level "sprite" objects, and slots are active child "sprite" objects
 * with a disabled renderer. The winning test puts every loose piece into its slot over four
 * questions, waiting three seconds after each question. The losing test selects one piece, clicks
 * each wrong slot, then sends raw mouse input after the loss.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class PerfumeBottleGameTests
{
    private static GameObject[] LoosePieces() =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy && o.transform.parent == null && o.name.StartsWith("sprite")).ToArray();

    private static GameObject[] Slots() =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy && o.transform.parent != null && o.name.StartsWith("sprite")
                                       && !o.GetComponent<SpriteRenderer>().enabled).ToArray();

    [Fact]
    public void PuttingEveryPieceInItsSlotWinsAfterFourQuestions()
    {
        Player player = new Player("PerfumeBottleGame", 1);
        player.Run("wait 1");
        for (int question = 0; question < 4; question++)
        {
            foreach (GameObject piece in LoosePieces())
            {
                player.Click(piece.transform.position);
                // Slots is reread for each piece; First throws if no slot with the piece's name is
                // found.
                player.Click(Slots().First(s => s.name == piece.name).transform.position);
                player.Run("wait 0.5");
            }
            player.Run("wait 3");
        }
        Assert.Equal(2, player.Output.Count(l => l.Contains("Completed one question")));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WrongSlotsCostLivesUntilTheGameIsLost()
    {
        Player player = new Player("PerfumeBottleGame", 1);
        player.Run("wait 1");
        GameObject piece = LoosePieces()[0];
        GameObject[] wrong = Slots().Where(s => s.name != piece.name).ToArray();
        player.Click(piece.transform.position);
        // Each wrong slot is clicked once with the same piece selected.
        foreach (GameObject slot in wrong) player.Click(slot.transform.position);
        player.Click(wrong[0].transform.position); // a slot already tried costs nothing more
        // The game must still be running after every wrong slot and one repeat.
        Assert.False(player.Saw("die:"));
        player.Click(piece.transform.position); // deselect
        player.Click(piece.transform.position); // select again
        player.Click(wrong[0].transform.position);
        Assert.True(player.Saw("die: BAD"));
        // Clicks in the scene left running after the loss take nothing more.
        foreach (GameObject target in new[] { piece, piece, wrong[1] })
        {
            // Presses and releases the left button over two frames directly, without going through
            // Player.Click.
            Engine.SetMouseWorld(target.transform.position);
            Engine.SetMouseButton(0, true);
            Engine.Step();
            Engine.SetMouseButton(0, false);
            Engine.Step();
        }
        // Exactly one END GAME BAD line is expected after these clicks.
        Assert.Single(player.Output, l => l.Contains("END GAME BAD!"));
    }
}
