/*
 * Builds the flag-finding stage: a flag prefab whose 29 frames are child sprites, five position
 * groups of two to six places drawn from six fixed stage spots, and two curtains, all passed with
 * clips, effects and a three-life display to a FindFlags component through Kit.Add's name and
 * value pairs.
 */
using EduUtils.GameUtil;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// A stage between two curtains. Flags (a sequence of 29) take places from the position group of
    /// the round: n flags use group n-1, which has n+1 places, the last one for the new flag.
    /// </summary>
    public static class FindFlagsScene
    {
        /// <summary>
        /// Six stage spots in two rows of three; every group takes its places from these, so groups
        /// share coordinates.
        /// </summary>
        private static readonly Vector2[] Places =
        {
            new Vector2(-3.5f, 2), new Vector2(0, 2), new Vector2(3.5f, 2),
            new Vector2(-3.5f, -1.5f), new Vector2(0, -1.5f), new Vector2(3.5f, -1.5f)
        };

        public static void Build()
        {
            Kit.Camera();
            string[] frames = new string[29];
            for (int i = 0; i < frames.Length; i++) frames[i] = "flag" + (i + 1);
            GameObject flag = Kit.Sequence("Flag", null, 0, 0, frames).gameObject;
            Kit.Sprite(flag, 1.6f, 1.1f, order: 1);
            Kit.Box(flag, 1.6f, 1.1f);
            Kit.Prefab(flag);

            MultiDimensionalGameObjectArray[] positions = new MultiDimensionalGameObjectArray[5];
            for (int g = 0; g < positions.Length; g++)
            {
                GameObject group = Kit.Obj("Positions" + (g + 1));
                GameObject[] places = new GameObject[g + 2];
                for (int j = 0; j < places.Length; j++)
                {
                    // Since 5 and 6 share no factor, j*5 mod 6 differs for each j below 6, so no
                    // group repeats a spot; for example group 1 (g=1) takes spots 3, 2, 1 for j =
                    // 0, 1, 2, and g*3 starts odd groups on the lower row.
                    Vector2 p = Places[(j * 5 + g * 3) % Places.Length];
                    places[j] = Kit.Obj("Place" + (j + 1), group, p.x, p.y);
                }
                positions[g] = new MultiDimensionalGameObjectArray { elements = places };
            }

            Kit.Add<FindFlags>(Kit.Obj("FindFlags"),
                "lifeHUD", Kit.Lives(3),
                "goodFX", Kit.Clip("good"),
                "badFX", Kit.Clip("bad"),
                "moveFX", Kit.Clip("move", 0.2f),
                "curtainsClosingFX", Kit.Clip("curtainsClosing", 1),
                "curtainsOpeningFX", Kit.Clip("curtainsOpening", 1),
                "flagPrefab", flag,
                "curtains", new[] { Curtain("CurtainLeft", -8), Curtain("CurtainRight", 8) },
                "goodEffectPrefab", Kit.Effect("GoodEffect", 1),
                "startEffectPrefab", Kit.Effect("StartEffect"),
                "flagPositions", positions);
        }

        /// <summary>Open at the side; closed (x -2.84 / 2.8) the two meet over the stage.</summary>
        private static Transform Curtain(string name, float x)
        {
            GameObject curtain = Kit.Obj(name, null, x, 0);
            // Sorting order 5 draws the curtains over the flags at order 1, and their height of 10
            // fills the view of a size-5 camera.
            Kit.Sprite(curtain, 5.7f, 10, new Color(0.5f, 0, 0, 1), 5);
            return curtain.transform;
        }
    }
}
