/*
 * Plays the rope-ride game through a scripted Player and checks both endings. Riding four ropes in
 * turn, each only when no rock is active and no bird's projected path crosses the rider, must log
 * completion and a win and leave the third life object in the scene. Starting each ride just as a
 * bird would meet the rider must log a bird hit and a loss. Ride advances the engine frame by
 * frame through StepUntil until the wanted sky holds, then clicks. BirdWouldMeetRider itself steps
 * one frame to measure each bird's velocity.
 */
using System;
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class TirolianMontainRunGameTests
{
    /// <summary>
    /// How long a ride is taken to last, in seconds of game time, when birds are projected forward.
    /// </summary>
    private const float RideTime = 1.5f;

    private static void StepUntil(Func<bool> done)
    {
        // Fails the test once a minute of game time passes without the condition becoming true.
        float limit = Time.time + 60;
        while (!done())
        {
            Assert.True(Time.time < limit, "waited a minute in vain");
            Engine.Step();
        }
    }

    private static GameObject[] Hazards(string name) =>
        Engine.SceneObjects.Where(o => o.activeInHierarchy && o.name == name + "(Clone)").ToArray();

    /// <summary>
    /// Watches the birds for a frame and tells whether one of them, flying on as it does, would
    /// come within (near x, near y) of the rider on this rope if the ride began now.
    /// </summary>
    private static bool BirdWouldMeetRider(Transform rope, float nearX, float nearY)
    {
        GameObject[] birds = Hazards("Bird");
        Vector3[] before = birds.Select(b => b.transform.position).ToArray();
        // Positions are taken before this step and after it, so velocity is the displacement over
        // one FrameTime.
        Engine.Step();
        Vector3 start = rope.position, end = rope.GetChild(1).position;
        for (int i = 0; i < birds.Length; i++)
        {
            // Skips birds destroyed during that step, which compare false as Unity objects.
            if (!birds[i]) continue;
            Vector3 now = birds[i].transform.position, velocity = (now - before[i]) / Engine.FrameTime;
            // Samples the ride in steps of 0.02: the rider sits at fraction s of the line from the
            // rope to its second child, and the bird is moved on 0.05 s plus s of the ride; at s =
            // 0.5 that is 0.05 + 0.75 = 0.8 s ahead.
            for (float s = 0; s <= 1; s += 0.02f)
            {
                Vector3 rider = start + (end - start) * s, bird = now + velocity * (0.05f + RideTime * s);
                if (Mathf.Abs(rider.x - bird.x) < nearX && Mathf.Abs(rider.y - bird.y) < nearY) return true;
            }
        }
        return false;
    }

    private static void Ride(Player player, bool intoBirds)
    {
        TirolianMontainRunGame game = Player.Find("TirolianMontainRunGame").GetComponent<TirolianMontainRunGame>();
        foreach (string rope in new[] { "Rope1", "Rope2", "Rope3", "Rope4" })
        {
            // A logged death ends the ride early, so the bird test stops at its first hit.
            StepUntil(() => !game.isRunning || player.Saw("die:"));
            if (player.Saw("die:")) return;
            Transform ropeAt = Player.Find(rope).transform;
            // A hit needs a tight 0.3 by 0.5 box, while a clear sky needs no rock and no bird
            // inside a wider 1.2 by 1 box.
            if (intoBirds) StepUntil(() => BirdWouldMeetRider(ropeAt, 0.3f, 0.5f));
            else StepUntil(() => Hazards("Rock").Length == 0 && !BirdWouldMeetRider(ropeAt, 1.2f, 1f));
            player.Click(Vector3.zero);
        }
        // Gives the last ride time to end and its result to be logged.
        player.Run("wait 2");
    }

    [Fact]
    public void RidingEveryRopeWhenTheSkyIsClearWins()
    {
        Player player = new Player("TirolianMontainRunGame", 1);
        Ride(player, false);
        Assert.True(player.Saw("All paths completed."));
        Assert.True(player.Saw("die: GOOD"));
        Assert.NotNull(Player.Find("Lives/life3"));
    }

    [Fact]
    public void RidingIntoBirdsLoses()
    {
        Player player = new Player("TirolianMontainRunGame", 1);
        Ride(player, true);
        Assert.True(player.Saw("Player hit by bird!"));
        Assert.True(player.Saw("die: BAD"));
        Assert.False(player.Saw("die: GOOD"));
    }
}
