/*
 * Plays ReduceCandies from the candies that sit still at their cell centres. Candies maps (row,
 * column) to each candy's ObjectSequence, and HasTwin compares CurrentChildIndex with the four
 * side neighbours. The test first clicks a candy with no twin and expects no pop. It then keeps
 * clicking candies that have a twin until a die line appears or 400 turns pass.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using Play;
using UnityEngine;
using Xunit;

public class ReduceCandiesTests
{
    /// <summary>The candies standing still in their cells, as the player sees the grid.</summary>
    private static Dictionary<(int, int), ObjectSequence> Candies()
    {
        GridRep grid = Player.Find("Grid").GetComponent<GridRep>();
        var candies = new Dictionary<(int, int), ObjectSequence>();
        for (int r = 0; r < grid.rows; r++)
            for (int c = 0; c < grid.cols; c++)
                foreach (Transform child in grid[r][c].transform)
                    if (child.localPosition.sqrMagnitude < 1e-4f) candies[(r, c)] = child.GetComponent<ObjectSequence>();
        return candies;
    }

    /// <summary>
    /// Neighbours off the grid or still moving are not in the dictionary, so TryGetValue fails for
    /// them.
    /// </summary>
    private static bool HasTwin(Dictionary<(int, int), ObjectSequence> candies, (int r, int c) at) =>
        new[] { (at.r - 1, at.c), (at.r + 1, at.c), (at.r, at.c - 1), (at.r, at.c + 1) }
            .Any(n => candies.TryGetValue(n, out ObjectSequence other) && other.CurrentChildIndex == candies[at].CurrentChildIndex);

    [Fact]
    public void ClickingGroupsFillsBothBagsAndWins()
    {
        Player player = new Player("ReduceCandies", 1);
        player.Run("wait 4");
        Dictionary<(int, int), ObjectSequence> candies = Candies();
        // First throws if every candy has a twin.
        player.Click(candies.First(p => !HasTwin(candies, p.Key)).Value.transform.position);
        player.Run("wait 0.5");
        Assert.False(player.Saw("sound pop"));

        for (int turn = 0; turn < 400 && !player.Saw("die:"); turn++)
        {
            candies = Candies();
            // FirstOrDefault gives null when no group exists, and the turn then waits a second.
            ObjectSequence inGroup = candies.Where(p => HasTwin(candies, p.Key)).Select(p => p.Value).FirstOrDefault();
            if (inGroup != null)
            {
                player.Click(inGroup.transform.position);
                player.Run("wait 0.6");
            }
            else player.Run("wait 1");
        }
        Assert.True(player.Saw("LEVEL 1 COMPLETE"));
        Assert.True(player.Saw("die: GOOD"));
    }
}
