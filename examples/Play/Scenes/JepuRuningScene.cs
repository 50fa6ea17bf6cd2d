/*
 * Builds the running level: a runner whose feet report to the JepuRuning component, six ground
 * pieces with flags, three fires and three ice blocks that also report to it, and fire icons and
 * lives that ride on the camera. JepuRuning is created first, and its serialized fields are set by
 * name at the end.
 */
using EduUtils.GameUtil;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// The runner starts at x 0 on a ground line with gaps every 30 units; each stretch after the
    /// first has a flag at its start, and every other one a fire and then an ice block too tall to
    /// jump. The camera follows on x; past x 174 the run is won.
    /// </summary>
    public static class JepuRuningScene
    {
        /// <summary>
        /// The top of the ground: each piece is 1.5 tall and centred 0.75 below it, and each flag
        /// stands 0.75 above it.
        /// </summary>
        private const float GroundTop = -3.77f;

        public static void Build()
        {
            Camera camera = Kit.Camera(5, 5, 0);
            GameObject gameObject = Kit.Obj("JepuRuning");
            // Added before the runner and obstacles so JumpDetect and JepuCollAndAnim can be given
            // it as their reference.
            JepuRuning game = gameObject.AddComponent<JepuRuning>();

            // The runner stands with its feet on the ground line when its pivot is at y -3.17.
            GameObject horik = Kit.Obj("horik", null, 0, -3.17f);
            Animator animator = horik.AddComponent<Animator>();
            Rigidbody2D body = horik.AddComponent<Rigidbody2D>();
            // Stops collisions from tipping the runner over.
            body.freezeRotation = true;
            GameObject horikBody = Kit.Obj("horik_body", horik);
            Kit.Sprite(horikBody, 0.8f, 1.2f, order: 5);
            horikBody.AddComponent<PolygonCollider2D>();
            // With the runner at -3.17, the feet box centre is at -3.72 and its bottom at -3.77,
            // the ground top.
            GameObject feet = Kit.Obj("Feet", horik, 0, -0.55f);
            Kit.Box(feet, 0.5f, 0.1f);
            Kit.Add<JumpDetect>(feet, "reference", game);
            GameObject breath = Kit.Obj("FireBreath", horik, 1.2f, 0.2f);
            Kit.Sprite(breath, 1.5f, 0.6f, Color.red, 6);
            breath.SetActive(false);

            GameObject ground = Kit.Obj("Ground");
            // Paired by index, these give pieces 30, 28, 28, 28, 28 and 58 long, with a 2-unit gap
            // between each.
            float[] starts = { -10, 22, 52, 82, 112, 142 };
            float[] ends = { 20, 50, 80, 110, 140, 200 };
            GameObject[] flags = new GameObject[starts.Length];
            for (int i = 0; i < starts.Length; i++)
            {
                // Centred between start and end, for example (22 + 50) / 2 = 36, with a width of
                // 28.
                GameObject piece = Kit.Obj("ground" + (i + 1), ground, (starts[i] + ends[i]) / 2, GroundTop - 0.75f);
                Kit.Sprite(piece, ends[i] - starts[i], 1.5f);
                Kit.Box(piece, ends[i] - starts[i], 1.5f);
                // The first flag stands at -1, just behind the runner; the others stand 1.5 past
                // their piece's start, for example 23.5.
                flags[i] = Kit.Obj("flag" + i, null, i == 0 ? -1 : starts[i] + 1.5f, GroundTop + 0.75f);
                Kit.Sprite(flags[i], 0.3f, 1.5f, new Color(0, 1, 0), 1);
            }

            float[] fireAt = { 30, 90, 150 };
            GameObject[] fires = new GameObject[fireAt.Length], ices = new GameObject[fireAt.Length];
            for (int i = 0; i < fireAt.Length; i++)
            {
                fires[i] = Kit.Obj("Toon Fire " + (i + 1), null, fireAt[i], -3.0f);
                Kit.Sprite(fires[i], 0.6f, 0.6f, new Color(1, 0.5f, 0), 2);
                Kit.Box(fires[i], 0.6f, 0.6f, true);
                Kit.Add<JepuCollAndAnim>(fires[i], "mainReference", game);
                // Ten units past each fire (40, 100, 160), centred 1.5 above the ground so the
                // 3-tall block stands on it.
                ices[i] = Kit.Obj("turture" + (i + 1), null, fireAt[i] + 10, GroundTop + 1.5f);
                Kit.Sprite(ices[i], 1, 3, new Color(0.6f, 0.9f, 1), 2);
                Kit.Box(ices[i], 1, 3, true);
                Kit.Add<JepuCollAndAnim>(ices[i], "mainReference", game);
            }

            // Collected fire shows as icons at the top right of the view.
            GameObject[] icons = new GameObject[3];
            for (int i = 0; i < icons.Length; i++)
            {
                // Parented to the camera, so the icons keep their local spots (x 6, 6.8, 7.6) as
                // the view moves.
                icons[i] = Kit.Obj("collectedFire" + (i + 1), camera.gameObject, 6 + i * 0.8f, 4.3f);
                Kit.Sprite(icons[i], 0.6f, 0.6f, new Color(1, 0.5f, 0), 10);
                icons[i].SetActive(false);
            }
            LifeHUD lives = Kit.Lives(3);
            // Passing false keeps the local position (-8, 4.3), so the lives stay at the top left
            // of the moving view.
            lives.transform.SetParent(camera.transform, false);

            // Names must match JepuRuning's fields or properties; Kit.Set throws ArgumentException
            // on any it cannot find.
            Kit.Set(game, "jumpFxSound", Kit.Clip("jump", 0.3f));
            Kit.Set(game, "pickupFxSound", Kit.Clip("pickup", 0.3f));
            Kit.Set(game, "fireFxSound", Kit.Clip("fire", 1f));
            Kit.Set(game, "badFxSound", Kit.Clip("bad"));
            Kit.Set(game, "lifeHUD", lives);
            Kit.Set(game, "horik", animator);
            Kit.Set(game, "poofEffect", Kit.Effect("Poof"));
            Kit.Set(game, "goodEffect", Kit.Effect("Good"));
            Kit.Set(game, "jumpForce", 350f);
            Kit.Set(game, "speed", 3f);
            Kit.Set(game, "groundHolder", ground);
            Kit.Set(game, "iceBlocks", ices);
            Kit.Set(game, "flags", flags);
            Kit.Set(game, "horikFireBreath", breath);
            Kit.Set(game, "collectedFireBalls", icons);
            Kit.Set(game, "fireBalls", fires);
        }
    }
}
