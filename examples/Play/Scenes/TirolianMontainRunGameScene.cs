/*
 * Builds a downhill ride over four ropes laid end to end along five corner points, each rope with
 * a hidden rider and an end post, plus bird and rock prefabs that two spawners use. All parts are
 * then handed to the TirolianMontainRunGame component along with the following camera, the lives
 * display, three sounds and an effect.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Four ropes zigzag down the mountain, each starting where the last one ends. Birds cross the
    /// view from the side and rocks fall from above; the camera follows the end of the rope ridden.
    /// </summary>
    public static class TirolianMontainRunGameScene
    {
        public static void Build()
        {
            Camera camera = Kit.Camera(5, -1, 5);
            FollowerCam follower = Kit.Add<FollowerCam>(camera.gameObject, "followSpeed", 2f);
            GameObject gameObject = Kit.Obj("TirolianMontainRunGame");
            TirolianMontainRunGame game = gameObject.AddComponent<TirolianMontainRunGame>();

            // Rope i runs from points[i] to points[i + 1], so five points give four ropes and each
            // rope starts where the one before it ends.
            Vector2[] points = { new Vector2(-5, 7), new Vector2(3, 4), new Vector2(-4, 0), new Vector2(3, -4), new Vector2(-4, -8) };
            TirolianRope[] ropes = new TirolianRope[points.Length - 1];
            for (int i = 0; i < ropes.Length; i++)
            {
                GameObject rope = Kit.Obj("Rope" + (i + 1), null, points[i].x, points[i].y);
                GameObject rider = Kit.Obj("Rider", rope);
                rider.tag = "Player";
                Kit.Sprite(rider, 0.8f, 1, order: 5);
                Kit.Box(rider, 0.8f, 1);
                rider.SetActive(false);
                // The end post is a child of the rope, so its position is the next point minus
                // this one. For rope 1 that is (3, 4) - (-5, 7) = (8, -3), which puts the post on
                // (3, 4), where rope 2 starts.
                GameObject end = Kit.Obj("End", rope, points[i + 1].x - points[i].x, points[i + 1].y - points[i].y);
                Kit.Sprite(end, 0.2f, 1.5f, new Color(0.5f, 0.3f, 0.1f), 1);
                ropes[i] = rope.AddComponent<TirolianRope>();
            }

            // Birds and rocks are two-frame sequences; each frame gets its own box before the
            // sequence becomes a prefab.
            ObjectSequence bird = Kit.Sequence("Bird", null, 0, 0, "bird1", "bird2");
            foreach (GameObject frame in bird.children) Kit.Box(frame, 1, 0.6f, true);
            Kit.Prefab(bird);
            ObjectSequence rock = Kit.Sequence("Rock", null, 0, 0, "rock1", "rock2");
            foreach (GameObject frame in rock.children) Kit.Box(frame, 0.8f, 0.8f, true);
            Kit.Prefab(rock);

            // The spawners get the game component as mainScript. Birds are set to come every 3
            // seconds and rocks every 5 seconds.
            BirdSpawner birds = Kit.Add<BirdSpawner>(Kit.Obj("BirdSpawner"),
                "spawnInterval", 3f,
                "moveDuration", 5f,
                "xOffset", 2f,
                "verticalOffset", 2.5f,
                "mainScript", game,
                "birdPrefab", bird);
            ObstacleSpawner rocks = Kit.Add<ObstacleSpawner>(Kit.Obj("ObstacleSpawner"),
                "prefabToSpawn", rock,
                "spawnInterval", 5f,
                "targetY", -10f,
                "moveSpeed", 2f,
                "mainScript", game);

            LifeHUD lives = Kit.Lives(3);
            // With worldPositionStays false the lives display keeps its local offset under the
            // camera, so it moves with the following camera.
            lives.transform.SetParent(camera.transform, false);
            Kit.Set(game, "lifeHUD", lives);
            Kit.Set(game, "goodSFX", Kit.Clip("good", 1.5f));
            Kit.Set(game, "badSFX", Kit.Clip("bad"));
            Kit.Set(game, "downSFX", Kit.Clip("down", 1.5f));
            Kit.Set(game, "poofFX", Kit.Effect("Poof"));
            Kit.Set(game, "paths", ropes);
            Kit.Set(game, "cam", follower);
            // Both spawners are typed as AbstractSpawner, so birds and rocks fit into one array.
            Kit.Set(game, "spawners", new AbstractSpawner[] { birds, rocks });
            Kit.Set(game, "descentSpeed", 1.5f);
        }
    }
}
