/*
 * Plays GatherBottles from what the grid holds: cells with objects named "(Clone)" count as
 * hazards, and cells with a BottleController hold bottles. WalkToBottle runs a breadth-first
 * search over Steps, which encodes the field's walls, and returns the arrow keys of a shortest
 * path that avoids hazards and reaches the nearest bottle. The winning test walks from bottle to
 * bottle, starting at Start, over two levels and rereads the grid for each level. The losing test
 * presses D three times next to the hazard expected at (3, 1).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using Play;
using UnityEngine;
using Xunit;

public class GatherBottlesTests
{
    /// <summary>
    /// The (row, column) cell each level's walk begins from.
    /// </summary>
    private static readonly (int, int) Start = (3, 0);

    /// <summary>The cells holding something the player sees, e.g. a bottle or a hazard.</summary>
    private static HashSet<(int, int)> CellsHolding(Func<GameObject, bool> what)
    {
        GridRep grid = Player.Find("Grid").GetComponent<GridRep>();
        var cells = new HashSet<(int, int)>();
        // The HashSet keeps a cell once, however many of its children match.
        for (int r = 0; r < grid.rows; r++)
            for (int c = 0; c < grid.cols; c++)
                foreach (Transform child in grid[r][c].transform)
                    if (what(child.gameObject)) cells.Add((r, c));
        return cells;
    }

    private static bool IsHazard(GameObject o) => o.name.EndsWith("(Clone)");

    /// <summary>The steps horik may take from a cell (the field's walls as the game has them).</summary>
    private static IEnumerable<((int, int) to, string key)> Steps((int x, int y) at)
    {
        // Row 0 is the top everywhere except column 12, whose top is row 1.
        if (at.x - 1 >= (at.y == 12 ? 1 : 0)) yield return ((at.x - 1, at.y), "UpArrow");
        // The rightmost column is 11 in row 0, 9 in rows 5 and 6, and 12 otherwise.
        if (at.y + 1 <= (at.x == 0 ? 11 : at.x > 4 ? 9 : 12)) yield return ((at.x, at.y + 1), "RightArrow");
        // The bottom row is 4 in columns 10 and up, and 6 otherwise.
        if (at.x + 1 <= (at.y > 9 ? 4 : 6)) yield return ((at.x + 1, at.y), "DownArrow");
        if (at.y - 1 >= 0) yield return ((at.x, at.y - 1), "LeftArrow");
    }

    /// <summary>The keys of a shortest walk around the hazards to the nearest bottle, and where it ends.</summary>
    private static (List<string> keys, (int, int) end) WalkToBottle((int, int) from, HashSet<(int, int)> hazards, HashSet<(int, int)> bottles)
    {
        // came maps each reached cell to its predecessor and key; the start points at itself with
        // a null key, which ends the path rebuild.
        var came = new Dictionary<(int, int), ((int, int) from, string key)> { [from] = (from, null) };
        var queue = new Queue<(int, int)>(new[] { from });
        // Breadth-first order makes the first bottle dequeued the nearest one by step count.
        while (queue.Count > 0)
        {
            (int, int) at = queue.Dequeue();
            if (bottles.Contains(at))
            {
                var keys = new List<string>();
                // Walks back from the bottle and inserts each key at the front, so keys come out
                // in travel order, e.g. (3,0) to a bottle at (3,2) gives RightArrow, RightArrow.
                for ((int, int) c = at; c != from; c = came[c].from) keys.Insert(0, came[c].key);
                return (keys, at);
            }
            foreach (var (to, key) in Steps(at))
            {
                // Hazard cells are never entered; cells already reached keep their first, shortest
                // predecessor.
                if (came.ContainsKey(to) || hazards.Contains(to)) continue;
                came[to] = (at, key);
                queue.Enqueue(to);
            }
        }
        // Reached only when every cell reachable has been searched without meeting a bottle.
        throw new InvalidOperationException("the hazards wall the bottles off");
    }

    [Fact]
    public void GatheringEveryBottleOfBothLevelsWins()
    {
        Player player = new Player("GatherBottles", 4);
        player.Run("wait 1");
        for (int level = 0; level < 2; level++)
        {
            HashSet<(int, int)> hazards = CellsHolding(IsHazard);
            HashSet<(int, int)> bottles = CellsHolding(o => o.GetComponent<BottleController>() != null);
            // Each level is expected to hold five bottles.
            Assert.Equal(5, bottles.Count);
            (int, int) at = Start;
            while (bottles.Count > 0)
            {
                (List<string> keys, (int, int) end) = WalkToBottle(at, hazards, bottles);
                foreach (string key in keys)
                {
                    player.Run("key " + key);
                    player.Run("wait 0.25");
                }
                // Dropping the reached bottle makes the next search aim for another, starting from
                // where the player now stands.
                bottles.Remove(end);
                at = end;
            }
            // Gives the next level time to load before the grid is reread.
            player.Run("wait 3");
        }
        Assert.True(player.Saw("LOAD NEXT LEVEL"));
        Assert.False(player.Saw("BAD OBJECT"));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void WalkingIntoAHazardUntilNoLivesAreLeftLoses()
    {
        Player player = new Player("GatherBottles", 4);
        player.Run("wait 1");
        // Each of the three D presses below is expected to meet this hazard, which the three BAD
        // OBJECT lines then confirm.
        Assert.Contains((3, 1), CellsHolding(IsHazard));
        for (int i = 0; i < 3; i++)
        {
            Assert.False(player.Saw("die:"));
            player.Run("key D");
            player.Run("wait 0.5");
        }
        Assert.Equal(3, player.Output.Count(l => l.EndsWith("BAD OBJECT")));
        Assert.True(player.Saw("die: BAD"));
    }
}
