/*
 * Builds the bee chase. Horik's body carries a hidden closed-eyes head and two eyes handed to a
 * `Looker`. Separate target and mouth points are placed below. A yellow cursor marker follows the
 * mouse. The bee and bullet are turned into prefabs, and seven spawn points are laid along the top
 * and sides. All of these, with sounds, delays and effects, are handed to the game component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>Bees fly from the edges toward Horik's face; clicking a bee makes Horik shoot it.</summary>
    public static class ChaseTheBeeGameScene
    {
        /// <summary>
        /// Shared by the cursor marker and the bee.
        /// </summary>
        private static readonly Color Yellow = new Color(1, 0.85f, 0.1f);

        public static void Build()
        {
            Kit.Camera();
            GameObject horik = Kit.Obj("Horik", null, 0, -3);
            Kit.Sprite(horik, 3, 3);
            GameObject closedEyes = Kit.Obj("HeadEyesClosed", horik, 0, 0.5f);
            Kit.Sprite(closedEyes, 2, 1.2f, order: 1);
            // The closed-eyes head starts hidden; the field name "eyesCloseddHead" is passed as it
            // stands.
            closedEyes.SetActive(false);
            BeeGameHorikControler horikControler = Kit.Add<BeeGameHorikControler>(horik, "eyesCloseddHead", closedEyes);
            GameObject eyes = Kit.Obj("Eyes", horik, 0, 0.8f);
            Kit.Add<Looker>(eyes, "eyes", new[] { Eye("EyeLeft", eyes, -0.5f), Eye("EyeRight", eyes, 0.5f) });
            GameObject target = Kit.Obj("HorikTarget", null, 0, -2.5f);
            GameObject mouth = Kit.Obj("HorikMouth", null, 0, -3.3f);

            GameObject cursor = Kit.Obj("CursorEffect");
            Kit.Sprite(cursor, 0.3f, 0.3f, Yellow, 20);
            cursor.AddComponent<BeeEffectMouseFollower>();

            GameObject bee = Kit.Obj("Bee");
            Kit.Sprite(bee, 1, 0.8f, Yellow, 5);
            // The box that `Kit.Box` returns is handed over as the bee's collider object, and each
            // flight lasts 4 seconds.
            BeeControler beeControler = Kit.Add<BeeControler>(bee, "colliderObject", Kit.Box(bee, 1, 0.8f), "flyDuration", 4f);
            Kit.Prefab(bee);
            GameObject bullet = Kit.Obj("Bullet");
            Kit.Sprite(bullet, 0.3f, 0.3f, Color.black, 6);
            Kit.Prefab(bullet);

            List<Transform> spawnPoints = new List<Transform>();
            // Seven points: five along the top between x -8 and 8, and two at the sides at y 0.
            float[,] points = { { -8, 4 }, { -4, 4.5f }, { 0, 4.7f }, { 4, 4.5f }, { 8, 4 }, { -8.5f, 0 }, { 8.5f, 0 } };
            for (int i = 0; i < points.GetLength(0); i++)
                spawnPoints.Add(Kit.Obj("SpawnPoint" + (i + 1), null, points[i, 0], points[i, 1]).transform);

            Kit.Add<ChaseTheBeeGame>(Kit.Obj("ChaseTheBeeGame"),
                "lifeHUD", Kit.Lives(3),
                "bg", Kit.Clip("bg", 30), "goodFX", Kit.Clip("good"), "badFX", Kit.Clip("bad"),
                "buzzFX", Kit.Clip("buzz", 0.3f), "fireFX", Kit.Clip("fire", 0.2f),
                "horikTarget", target, "horikMouthPosition", mouth,
                "beePrefab", beeControler, "bulletPrefab", bullet, "horik", horikControler,
                "minDelay", 2, "maxDelay", 4,
                "badEffectPrefab", Kit.Effect("BadEffect"), "boomEffectPrefab", Kit.Effect("BoomEffect"),
                "beeToleranceDistance", 2f,
                "spawnPoints", spawnPoints.ToArray(),
                "gameLengthInSeconds", 60f);
        }

        /// <summary>An eye that turns toward the mouse, with its pupil as child 0.</summary>
        private static Transform Eye(string name, GameObject parent, float x)
        {
            // The pupil is the eye's first child, placed 0.12 to the right of the eye's centre.
            GameObject eye = Kit.Obj(name, parent, x, 0);
            Kit.Sprite(eye, 0.5f, 0.5f, order: 2);
            Kit.Sprite(Kit.Obj("Pupil", eye, 0.12f, 0), 0.2f, 0.2f, Color.black, 3);
            return eye.transform;
        }
    }
}
