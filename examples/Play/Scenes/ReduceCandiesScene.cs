using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Candies march in from the left into a 6 x 9 grid; groups of matching neighbours are clicked
    /// into the bag on the right, whose meter ends each of the two levels.
    /// </summary>
    public static class ReduceCandiesScene
    {
        private const int Rows = 6, Cols = 9;

        public static void Build()
        {
            Kit.Camera();

            GameObject gridObject = Kit.Obj("Grid");
            for (int r = 0; r < Rows; r++)
            {
                GameObject row = Kit.Obj("Row" + r, gridObject);
                for (int c = 0; c < Cols; c++) Kit.Obj("Cell" + c, row, -7f + c, 2.5f - r);
            }

            GameObject bagTop = Kit.Obj("Level1BagTop", null, 5.5f, 1.5f);

            Kit.Add<ReduceCandies>(Kit.Obj("ReduceCandies"),
                "goodFX", Kit.Clip("good"),
                "popFX", Kit.Clip("pop", 0.2f),
                "candyPrefabs", new[] { Candy("Candy", "candy"), Candy("Lolly", "lolly") },
                "levels", new[] { Level("Level1", out GameObject meter1), Level("Level2", out GameObject meter2) },
                "grid", gridObject.AddComponent<GridRep>(),
                "bagMeters", new[] { meter1, meter2 },
                "increaseAmount", 0.02f,
                "candyEffectPrefab", Kit.Effect("CandyInBag", 0.3f),
                "goodEffectPrefab", Kit.Effect("BagFull", 1f),
                "Level1BagTop", bagTop.transform,
                "canClick", false,
                "currentLevel", 0);
        }

        /// <summary>A level's backdrop with its bag and the bag's meter, empty and hidden.</summary>
        private static GameObject Level(string name, out GameObject meter)
        {
            GameObject level = Kit.Obj(name);
            Kit.Sprite(Kit.Obj("Bag", level, 5.5f, -1f), 3f, 4f, new Color(0.8f, 0.6f, 0.3f), 1);
            meter = Kit.Obj("Meter", level, 7.8f, -1f);
            Kit.Sprite(meter, 0.4f, 4f, new Color(0.2f, 0.8f, 0.2f), 2);
            meter.transform.localScale = new Vector3(1, 0, 1);
            level.SetActive(false);
            return level;
        }

        /// <summary>A candy prefab with five looks.</summary>
        private static GameObject Candy(string name, string look)
        {
            ObjectSequence candy = Kit.Sequence(name, null, 0, 0, look + "_red", look + "_green", look + "_blue", look + "_yellow", look + "_purple");
            foreach (Transform frame in candy.transform) frame.GetComponent<SpriteRenderer>().sortingOrder = 2;
            Kit.Box(candy.gameObject, 0.9f, 0.9f);
            candy.gameObject.AddComponent<CandyController>();
            return Kit.Prefab(candy.gameObject);
        }
    }
}
