using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// The dragon flies at the left; rocks rise from the bottom edge or hang from the top one and
    /// slide left past it. Up/Down steer it clear until the flight time is over.
    /// </summary>
    public static class BatDragonGameScene
    {
        public static void Build()
        {
            Kit.Camera();
            GameObject background = Kit.Obj("Background");
            Kit.Sprite(background, 18, 10, order: -10);
            background.AddComponent<ScrollingBackground>();

            GameObject wave = Kit.Obj("Wave");
            wave.tag = "wave";
            Kit.Sprite(wave, 1.5f, 1.5f, order: 2);
            Kit.Box(wave, 1.5f, 1.5f, true);
            Kit.Prefab(wave);

            // Rocks of three lengths; each reaches past the middle of the view, so the dragon has
            // to move away from the edge the rock comes from.
            GameObject obstacle = Kit.Obj("Obstacle");
            float[] lengths = { 5.2f, 5.5f, 5.9f };
            for (int i = 0; i < lengths.Length; i++)
            {
                GameObject rock = Kit.Obj("rock" + (i + 1), obstacle, 0, lengths[i] / 2);
                rock.tag = "obstacle";
                Kit.Sprite(rock, 0.8f, lengths[i], order: 1);
                Kit.Box(rock, 0.8f, lengths[i], true);
            }
            obstacle.AddComponent<ObjectSequence>();
            obstacle.AddComponent<ObstacleMover>();
            Kit.Prefab(obstacle);

            GameObject dragon = Kit.Obj("Dragon", null, -4, 0);
            Kit.Sprite(dragon, 1.6f, 1, order: 3);
            Kit.Box(dragon, 1.4f, 0.8f, true);
            dragon.AddComponent<Rigidbody2D>();
            GameObject front = Kit.Obj("FrontSpawnPoint", dragon, 1.5f, 0);
            DragonController controller = Kit.Add<DragonController>(dragon,
                "wavePrefab", wave,
                "frontSpawnPoint", front.transform);

            Kit.Add<BatDragonGame>(Kit.Obj("BatDragonGame"),
                "lifeHUD", Kit.Lives(3),
                "hitSFX", Kit.Clip("hit"),
                "finishSFX", Kit.Clip("finish", 1.5f),
                "waveSpawnSFX", Kit.Clip("wave", 0.8f),
                "hiTEffectCleaner", Kit.Effect("HitEffect"),
                "dragonController", controller,
                "obstaclePrefab", obstacle);
        }
    }
}
