/*
 * Builds both butterfly levels and wires them into the game component. Level one has four
 * clickable circles. Each circle is a sequence whose children are the four life steps. Level two
 * has a body, four left wing parts mirrored by four clickable right parts, and one clickable
 * pencil for each colour. Each level's root is left inactive after its component is added, and the
 * game gets the two level components in order.
 */
using EduUtils.Visual;
using UnityEngine;
using Pencil = ButterflyLevelTwo.ColorPencilType;

namespace Play.Scenes
{
    /// <summary>
    /// Level one: four circles show the steps of a butterfly's life; swapping two circles at a time
    /// puts them in order. Level two: the left wing's parts are coloured; each right part is painted
    /// with the pencil of its left twin.
    /// </summary>
    public static class ButterflyGameScene
    {
        /// <summary>
        /// This order is the child order of every circle's sequence.
        /// </summary>
        private static readonly string[] Steps = { "egg", "caterpillar", "chrysalis", "butterfly" };

        /// <summary>
        /// Pairs each pencil type with the colour used both for its colour definition and for its
        /// pencil sprite.
        /// </summary>
        private static readonly (Pencil type, Color color)[] Colors =
        {
            (Pencil.RED, new Color(1, 0, 0)), (Pencil.GREEN, new Color(0, 0.7f, 0)),
            (Pencil.BLUE, new Color(0, 0.3f, 1)), (Pencil.YELLOW, new Color(1, 0.9f, 0)),
            (Pencil.PURPLE, new Color(0.6f, 0.2f, 0.8f)), (Pencil.ORANGE, new Color(1, 0.5f, 0)),
            (Pencil.PINK, new Color(1, 0.5f, 0.7f))
        };

        public static void Build()
        {
            Kit.Camera();

            GameObject levelOne = Kit.Obj("LevelOne");
            GameObject rootOne = Kit.Obj("LevelOneRoot", levelOne);
            var circles = new ObjectSequence[Steps.Length];
            for (int i = 0; i < circles.Length; i++)
            {
                // Circles sit 3 units apart: x = -4.5, -1.5, 1.5, 4.5.
                circles[i] = Kit.Sequence("Circle" + (i + 1), rootOne, -4.5f + 3 * i, 0, Steps);
                circles[i].transform.localScale = new Vector3(2, 2, 1);
                Kit.Box(circles[i].gameObject);
            }
            Kit.Add<ButterflyLevelOne>(levelOne, "_root", rootOne, "butterflyCircles", circles);
            rootOne.SetActive(false);

            GameObject levelTwo = Kit.Obj("LevelTwo");
            GameObject rootTwo = Kit.Obj("LevelTwoRoot", levelTwo);
            Kit.Sprite(Kit.Obj("Body", rootTwo, 0, 0.8f), 0.6f, 4, Color.gray);
            var lefts = new ButterflyLeftPart[4];
            var rights = new SpriteRenderer[4];
            for (int i = 0; i < 4; i++)
            {
                // The parts of index i sit at (±1.5, 2), (±3.5, 2), (±1.5, -0.5) and (±3.5, -0.5).
                // LeftWingN is at -x and RightWingN at +x, so twins share index N-1 in `lefts` and
                // `rights`.
                float x = i % 2 == 0 ? 1.5f : 3.5f, y = i < 2 ? 2 : -0.5f;
                GameObject left = Kit.Obj("LeftWing" + (i + 1), rootTwo, -x, y);
                Kit.Sprite(left, 1.8f, 2.2f);
                lefts[i] = left.AddComponent<ButterflyLeftPart>();
                GameObject right = Kit.Obj("RightWing" + (i + 1), rootTwo, x, y);
                rights[i] = Kit.Sprite(right, 1.8f, 2.2f);
                // Only the right parts get a box, so only they can be clicked.
                Kit.Box(right, 1.8f, 2.2f);
            }
            var colors = new ButterflyLevelTwo.ColorDefinition[Colors.Length];
            var pencils = new ButterflyLevelTwo.ColorPencilDefinition[Colors.Length];
            for (int i = 0; i < Colors.Length; i++)
            {
                colors[i] = new ButterflyLevelTwo.ColorDefinition { Color = Colors[i].color, PencilType = Colors[i].type };
                // The seven pencils run from x = -6 to x = 6 in steps of 2, and each is named from
                // its type, as in "RedPencil".
                GameObject pencil = Kit.Obj(Name(Colors[i].type) + "Pencil", rootTwo, -6 + 2 * i, -3.8f);
                Kit.Box(pencil, 0.6f, 1.8f);
                pencils[i] = new ButterflyLevelTwo.ColorPencilDefinition
                {
                    PencilType = Colors[i].type, PencilRenderer = Kit.Sprite(pencil, 0.6f, 1.8f, Colors[i].color, 1)
                };
            }
            Kit.Add<ButterflyLevelTwo>(levelTwo, "_root", rootTwo, "butterflyLeftSprites", lefts,
                "butterflyRightSprites", rights, "butterflyColorDefinitions", colors, "colorPencilDefinition", pencils);
            rootTwo.SetActive(false);

            Kit.Add<ButterflyGame>(Kit.Obj("ButterflyGame"),
                "lifeHUD", Kit.Lives(3),
                "GoodSound", Kit.Clip("good", 1),
                "BadSound", Kit.Clip("bad"),
                "ClickSound", Kit.Clip("click", 0.2f),
                "SwapSound", Kit.Clip("swap", 0.4f),
                "goodEffectParticles", Kit.Effect("Stars"),
                "levels", new ButterflyAbstractLevel[] { levelOne.GetComponent<ButterflyLevelOne>(), levelTwo.GetComponent<ButterflyLevelTwo>() });
        }

        /// <summary>
        /// Keeps the first letter of the enum name and lowercases the rest: PURPLE gives "Purple".
        /// </summary>
        private static string Name(Pencil type) => type.ToString()[0] + type.ToString().Substring(1).ToLowerInvariant();
    }
}
