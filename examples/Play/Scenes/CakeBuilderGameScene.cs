/*
 * Builds both cake levels, the shared relisten button and star banner, and the game component that
 * receives the sounds and the two levels. Level one has five hidden layers on a stand and four
 * hidden spreads between them. It also has five clickable base sequences along the bottom and four
 * clickable spread buttons named by index. Level two has a clickable cake, four decorations in a
 * column, and Done and Reset buttons. Each level root is left inactive once its component is
 * added.
 */
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Level one: the cake is stacked on the right from the biggest base (4) up to the smallest (0),
    /// picking the bases from a row at the bottom left and the asked spread between two bases from
    /// the buttons named "0".."3". Level two: decorations from the left column go on the cake; Done
    /// finishes it.
    /// </summary>
    public static class CakeBuilderGameScene
    {
        /// <summary>
        /// Index i of `SpreadColors` is the colour of `Spreads[i]`; that colour is used for both
        /// the spread frames and the buttons.
        /// </summary>
        private static readonly string[] Spreads = { "chocolate", "strawberry", "cream", "caramel" };
        private static readonly Color[] SpreadColors =
            { new Color(0.4f, 0.2f, 0.1f), new Color(0.9f, 0.1f, 0.3f), new Color(1, 1, 0.9f), new Color(0.8f, 0.5f, 0.1f) };
        /// <summary>
        /// Each bottom sequence holds all five base names as its children.
        /// </summary>
        private static readonly string[] Bases = { "base0", "base1", "base2", "base3", "base4" };
        private static readonly string[] Decorations = { "Cherry", "Candle", "Strawberry", "Sprinkles" };

        public static void Build()
        {
            Kit.Camera();

            GameObject levelOne = Kit.Obj("LevelOne");
            GameObject rootOne = Kit.Obj("LevelOneRoot", levelOne);
            GameObject stack = Kit.Obj("CakeStand", rootOne, 4, 0);
            var layers = new GameObject[Bases.Length];
            var spreads = new ObjectSequence[Bases.Length - 1];
            for (int i = 0; i < layers.Length; i++)
            {
                // Layer i sits at y = -3.2 + (4-i)*1.1 with width 1.6 + 0.6i. Layer 4 is at the
                // bottom (y -3.2, width 4.0) and layer 0 at the top (y 1.2, width 1.6).
                float y = -3.2f + (4 - i) * 1.1f, width = 1.6f + 0.6f * i;
                layers[i] = Kit.Obj("layer" + i, stack, 0, y);
                Kit.Sprite(layers[i], width, 0.8f, order: 1);
                layers[i].SetActive(false);
                // A spread sits 0.5 above each layer except layer 0, so spread i-1 lies on layer
                // i; this gives four spreads for five layers.
                if (i == 0) continue;
                spreads[i - 1] = Kit.Sequence("spread" + (i - 1), stack, 0, y + 0.5f, Spreads);
                for (int s = 0; s < Spreads.Length; s++)
                {
                    // Relies on child s of the sequence matching `Spreads[s]`; each frame takes
                    // its layer's width and a height of 0.2.
                    SpriteRenderer frame = spreads[i - 1].transform.GetChild(s).GetComponent<SpriteRenderer>();
                    frame.transform.localScale = new Vector3(width, 0.2f, 1);
                    frame.color = SpreadColors[s];
                }
                spreads[i - 1].gameObject.SetActive(false);
            }
            var bottoms = new ObjectSequence[Bases.Length];
            for (int i = 0; i < bottoms.Length; i++)
            {
                // The bases sit at x = -7.6, -5.9, -4.2, -2.5 and -0.8.
                bottoms[i] = Kit.Sequence("Base" + (i + 1), rootOne, -7.6f + 1.7f * i, -3.8f, Bases);
                bottoms[i].transform.localScale = new Vector3(1.6f, 1, 1);
                Kit.Box(bottoms[i].gameObject);
            }
            var buttons = new GameObject[Spreads.Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                // Named "0" to "3", so the command "click 2" finds the third button.
                buttons[i] = Kit.Obj(i.ToString(), rootOne, -7 + 2 * i, 0);
                Kit.Sprite(buttons[i], 1.2f, 1.2f, SpreadColors[i]);
                Kit.Box(buttons[i], 1.2f, 1.2f);
            }
            Kit.Add<CakeBuilderLevelOne>(levelOne, "_root", rootOne, "cakeLayers", layers, "cakeSpreads", spreads,
                "leftCakeSpreads", buttons, "bottomCakeLayers", bottoms);
            rootOne.SetActive(false);

            GameObject levelTwo = Kit.Obj("LevelTwo");
            GameObject rootTwo = Kit.Obj("LevelTwoRoot", levelTwo);
            GameObject cake = Kit.Obj("Cake", rootTwo, 2, -1);
            Kit.Sprite(cake, 5, 3);
            Kit.Box(cake, 5, 3);
            var decorations = new GameObject[Decorations.Length];
            for (int i = 0; i < decorations.Length; i++)
            {
                // The decorations sit at x = -7 with y = 3, 1, -1 and -3.
                decorations[i] = Kit.Obj(Decorations[i], rootTwo, -7, 3 - 2 * i);
                Kit.Sprite(decorations[i], order: 2);
                Kit.Box(decorations[i]);
                decorations[i].AddComponent<CakeElement>();
            }
            GameObject done = Kit.Obj("Done", rootTwo, 7.5f, -4);
            Kit.Sprite(done, 2, 1, new Color(0, 0.8f, 0));
            Kit.Box(done, 2, 1);
            GameObject reset = Kit.Obj("Reset", rootTwo, 7.5f, -2.5f);
            Kit.Sprite(reset, 2, 1, new Color(1, 0.9f, 0));
            Kit.Box(reset, 2, 1);
            Kit.Add<CakeBuilderLevelTwo>(levelTwo, "_root", rootTwo, "cake", cake, "cakeDecorations", decorations,
                "doneButton", done, "resetButton", reset);
            rootTwo.SetActive(false);

            // Relisten and Stars are created outside both level roots, so they do not depend on
            // which level is active; Stars starts hidden.
            GameObject relisten = Kit.Obj("Relisten", null, 8, 4.2f);
            Kit.Sprite(relisten);
            Kit.Box(relisten);
            GameObject stars = Kit.Obj("Stars", null, 0, 3);
            Kit.Sprite(stars, 4, 1, new Color(1, 0.9f, 0), 5);
            stars.SetActive(false);

            var spreadSounds = new AudioClip[Spreads.Length];
            // Builds clip names such as "spread0_chocolate", each given a length of 1.5.
            for (int i = 0; i < spreadSounds.Length; i++) spreadSounds[i] = Kit.Clip("spread" + i + "_" + Spreads[i], 1.5f);
            Kit.Add<CakeBuilderGame>(Kit.Obj("CakeBuilderGame"),
                "lifeHUD", Kit.Lives(3),
                "stars", stars,
                "goodClickSound", Kit.Clip("good"),
                "badClickSound", Kit.Clip("bad"),
                "cakeSounds", new[] { Kit.Clip("ask_biggest_base", 1.5f), Kit.Clip("ask_next_base", 1.5f) },
                "spreadSounds", spreadSounds,
                "_levels", new AbstractCakeLevel[] { levelOne.GetComponent<CakeBuilderLevelOne>(), levelTwo.GetComponent<CakeBuilderLevelTwo>() },
                "relistenButton", relisten);
        }
    }
}
