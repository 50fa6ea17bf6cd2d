/*
 * Drives the FindFlags game through xUnit tests by stepping the engine frame by frame and reading
 * which flags are on stage. WatchRound waits for the stage to empty and records the flag faces
 * shown while the left curtain is out. It then waits for the curtain to return and one extra flag
 * to appear, and splits the flags into old and new by their current child's name. One test clicks
 * the new flag in each of seven rounds; the other clicks a round's old flags and then its new one,
 * and finally clicks an old flag in the next round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EduUtils.Visual;
using Play;
using UnityStandIn;
using Xunit;

public class FindFlagsTests
{
    /// <summary>
    /// Flags are the active scene objects named Flag(Clone); the name of each one's current
    /// ObjectSequence child is what tells the faces apart.
    /// </summary>
    private static ObjectSequence[] Flags() =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy && o.name == "Flag(Clone)")
            .Select(o => o.GetComponent<ObjectSequence>()).ToArray();

    private static void StepUntil(Func<bool> done)
    {
        // Fails the test after 3600 steps, so a condition that never comes true cannot hang the
        // run.
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 60 * 60, "nothing happened for a minute of game time");
            Engine.Step();
        }
    }

    /// <summary>
    /// Watches one round: the stage empties, the flags shown until the curtains close, then, once
    /// the curtains are open again and the new flag has joined them, the old and the new flags.
    /// </summary>
    private static (List<ObjectSequence> old, ObjectSequence added) WatchRound()
    {
        var curtain = Player.Find("CurtainLeft").transform;
        StepUntil(() => Flags().Length == 0);
        // Records only once flags are on stage and the curtain has moved right of x = -7.9.
        StepUntil(() => Flags().Length > 0 && curtain.position.x > -7.9f);
        var shown = Flags().Select(f => f.CurrentChild.name).ToList();
        // Needs both the curtain back at x ≤ -7.99 and exactly one flag more than were recorded.
        StepUntil(() => curtain.position.x <= -7.99f && Flags().Length == shown.Count + 1);
        Engine.Run(0.5f);
        var flags = Flags();
        // Single throws unless exactly one flag shows a face missing from the recorded list.
        return (flags.Where(f => shown.Contains(f.CurrentChild.name)).ToList(),
                flags.Single(f => !shown.Contains(f.CurrentChild.name)));
    }

    [Fact]
    public void ClickingTheNewFlagEachRoundWins()
    {
        Player player = new Player("FindFlags", 1);
        for (int round = 0; round < 7; round++)
        {
            Assert.False(player.Saw("die:"));
            player.Click(WatchRound().added.transform.position);
        }
        player.Run("wait 3");
        // One GOOD CLICK line is expected per round, seven in all.
        Assert.Equal(7, player.Output.Count(l => l.Contains("GOOD CLICK")));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void ClickingFlagsShownBeforeLoses()
    {
        Player player = new Player("FindFlags", 1);
        var round = WatchRound();
        // These clicks on the earlier flags and then on the new one must not end the game; only
        // the later click on an old flag is expected to end it with BAD.
        foreach (ObjectSequence flag in round.old) player.Click(flag.transform.position);
        player.Click(round.added.transform.position);
        Assert.False(player.Saw("die:"));
        player.Click(WatchRound().old[0].transform.position);
        Assert.True(player.Saw("die: BAD"));
    }
}
