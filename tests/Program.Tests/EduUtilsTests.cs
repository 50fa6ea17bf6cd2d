/*
 * Tests EduUtils parts on scenes built by hand in code. Covered are randomizer rounds and
 * no-repeat rules, grid neighbours, mouse click and hover events, sound completion timing,
 * fade-screen timing, and the first-outcome rule of MainGameScript.die. Each test moves time
 * forward with Engine.Step or Engine.Run and reads its results from its own event lists or from
 * the engine log.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.GameUtil.RandomizerRules;
using EduUtils.Sound;
using EduUtils.Visual.FadeScreen;
using Play.Scenes;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class EduUtilsTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so Engine.Reset(3) runs before every test.
    /// </summary>
    public EduUtilsTests() => Engine.Reset(3);

    [Fact]
    public void RandomizerCoversTheInclusiveRangeOnceARoundThenStartsAnother()
    {
        Randomizer randomizer = new Randomizer(1, 4);
        List<int> round = new List<int>();
        // One round draws each value of 1..4 exactly once, and getLastBlock echoes the latest
        // draw. A draw after the round ends starts a new round, so values are left again.
        while (randomizer.randomRule.hasNumbersLeft())
        {
            round.Add(randomizer.getRandom());
            Assert.Equal(round.Last(), randomizer.randomRule.getLastBlock());
        }
        Assert.Equal(new[] { 1, 2, 3, 4 }, round.OrderBy(v => v));
        Assert.InRange(randomizer.getRandom(), 1, 4);
        Assert.True(randomizer.randomRule.hasNumbersLeft());

        // Built from an array, the randomizer yields indexes into it: 0, 1 and 2, each once over
        // three draws.
        Randomizer indexes = new Randomizer(new[] { "a", "b", "c" });
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(_ => indexes.getRandom()).OrderBy(v => v));
    }

    [Fact]
    public void NoRepeatFlagAndSemiRandomNeverGiveTheSameValueTwiceInARow()
    {
        Randomizer noRepeat = new Randomizer(0, 1, true);
        Randomizer semi = Randomizer.CreateRandomizer<SemiRandom>(0, 2);
        int lastNoRepeat = -1, lastSemi = -1;
        // With the inclusive range 0..1 and no repeats allowed, the values must alternate. The 200
        // draws give many chances for a repeat to show.
        for (int i = 0; i < 200; i++)
        {
            int value = noRepeat.getRandom();
            Assert.NotEqual(lastNoRepeat, value);
            lastNoRepeat = value;
            value = semi.getRandom();
            Assert.NotEqual(lastSemi, value);
            Assert.InRange(value, 0, 2);
            // Unlike a plain round, SemiRandom never runs out of values.
            Assert.True(semi.randomRule.hasNumbersLeft());
            lastSemi = value;
        }
    }

    [Fact]
    public void GridNeighboursStopAtTheEdges()
    {
        // Builds Grid with two row objects of three cells each, named row_col. GridRep gets rows,
        // columns and cells from this child tree, indexed as [row][col].
        GameObject root = Kit.Obj("Grid");
        for (int r = 0; r < 2; r++)
        {
            GameObject row = Kit.Obj("row" + r, root);
            for (int c = 0; c < 3; c++) Kit.Obj(r + "_" + c, row);
        }
        GridRep grid = root.AddComponent<GridRep>();
        Assert.Equal(2, grid.rows);
        Assert.Equal(3, grid.cols);
        Assert.Equal("1_2", grid[1][2].name);
        GridPoint corner = new GridPoint(0, 0);
        Assert.False(grid.hasAbove(corner));
        Assert.False(grid.hasToLeft(corner));
        Assert.True(grid.hasBelow(corner));
        Assert.True(grid.hasToRight(corner));
        Assert.False(grid.hasBelow(new GridPoint(1, 2)));
        Assert.False(grid.hasToRight(new GridPoint(1, 2)));
        // GridPoint is (row, col), so the corner (0,0) has just the cell to its right and the one
        // below as neighbours. The diagonal (1,1) is not a neighbour.
        Assert.Equal(new[] { new GridPoint(0, 1), new GridPoint(1, 0) }.ToHashSet(), grid.getNeighbors(corner).ToHashSet());
        Assert.True(grid.isNeighbor(corner, new GridPoint(1, 0)));
        Assert.False(grid.isNeighbor(corner, new GridPoint(1, 1)));
    }

    private static GameObject Clickable(string name, float x, List<string> events)
    {
        // Each clickable gets a box collider at the given x with y 0, and logs the target's name
        // and the event type.
        GameObject go = Kit.Obj(name, null, x, 0);
        Kit.Box(go);
        go.AddComponent<MouseEventSystem>().MouseEvent += (target, type) => events.Add(target.name + " " + type);
        return go;
    }

    [Fact]
    public void ClickNeedsPressAndReleaseOnTheSameObjectAndHoverNeedsCapture()
    {
        Kit.Camera();
        List<string> events = new List<string>();
        Clickable("a", -2, events);
        Clickable("b", 2, events);
        Engine.Step();
        Engine.SetMouseWorld(new Vector3(-2, 0, 0));
        Engine.SetMouseButton(0, true);
        Engine.Step();
        Engine.SetMouseWorld(new Vector3(2, 0, 0));
        Engine.SetMouseButton(0, false);
        Engine.Step();
        // Pressing on a and releasing over b gives only a DOWN. No CLICK follows, because press
        // and release were on different objects.
        Assert.Equal(new[] { "a DOWN" }, events);

        Engine.SetMouseButton(0, true);
        Engine.Step();
        Engine.SetMouseButton(0, false);
        Engine.Step();
        // When both press and release happen over b, DOWN is followed by CLICK.
        Assert.Equal(new[] { "a DOWN", "b DOWN", "b CLICK" }, events);

        events.Clear();
        // Hover events start only after captureMouseMouveEvents is set. The mouse still rests on
        // b, so the next steps give ENTER and then OVER, and moving to (0,3), off both boxes,
        // gives EXIT.
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        Engine.Step();
        Engine.Step();
        Engine.SetMouseWorld(new Vector3(0, 3, 0));
        Engine.Step();
        Assert.Equal(new[] { "b ENTER", "b OVER", "b EXIT" }, events);
    }

    [Fact]
    public void SoundCompletesWhenTheClipHasPlayedOut()
    {
        SoundManager.reset();
        SoundClip clip = SoundManager.getInstance().addSound(Kit.Clip("voice", 1f), "VOICE");
        float completedAt = -1;
        clip.Play().SoundComplete += sound => completedAt = Time.time;
        // At 0.9 seconds the 1-second clip has not finished. By 1.1 seconds it has, and its
        // completion time must fall within 0.95..1.1.
        Engine.Run(0.9f);
        Assert.Equal(-1, completedAt);
        Engine.Run(0.2f);
        Assert.InRange(completedAt, 0.95f, 1.1f);
    }

    [Fact]
    public void FadeInOutCoversThenClears()
    {
        Kit.Camera();
        FadeScreen screen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Default");
        List<string> events = new List<string>();
        screen.FadeEvent += (target, state) => events.Add(state + " " + Time.time.ToString("0.0"));
        // With these arguments the screen reports VISIBLE at 0.5 seconds and INVISIBLE at 2.0
        // seconds, times rounded to one decimal.
        screen.FadeInOut(0.5f, 1f);
        Engine.Run(3);
        Assert.Equal(new[] { FadeState.VISIBLE + " 0.5", "INVISIBLE 2.0" }, events);
    }

    /// <summary>
    /// An empty subclass gives a concrete MainGameScript that can be added as a component.
    /// </summary>
    private class Game : MainGameScript
    {
    }

    [Fact]
    public void DieKeepsTheFirstOutcome()
    {
        List<string> log = new List<string>();
        // The log is subscribed only around the two die calls, so the list holds only their lines.
        Engine.Log += log.Add;
        Game game = Kit.Obj("game").AddComponent<Game>();
        // die(1) logs die: GOOD, and the later die(Outcome.BAD) adds nothing, so only the first
        // outcome counts.
        game.die(1);
        game.die(Outcome.BAD);
        Engine.Log -= log.Add;
        Assert.Equal(new[] { "die: GOOD" }, log);
    }
}
