using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Perfume bottles in the middle, their pieces scattered around: click a loose piece, then its
    /// empty slot in the bottle (same name). Two questions with one bottle, then two with two.
    /// </summary>
    public static class PerfumeBottleGameScene
    {
        public static void Build()
        {
            Kit.Camera();
            GameObject[] bottles = { Bottle("Round", 1f), Bottle("Square", 0.8f), Bottle("Tall", 0.6f) };

            GameObject spawnPoints = Kit.Obj("SpawnPoints");
            Kit.Obj("Bottle1", Kit.Obj("Level1", spawnPoints), 0, -0.5f);
            GameObject level2 = Kit.Obj("Level2", spawnPoints);
            Kit.Obj("Bottle1", level2, -2, -0.5f);
            Kit.Obj("Bottle2", level2, 2, -0.5f);

            Kit.Add<PerfumeBottleGame>(Kit.Obj("PerfumeBottleGame"),
                "lifeHUD", Kit.Lives(3),
                "goodFX", Kit.Clip("good"),
                "clickFX", Kit.Clip("click", 0.2f),
                "flyFX", Kit.Clip("fly"),
                "badFX", Kit.Clip("bad"),
                "goodEffectPrefab", Kit.Effect("Stars"),
                "bottlePrefabs", bottles,
                "spawnPoints", spawnPoints.transform,
                "upperLimit", Kit.Obj("UpperLimit", null, -8, 3.5f).transform,
                "bottleLimitLeft", Kit.Obj("BottleLimitLeft", null, -3.5f, 2.5f).transform,
                "bottleLimitRight", Kit.Obj("BottleLimitRight", null, 3.5f, -2.5f).transform,
                "lowerLimit", Kit.Obj("LowerLimit", null, 8, -4.5f).transform);
        }

        /// <summary>A bottle prefab: cap, neck and body pieces, its contour and the hidden finished art.</summary>
        private static GameObject Bottle(string name, float bodyWidth)
        {
            GameObject bottle = Kit.Obj(name + "Bottle");
            Kit.Sprite(Kit.Obj("contour", bottle), 1.4f, 2.8f, Color.gray);
            Kit.Sprite(Kit.Obj("bottle", bottle), 1.4f, 2.8f, null, 1).enabled = false;
            Piece("sprite" + name + "Cap", bottle, 1.15f, 0.6f, 0.4f);
            Piece("sprite" + name + "Neck", bottle, 0.6f, 0.4f, 0.5f);
            Piece("sprite" + name + "Body", bottle, -0.4f, bodyWidth, 1f);
            return Kit.Prefab(bottle);
        }

        private static void Piece(string name, GameObject bottle, float y, float width, float height)
        {
            GameObject piece = Kit.Obj(name, bottle, 0, y);
            Kit.Sprite(piece, width, height, null, 2);
            Kit.Box(piece, width, height);
            piece.AddComponent<SelectableGameObject>();
        }
    }
}
