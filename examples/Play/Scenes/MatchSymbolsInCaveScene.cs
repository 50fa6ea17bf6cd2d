/*
 * Builds the cave scene: a camera, a solid floor, one falling symbol prefab and the
 * MatchSymbolsInCave object that receives lives, clips, a star effect and that prefab.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>Six symbols drop onto the cave floor; two clicks on a pair match it.</summary>
    public static class MatchSymbolsInCaveScene
    {
        public static void Build()
        {
            Kit.Camera();
            GameObject floor = Kit.Obj("Floor", null, 0, -4.5f);
            Kit.Sprite(floor, 20, 1);
            Kit.Box(floor, 20, 1);

            // Thirteen frames are created, named symbol0 to symbol12.
            string[] frames = new string[13];
            for (int i = 0; i < frames.Length; i++) frames[i] = "symbol" + i;
            ObjectSequence symbol = Kit.Sequence("Symbol", null, 0, 0, frames);
            Kit.Sprite(symbol.gameObject, 1.5f, 1.5f, order: 1);
            Kit.Box(symbol.gameObject, 1.5f, 1.5f);
            // The body together with the non-trigger box makes the symbol's copies fall and come
            // to rest on the floor's box.
            symbol.gameObject.AddComponent<Rigidbody2D>();
            symbol.gameObject.AddComponent<SymbolController>();
            Kit.Prefab(symbol);

            Kit.Add<MatchSymbolsInCave>(Kit.Obj("MatchSymbolsInCave"),
                "lifeHUD", Kit.Lives(3),
                "finishFX", Kit.Clip("finish", 1.5f),
                "goodFX", Kit.Clip("good"),
                "clickFX", Kit.Clip("click", 0.2f),
                "badFX", Kit.Clip("bad"),
                "starsFX", Kit.Effect("Stars"),
                "symbolPrefab", symbol);
        }
    }
}
