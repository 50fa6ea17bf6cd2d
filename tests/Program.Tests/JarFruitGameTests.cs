/*
 * Plays JarFruitGame in three phases. First comes a jar count round, where each numbered card goes
 * to the paper of the shelf holding that many active jars. Then a fruit-crush board is played
 * until a JarCount2 object appears, and a second jar count round follows. Board, TypeAt, InLine
 * and FindSwap form a small match-three solver that looks only at pieces standing still and not
 * exploding, and tries each right and down neighbour swap. The other tests check a right card
 * after a wrong one, jar filling from one match, and losing on wrong cards.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using Play;
using UnityEngine;
using Xunit;

public class JarFruitGameTests
{
    /// <summary>The jar count round on screen: jars on each shelf, and each card's number.</summary>
    private static (Transform root, int[] jars, Dictionary<ObjectSequence, int> cards) JarCount()
    {
        Transform shelves = Player.Find("Shelves").transform;
        // jars[i] counts the active children of Shelf_(i+1)_Group.
        int[] jars = Enumerable.Range(1, 4)
            .Select(i => shelves.Find("Shelf_" + i + "_Group").Cast<Transform>().Count(j => j.gameObject.activeSelf)).ToArray();
        // Cards Card1 to Card4 are siblings of Shelves; each card's number is parsed from its
        // current child's name.
        var cards = Enumerable.Range(1, 4).Select(i => shelves.parent.Find("Card" + i).GetComponent<ObjectSequence>())
            .ToDictionary(card => card, card => int.Parse(card.CurrentChild.name));
        return (shelves.parent, jars, cards);
    }

    private static void PutEveryCardOnItsShelf(Player player)
    {
        (Transform root, int[] jars, Dictionary<ObjectSequence, int> cards) = JarCount();
        foreach (var card in cards)
        {
            player.Click(card.Key.transform.position);
            // IndexOf picks the first shelf whose jar count equals the card and adds 1 for the
            // paper name, e.g. card 3 with jars [2,3,1,4] clicks Paper2.
            player.Click(root.Find("Paper" + (System.Array.IndexOf(jars, card.Value) + 1)).position);
            player.Run("wait 0.5");
        }
    }

    /// <summary>The board's pieces that stand still in their cells (null where a cell is busy).</summary>
    private static CrushCandyElement[,] Board(GridRep grid)
    {
        // A cell stays null unless it holds exactly one AiurelCrushElement child that sits within
        // 0.01 of the cell centre and whose explosion object is inactive.
        var board = new CrushCandyElement[grid.rows, grid.cols];
        for (int r = 0; r < grid.rows; r++)
            for (int c = 0; c < grid.cols; c++)
            {
                Transform cell = grid[r][c].transform;
                var piece = cell.childCount == 1 ? cell.GetChild(0).GetComponent<AiurelCrushElement>() : null;
                if (piece != null && piece.transform.localPosition.sqrMagnitude < 1e-4f && !piece.explosionObject.activeSelf)
                    board[r, c] = piece;
            }
        return board;
    }

    /// <summary>
    /// Returns -1 off the board or for an unmatchable piece, so both break a run of equal types.
    /// </summary>
    private static int TypeAt(CrushCandyElement[,] board, int r, int c) =>
        r < 0 || c < 0 || r >= board.GetLength(0) || c >= board.GetLength(1) || !board[r, c].matchable ? -1 : board[r, c].type;

    /// <summary>True when the fruit at r, c stands in a line of three or more.</summary>
    private static bool InLine(CrushCandyElement[,] board, int r, int c)
    {
        int type = TypeAt(board, r, c);
        if (type < 0) return false;
        // Counts equal types stepping away from (r, c) in direction (dr, dc), not counting the
        // piece itself.
        int Run(int dr, int dc)
        {
            int n = 0;
            while (TypeAt(board, r + dr * (n + 1), c + dc * (n + 1)) == type) n++;
            return n;
        }
        // Two more on a row or column make three, e.g. equal types at c-1 and c+1 give 1 + 1 = 2.
        return Run(0, -1) + Run(0, 1) >= 2 || Run(-1, 0) + Run(1, 0) >= 2;
    }

    /// <summary>Two neighbouring cells whose swap makes a line, or null.</summary>
    private static ((int, int), (int, int))? FindSwap(CrushCandyElement[,] board)
    {
        for (int r = 0; r < board.GetLength(0); r++)
            for (int c = 0; c < board.GetLength(1); c++)
                foreach ((int r2, int c2) in new[] { (r, c + 1), (r + 1, c) })
                {
                    if (r2 >= board.GetLength(0) || c2 >= board.GetLength(1)) continue;
                    (board[r, c], board[r2, c2]) = (board[r2, c2], board[r, c]);
                    // Either moved piece may be the one that completes a line, so both cells are
                    // checked.
                    bool line = InLine(board, r, c) || InLine(board, r2, c2);
                    (board[r, c], board[r2, c2]) = (board[r2, c2], board[r, c]);
                    if (line) return ((r, c), (r2, c2));
                }
        return null;
    }

    [Fact]
    public void CountingJarsFillingTheFourJarsThenCountingAgainWins()
    {
        Player player = new Player("JarFruitGame", 1);
        player.Run("wait 1");
        PutEveryCardOnItsShelf(player);
        Assert.True(player.Saw("Level complete."));
        player.Run("wait 4");

        GridRep grid = Player.Find("FruitCrush/Grid").GetComponent<GridRep>();
        // Stops after 600 turns or once JarCount2 exists.
        for (int turn = 0; turn < 600 && Player.Find("JarCount2") == null; turn++)
        {
            CrushCandyElement[,] board = Board(grid);
            // No swap is tried while any cell is busy; the turn just waits.
            var swap = board.Cast<CrushCandyElement>().Any(p => p == null) ? null : FindSwap(board);
            if (swap != null)
            {
                player.Click(grid[swap.Value.Item1.Item1][swap.Value.Item1.Item2].transform.position);
                player.Click(grid[swap.Value.Item2.Item1][swap.Value.Item2.Item2].transform.position);
            }
            player.Run("wait 0.3");
        }
        Assert.False(player.Saw("die:"));
        player.Run("wait 1");
        PutEveryCardOnItsShelf(player);
        player.Run("wait 4");
        Assert.False(player.Saw("Bad click!"));
        // One good sound a jar: four correct cards in each count round and four full jars.
        Assert.Equal(12, player.Output.Count(l => l.EndsWith("sound good")));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void TheRightCardCountsOnAPaperThatJustTookAWrongOne()
    {
        Player player = new Player("JarFruitGame", 1);
        player.Run("wait 1");
        (Transform root, int[] jars, Dictionary<ObjectSequence, int> cards) = JarCount();
        Vector3 paper = root.Find("Paper1").position;
        // A card whose number differs from shelf 1's jar count goes to Paper1 first, then the
        // right card.
        player.Click(cards.First(c => c.Value != jars[0]).Key.transform.position);
        player.Click(paper);
        player.Click(cards.First(c => c.Value == jars[0]).Key.transform.position);
        player.Click(paper);
        Assert.True(player.Saw("Correct! Shelf 1"));
    }

    [Fact]
    public void EveryFruitOfAMatchFillsItsJar()
    {
        Player player = new Player("JarFruitGame", 1);
        player.Run("wait 1");
        PutEveryCardOnItsShelf(player);
        player.Run("wait 4");
        FruitCrushLevel level = Player.Find("FruitCrush").GetComponent<FruitCrushLevel>();
        var swap = FindSwap(Board(level.grid)).Value;
        player.Click(level.grid[swap.Item1.Item1][swap.Item1.Item2].transform.position);
        player.Click(level.grid[swap.Item2.Item1][swap.Item2.Item2].transform.position);
        ScalingBar[] jams = level.bottleJams.Select(j => j.GetComponent<ScalingBar>()).ToArray();
        while (jams.All(j => j.precentage == 0) && Time.time < 30) player.Run("wait 0.1");
        player.Run("wait 0.3");
        // The fruits of a line land together; each of the three or more adds its step.
        Assert.True(jams.Max(j => j.precentage) >= 30);
    }

    [Fact]
    public void WrongCardsUntilNoLivesAreLeftLose()
    {
        Player player = new Player("JarFruitGame", 1);
        player.Run("wait 1");
        (Transform root, int[] jars, Dictionary<ObjectSequence, int> cards) = JarCount();
        var card = cards.First();
        // Two papers whose shelf counts differ from the first card's number.
        int[] wrong = Enumerable.Range(1, 4).Where(i => jars[i - 1] != card.Value).Take(2).ToArray();
        player.Click(card.Key.transform.position);
        // i % 2 gives 0, 1, 0, so the selected card is tried three times on wrong papers.
        for (int i = 0; i < 3; i++) player.Click(root.Find("Paper" + wrong[i % 2]).position);
        Assert.Equal(3, player.Output.Count(l => l.Contains("Incorrect!")));
        Assert.True(player.Saw("die: BAD"));
    }
}
