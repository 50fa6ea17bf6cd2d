/*
 * Checks three pieces on their own: the AndroidSecondaryStorage key store, Book area clicks
 * together with the one-time services init, and SetColorWithChildren on a small hand-built tree.
 */
using System;
using Play;
using Play.Scenes;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ComponentsTests
{
    [Fact]
    public void KeyStorageReadsBackWhatWasSet()
    {
        string name = "test" + Guid.NewGuid().ToString("N");
        AndroidSecondaryStorage.SetKey(name + " b", "é value");
        // A key written with a space is read back under an underscore, so both spellings name the
        // same entry. A slash in a key makes SetKey throw FormatException.
        Assert.Equal("é value", AndroidSecondaryStorage.GetKey(name + "_b", "none"));
        Assert.True(AndroidSecondaryStorage.Exists(name + " b"));
        Assert.Equal("none", AndroidSecondaryStorage.GetKey(name, "none"));
        Assert.False(AndroidSecondaryStorage.Exists(name));
        Assert.Throws<FormatException>(() => AndroidSecondaryStorage.SetKey("a/b", "x"));
    }

    [Fact]
    public void BookAreasReportTheirMetadataAndServicesInitOnce()
    {
        Player player = new Player("Book");
        player.Run("wait 0.5");
        player.Run("click area 5_1");
        player.Run("click area 5_2");
        // Two area clicks still log UGSInitComplete only once, and area 5_2 leaves no output line
        // at all.
        Assert.Single(player.Output, l => l.EndsWith("UGSInitComplete(True)"));
        Assert.True(player.Saw("click 5_1"));
        Assert.False(player.Saw("5_2"));
    }

    [Fact]
    public void SetColorWithChildrenReachesInactiveChildren()
    {
        Engine.Reset();
        SpriteRenderer parent = Kit.Sprite(Kit.Obj("parent"));
        GameObject child = Kit.Obj("child", parent.gameObject);
        SpriteRenderer childRenderer = Kit.Sprite(child);
        // The child is deactivated before the colour call, so the assert shows that inactive
        // children are still recoloured.
        child.SetActive(false);
        parent.SetColorWithChildren(Color.red);
        Assert.Equal(Color.red, parent.color);
        Assert.Equal(Color.red, childRenderer.color);
    }
}
