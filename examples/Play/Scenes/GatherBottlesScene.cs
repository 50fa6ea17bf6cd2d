/*
 * Builds the bottle field. A Row/Cell hierarchy of empty cell objects carries a `GridRep`. Horik
 * is a kinematic body standing on row 3, column 0, and the box sits at the bottom right. There are
 * two levels of five bottles each; only level one's parent starts active. Hazard prefabs, effects
 * and sounds go to the game component together with the grid and levels.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// A 7 x 13 field; horik walks it cell by cell with the arrow keys (or WASD), gathering each
    /// level's five bottles into the box at the bottom right while hazards cost lives.
    /// </summary>
    public static class GatherBottlesScene
    {
        /// <summary>
        /// Rows run down the field and columns run across it.
        /// </summary>
        private const int Rows = 7, Cols = 13;
        private const float Step = 1.2f;

        /// <summary>
        /// Row 0 is at y 3.2 and row 6 at y -4.0; column 0 is at x -7.2 and column 12 at x 7.2.
        /// </summary>
        private static Vector3 Cell(int row, int col) => new Vector3(-7.2f + col * Step, 3.2f - row * Step, 0);

        public static void Build()
        {
            Kit.Camera();

            GameObject gridObject = Kit.Obj("Grid");
            for (int r = 0; r < Rows; r++)
            {
                GameObject row = Kit.Obj("Row" + r, gridObject);
                for (int c = 0; c < Cols; c++)
                {
                    // Each cell's path is "Grid/RowR/CellC", so "click Row3/Cell0" can reach it by
                    // the end of its path.
                    Kit.Obj("Cell" + c, row, Cell(r, c).x, Cell(r, c).y);
                }
            }
            GridRep grid = gridObject.AddComponent<GridRep>();

            GameObject box = Kit.Obj("Box", null, 6f, -3.4f);
            Kit.Sprite(box, 3.4f, 2.2f, new Color(0.6f, 0.4f, 0.2f), 1);

            // Cell(3, 0) is (-7.2, -0.4); it matches `horikInitialXCoord` 3 and
            // `horikInitialYCoord` 0, so the X coordinate here is the row.
            GameObject horik = Kit.Obj("horik", null, Cell(3, 0).x, Cell(3, 0).y);
            Kit.Sprite(horik, 0.9f, 0.9f, order: 5);
            Kit.Box(horik, 0.8f, 0.8f, true);
            horik.AddComponent<Rigidbody2D>().isKinematic = true;

            // Level one's bottles start active and level two's start inactive.
            var levels = new[]
            {
                Bottles("Level1Bottles", true, new[] { 1, 3 }, new[] { 5, 2 }, new[] { 2, 7 }, new[] { 4, 9 }, new[] { 0, 10 }),
                Bottles("Level2Bottles", false, new[] { 1, 2 }, new[] { 5, 1 }, new[] { 3, 4 }, new[] { 0, 5 }, new[] { 6, 4 })
            };

            Kit.Add<GatherBottles>(Kit.Obj("GatherBottles"),
                "goodFX", Kit.Clip("good"),
                "boopFX", Kit.Clip("boop", 0.2f),
                "badFX", Kit.Clip("bad"),
                "lifeHUD", Kit.Lives(3),
                "randomObjectPrefabs", new[] { Hazard("Rock"), Hazard("Thorns") },
                "horik", horik,
                "horikInitialXCoord", 3,
                "horikInitialYCoord", 0,
                "boxTransform", box.transform,
                "levels", levels,
                "grid", grid,
                "pickupEffectPrefab", Kit.Effect("Pickup", 0.3f),
                "goodEffectPrefab", Kit.Effect("LevelDone", 1f),
                "canClick", false);
        }

        /// <summary>A level's bottles under one parent, each standing on its cell.</summary>
        private static MultiDimensionalGameObjectArray Bottles(string name, bool active, params int[][] cells)
        {
            GameObject parent = Kit.Obj(name);
            var bottles = new GameObject[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                // Index 0 of each pair is the row and index 1 the column; they are passed as
                // `xCoord` and `yCoord` in that order.
                Vector3 at = Cell(cells[i][0], cells[i][1]);
                GameObject bottle = Kit.Obj("Bottle" + (i + 1), parent, at.x, at.y);
                Kit.Box(bottle, 0.8f, 0.8f);
                Kit.Add<BottleController>(bottle, "xCoord", cells[i][0], "yCoord", cells[i][1]);
                // Each bottle holds five colour looks as its children.
                ObjectSequence looks = Kit.Sequence("Looks", bottle, 0, 0, "bottle_green", "bottle_blue", "bottle_red", "bottle_yellow", "bottle_purple");
                // Sort order 3 draws the looks above the box (1) and the hazards (2) and below
                // horik (5).
                foreach (Transform look in looks.transform) look.GetComponent<SpriteRenderer>().sortingOrder = 3;
                bottles[i] = bottle;
            }
            parent.SetActive(active);
            return new MultiDimensionalGameObjectArray { elements = bottles };
        }

        private static GameObject Hazard(string name)
        {
            GameObject hazard = Kit.Obj(name);
            Kit.Sprite(hazard, 0.9f, 0.9f, Color.gray, 2);
            Kit.Box(hazard, 0.8f, 0.8f);
            // Returns the prefab made from the hazard object rather than the object itself.
            return Kit.Prefab(hazard);
        }
    }
}
