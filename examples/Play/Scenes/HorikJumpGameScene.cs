/*
 * Builds the jump level: a camera, solid ground, a column of trigger marks, Horik with a physics
 * body, a camera follower and the game object. Horik's script is created before the follower and
 * the game object, because both are handed references to him. Each component's serialized fields
 * are set by name through Kit.Add.
 */
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Horik jumps off the ground and climbs a zigzag of glows, steered left and right, past
    /// clouds, to the finish line high above; the camera follows him.
    /// </summary>
    public static class HorikJumpGameScene
    {
        public static void Build()
        {
            Camera camera = Kit.Camera();

            GameObject ground = Kit.Obj("Ground", null, 0, -5);
            ground.tag = "ground";
            // Unlike the marks' trigger boxes, the ground's box is solid.
            Kit.Sprite(ground, 30, 1);
            Kit.Box(ground, 30, 1);

            // Glows alternate sides as they climb 4 units at a time, from y -2 to 14. The clouds
            // sit on the outer side between them, and the 8-wide finish bar is at 18.5.
            Mark("Glow", "glow", 0.8f, 0.8f, 2, -2);
            Mark("Glow", "glow", 0.8f, 0.8f, -1.5f, 2);
            Mark("Glow", "glow", 0.8f, 0.8f, 1.5f, 6);
            Mark("Glow", "glow", 0.8f, 0.8f, -1.5f, 10);
            Mark("Glow", "glow", 0.8f, 0.8f, 1.5f, 14);
            Mark("Cloud", "obstacle", 1.5f, 0.8f, 2.5f, 3);
            Mark("Cloud", "obstacle", 1.5f, 0.8f, -2.5f, 7.5f);
            Mark("Cloud", "obstacle", 1.5f, 0.8f, 2.5f, 11.5f);
            Mark("Finish", "Finish", 8, 0.6f, 0, 18.5f);

            GameObject horik = Kit.Obj("Horik", null, 0, -3);
            // Sorting order 2 draws Horik over the marks, which use order 1.
            Kit.Sprite(horik, 1, 1, order: 2);
            Kit.Box(horik, 0.8f, 0.9f, true);
            Rigidbody2D body = horik.AddComponent<Rigidbody2D>();
            // Frozen rotation keeps the box upright when it hits edges.
            body.freezeRotation = true;
            horik.AddComponent<Animator>();
            // The script's "rb" field gets the same body that was just added.
            Horik script = Kit.Add<Horik>(horik, "rb", body);

            Kit.Add<FollowerCam>(camera.gameObject, "target", horik.transform, "followSpeed", 3f);

            Kit.Add<HorikJumpGame>(Kit.Obj("HorikJumpGame"),
                "goodSFX", Kit.Clip("good"),
                "badSFX", Kit.Clip("bad"),
                "horik", script);
        }

        private static void Mark(string name, string tag, float width, float height, float x, float y)
        {
            GameObject go = Kit.Obj(name, null, x, y);
            go.tag = tag;
            Kit.Sprite(go, width, height, order: 1);
            // The trigger box matches the sprite size exactly.
            Kit.Box(go, width, height, true);
        }
    }
}
