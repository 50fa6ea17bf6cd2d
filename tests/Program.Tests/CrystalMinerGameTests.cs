/*
 * Plays CrystalMinerGame by stepping the engine one frame at a time until the swinging hook lines
 * up with an active, collidable object that has the wanted tag. "Lines up" means the hook's angle
 * is within 3 degrees of the angle from the hook's pivot to that object; the test then clicks to
 * drop the hook. Five crystal drops clear both levels and win. A single mole drop plays the bad
 * sound without ending the game.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class CrystalMinerGameTests
{
    /// <summary>The angle from straight down below the hook's pivot, as the hook's z rotation counts it.</summary>
    private static float AngleFromPivot(Vector3 pivot, Vector3 point) =>
        Mathf.Atan2(point.x - pivot.x, pivot.y - point.y) * Mathf.Rad2Deg;

    private static float HookAngle(Transform hook)
    {
        float z = hook.eulerAngles.z;
        // Maps 0..360 onto -180..180 so it can be compared with AngleFromPivot; for example, 350
        // becomes -10.
        return z > 180 ? z - 360 : z;
    }

    /// <summary>Waits until the swinging hook points at an element with that tag, then clicks to drop it.</summary>
    private static void DropAt(Player player, string tag)
    {
        Transform hook = Player.Find("Hook").transform;
        // Once game time reaches 60, the loop returns without clicking, so a drop that never lines
        // up shows as failed asserts rather than a hang.
        while (Time.time < 60)
        {
            Engine.Step();
            // Frames in which HookHead cannot be found are skipped, and no drop is tried in them.
            if (Player.Find("HookHead") == null) continue;
            if (Engine.SceneObjects.Any(o => o.activeInHierarchy && o.CompareTag(tag) && o.GetComponent<Collider2D>().enabled
                                             && Mathf.Abs(AngleFromPivot(hook.position, o.transform.position) - HookAngle(hook)) < 3))
            {
                player.Click(Vector3.zero);
                return;
            }
        }
    }

    [Fact]
    public void CatchingEveryCrystalOfBothLevelsWins()
    {
        Player player = new Player("CrystalMinerGame", 1);
        for (int i = 0; i < 5; i++) DropAt(player, "crystal");
        player.Run("wait 3");
        Assert.Equal(5, player.Output.Count(l => l.Contains("Good!")));
        Assert.Equal(2, player.Output.Count(l => l.Contains("Level complete!")));
        Assert.True(player.Saw("die: GOOD"));
    }

    [Fact]
    public void AMolePlaysTheBadSound()
    {
        Player player = new Player("CrystalMinerGame", 1);
        DropAt(player, "mole");
        player.Run("wait 3");
        Assert.True(player.Saw("Bad!"));
        Assert.True(player.Saw("sound bad"));
        Assert.False(player.Saw("die:"));
    }
}
