/*
 * Builds the jar and fruit game: a camera, a shared jar prefab and one JarFruitGame that holds
 * three levels, starting at index 0. Each level is built under its own root, hidden, and its level
 * component is added to that root with references to the objects built for it. Both counting
 * levels get the same jar prefab. The fruit level's board and generator are wired to pieces made
 * by Element.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Three rounds: count the jars on four shelves and put each number card on the right shelf's
    /// paper, then fill four jars by crushing fruit on a 7 x 7 board, then count jars again.
    /// </summary>
    public static class JarFruitGameScene
    {
        private static readonly string[] Fruits = { "apple", "pear", "plum", "cherry" };
        /// <summary>
        /// Shelf heights run from top to bottom, 2.586667 apart. A shelf bar is drawn 0.8 below
        /// each height, and the paper and card share it. The same array is also passed to the
        /// counting level.
        /// </summary>
        private static readonly float[] ShelfY = { 4.0f, 1.413333f, -1.173333f, -3.76f };
        private const int Size = 7;
        /// <summary>
        /// With 7 cells of 1.1, cell centres span -3.3 to 3.3 across and 2.9 down to -3.7.
        /// </summary>
        private const float CellSize = 1.1f;

        public static void Build()
        {
            Kit.Camera();

            // The frames follow the order of Fruits, so frame index t is the jar for fruit t.
            ObjectSequence jar = Kit.Sequence("Jar", null, 0, 0, "jar_apple", "jar_pear", "jar_plum", "jar_cherry");
            Kit.Prefab(jar);

            Kit.Add<JarFruitGame>(Kit.Obj("JarFruitGame"),
                "_lifeHUD", Kit.Lives(3),
                "finishSFX", Kit.Effect("Finish", 1f),
                "goodFX", Kit.Clip("good"),
                "badFX", Kit.Clip("bad"),
                "clickFX", Kit.Clip("click", 0.2f),
                "matchFX", Kit.Clip("match", 0.3f),
                "finishFX", Kit.Clip("finish", 1.5f),
                "_levels", new AbstractJarFruitLevel[] { JarCount("JarCount1", jar), FruitCrush(), JarCount("JarCount2", jar) },
                "_currentLevelIndex", 0);
        }

        /// <summary>Shelves for the jars, a paper on each shelf and four number cards, hidden.</summary>
        private static AbstractJarCountLevel JarCount(string name, ObjectSequence jar)
        {
            // The shelves object stays empty here and is passed as the parent transform for the
            // level's jars.
            GameObject root = Kit.Obj(name);
            GameObject shelves = Kit.Obj("Shelves", root);
            var papers = new GameObject[4];
            var cards = new ObjectSequence[4];
            for (int i = 0; i < 4; i++)
            {
                Kit.Sprite(Kit.Obj("Shelf" + (i + 1), root, -3.25f, ShelfY[i] - 0.8f), 10f, 0.2f, new Color(0.5f, 0.3f, 0.1f));
                papers[i] = Kit.Obj("Paper" + (i + 1), root, 3.8f, ShelfY[i]);
                Kit.Sprite(papers[i], 1.8f, 1.4f, order: 1);
                Kit.Box(papers[i], 1.8f, 1.4f);
                // The card sits at x 7.2, to the right of its paper at 3.8, and shows the frames
                // "1" to "5".
                cards[i] = Kit.Sequence("Card" + (i + 1), root, 7.2f, ShelfY[i], "1", "2", "3", "4", "5");
                Kit.Sprite(cards[i].gameObject, 1.4f, 1.4f, new Color(1f, 0.9f, 0.5f), 1);
                Kit.Box(cards[i].gameObject, 1.4f, 1.4f);
                // Kit.Sequence gives the frames order 0, which would hide them under the card's
                // own sprite at order 1, so they are raised to 2.
                foreach (Transform frame in cards[i].transform) frame.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
            root.SetActive(false);
            // Jars are spread from x -7.5 to 1, which stays left of the papers, with 5 per shelf.
            return Kit.Add<AbstractJarCountLevel>(root,
                "_root", root,
                "jarSequence", jar,
                "circleNumbers", cards,
                "papers", papers,
                "parent", shelves.transform,
                "countPerShelf", 5,
                "startX", -7.5f,
                "endX", 1f,
                "shelfY", ShelfY);
        }

        /// <summary>The board, the row of spawn cells above it, the fruit generator and four jars, hidden.</summary>
        private static FruitCrushLevel FruitCrush()
        {
            GameObject root = Kit.Obj("FruitCrush");
            GridRep grid = Grid("Grid", root, 0, true);
            // The hidden grid is raised by Size * CellSize = 7.7, so its bottom row lands at -3.7
            // + 7.7 = 4.0. That is one cell above the board's top row at 2.9, giving the row of
            // spawn cells.
            GridRep invisibleGrid = Grid("InvisibleGrid", root, Size * CellSize, false);

            var candies = new CrushCandyElement[4];
            // Fruit pieces get types 0 to 3 and matchable set to true. Their carried child is
            // named like "0_apple".
            for (int t = 0; t < 4; t++) candies[t] = Element(Fruits[t], t, t + "_" + Fruits[t], true);
            var tools = new CrushCandyElement[4];
            string[] toolNames = { "Spoon", "Ladle", "Whisk", "Sieve" };
            // Tools get types 4 to 7, so no tool shares a type with a fruit, and they are not
            // matchable.
            for (int t = 0; t < 4; t++) tools[t] = Element(toolNames[t], t + 4, toolNames[t].ToLowerInvariant(), false);
            AiurelCandyGenerator generator = Kit.Add<AiurelCandyGenerator>(Kit.Obj("Generator", root),
                "candiePrefabs", candies, "toolPrefabs", tools, "given", 0, "toolsGiven", 0);

            var jams = new GameObject[4];
            var okSigns = new GameObject[4];
            var goodEffects = new GameObject[4];
            // The jars sit at x ±6.5, clear of the board, whose cells reach only ±3.85.
            Vector2[] jarAt = { new Vector2(-6.5f, 1.5f), new Vector2(6.5f, 1.5f), new Vector2(-6.5f, -2.5f), new Vector2(6.5f, -2.5f) };
            for (int i = 0; i < 4; i++)
            {
                GameObject jar = Kit.Obj("Jar" + (i + 1) + "_" + Fruits[i], root, jarAt[i].x, jarAt[i].y);
                Kit.Sprite(jar, 1.6f, 2.2f, new Color(0.8f, 0.9f, 1f), 1);
                jams[i] = Kit.Obj("Jam", jar);
                Kit.Sprite(jams[i], 1.4f, 2f, new Color(0.8f, 0.1f, 0.3f), 2);
                // Each jam bar starts at 0 percent and scales vertically; jarFillValue 10 is
                // handed to the level.
                Kit.Add<ScalingBar>(jams[i], "_precentage", 0f, "vertical", true);
                okSigns[i] = Kit.Obj("OkSign", jar, 0, 1.4f);
                Kit.Sprite(okSigns[i], 0.6f, 0.6f, new Color(0.2f, 0.8f, 0.2f), 4);
                okSigns[i].SetActive(false);
                goodEffects[i] = Kit.Obj("GoodEffect", jar);
                // Order 0 puts the effect behind its jar, which is drawn at 1.
                Kit.Sprite(goodEffects[i], 2f, 2.6f, new Color(1f, 0.9f, 0.2f), 0);
                goodEffects[i].SetActive(false);
            }

            root.SetActive(false);
            return Kit.Add<FruitCrushLevel>(root,
                "_root", root,
                "grid", grid,
                "invisibleGrid", invisibleGrid,
                "generator", generator,
                "bottleJams", jams,
                "bottleOkSigns", okSigns,
                "bottleGoodEffects", goodEffects,
                "jarFillValue", 10f,
                "currentLevel", 0,
                "game_enabled", true);
        }

        /// <summary>Rows of cells, row 0 on top, the board's centre raised by up; board cells take clicks.</summary>
        private static GridRep Grid(string name, GameObject parent, float up, bool board)
        {
            GameObject gridObject = Kit.Obj(name, parent, 0, up);
            for (int r = 0; r < Size; r++)
            {
                GameObject row = Kit.Obj("Row" + r, gridObject);
                for (int c = 0; c < Size; c++)
                {
                    // For example, row 0, cell 0 sits at (-3.3, 2.9) and row 6, cell 6 at (3.3,
                    // -3.7).
                    GameObject cell = Kit.Obj("Cell" + c, row, (c - 3) * CellSize, 2.9f - r * CellSize);
                    // Spawn-grid cells are bare positions with no sprite or collider.
                    if (!board) continue;
                    Kit.Sprite(cell, CellSize, CellSize, new Color(0.9f, 0.85f, 0.7f), 0);
                    Kit.Box(cell, CellSize, CellSize);
                }
            }
            // GridRep is added only after every row and cell exists under the grid object.
            return gridObject.AddComponent<GridRep>();
        }

        /// <summary>A board piece: child 0 its background, child 1 the explosion, child 2 what it carries.</summary>
        private static CrushCandyElement Element(string name, int type, string carried, bool matchable)
        {
            GameObject go = Kit.Obj(name);
            // Children are created in the order background, explosion, carried, which fixes their
            // indices.
            SpriteRenderer background = Kit.Sprite(Kit.Obj("Background", go), 1f, 1f, order: 1);
            GameObject explosion = Kit.Obj("Explosion", go);
            // Order 3 draws the explosion over the carried item at 2.
            Kit.Sprite(explosion, 1.2f, 1.2f, new Color(1f, 0.9f, 0.2f), 3);
            explosion.AddComponent<ExplosionEvent>();
            explosion.SetActive(false);
            Kit.Sprite(Kit.Obj(carried, go), 0.8f, 0.8f, order: 2);
            Kit.Add<AiurelCrushElement>(go,
                "explosionObject", explosion,
                "bgSpriteRenderer", background,
                "matchable", matchable,
                "movable", true,
                "type", type,
                "isBlocking", false,
                "willMoveToMatch", false);
            // The GameObject is marked as the prefab, and its crush component is what goes into
            // the generator's arrays.
            return Kit.Prefab(go.GetComponent<AiurelCrushElement>());
        }
    }
}
