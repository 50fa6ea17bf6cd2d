/*
 * Plays ButterflyGame in two stages. First it sorts four circles by swapping them with clicks
 * until each one shows the child index equal to its place from the left, which completes level 1.
 * Then it copies each left wing's colour to the matching right wing by clicking the pencil of that
 * colour. The second test paints with a wrong pencil and checks that the third wrong click, not
 * the second, ends the game with die: BAD.
 */
using System.Linq;
using EduUtils.Visual;
using Play;
using UnityEngine;
using Xunit;

public class ButterflyGameTests
{
    /// <summary>Swaps circles, two clicks a swap, until the life steps rise from left to right.</summary>
    private static void SortCircles(Player player)
    {
        for (int step = 0; step < 4; step++)
        {
            ObjectSequence[] circles = Enumerable.Range(1, 4).Select(i => Player.Find("Circle" + i).GetComponent<ObjectSequence>())
                .OrderBy(c => c.transform.position.x).ToArray();
            // The circles are read again and sorted by x at each step, so a swap that moves them
            // is seen. If place 0 already shows child 0, nothing is clicked; otherwise that circle
            // is swapped with whichever circle shows 0.
            if (circles[step].CurrentChildIndex == step) continue;
            player.ClickObject(circles[step].name);
            player.ClickObject(circles.First(c => c.CurrentChildIndex == step).name);
            player.Run("wait 1");
        }
    }

    private static Color ColorOf(string name) => Player.Find(name).GetComponent<SpriteRenderer>().color;

    /// <summary>
    /// Matches sprite colours exactly; First throws if none of the seven pencils has that colour.
    /// </summary>
    private static string PencilOf(Color color) =>
        new[] { "Red", "Green", "Blue", "Yellow", "Purple", "Orange", "Pink" }.Select(c => c + "Pencil").First(p => ColorOf(p) == color);

    [Fact]
    public void SortingTheCirclesThenPaintingTheWingWins()
    {
        Player player = new Player("ButterflyGame", 1);
        player.Run("wait 1");
        SortCircles(player);
        Assert.True(player.Saw("Level 1 completed!"));
        player.Run("wait 5");
        for (int i = 1; i <= 4; i++)
        {
            player.ClickObject(PencilOf(ColorOf("LeftWing" + i)));
            player.ClickObject("RightWing" + i);
        }
        Assert.True(player.Saw("Level 2 completed!"));
        player.Run("wait 5");
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void PaintingWithTheWrongPencilLosesTheLives()
    {
        Player player = new Player("ButterflyGame", 1);
        player.Run("wait 1");
        SortCircles(player);
        player.Run("wait 5");
        Color needed = ColorOf("LeftWing1");
        // At most one of red and green can match the needed colour, so whichever differs is sure
        // to be a wrong pencil.
        player.ClickObject(new[] { "RedPencil", "GreenPencil" }.First(p => ColorOf(p) != needed));
        player.ClickObject("RightWing1");
        player.ClickObject("RightWing1");
        Assert.False(player.Saw("die:"));
        player.ClickObject("RightWing1");
        Assert.True(player.Saw("die: BAD"));
    }
}
