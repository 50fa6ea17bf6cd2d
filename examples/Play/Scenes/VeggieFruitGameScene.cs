/*
 * Builds a vegetable and fruit scene: five slots, each a nested sequence of kind, colour and
 * variant, and five coloured tubes with a point above each. It adds twenty spoken word clips, a
 * glass and a re-listen button, and passes all of it to VeggieFruitGame. The Words arrays drive
 * both the clip list and the slot frames, so clips and frames share one order.
 */
using System.Collections.Generic;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Five slots show vegetables and fruits; a voice names one. Click it, then the tube of its
    /// colour (red, green, yellow, orange, purple from left to right) to pour it into the glass.
    /// </summary>
    public static class VeggieFruitGameScene
    {
        /// <summary>
        /// Colour index c is shared by Words, the tubes and Juices.
        /// </summary>
        private static readonly string[] Colours = { "red", "green", "yellow", "orange", "purple" };

        // Kind 0 vegetables, kind 1 fruits; two words a colour, in the colour order above.
        private static readonly string[][] Words =
        {
            new[] { "tomato", "radish", "cucumber", "broccoli", "corn", "pepper", "carrot", "pumpkin", "eggplant", "cabbage" },
            new[] { "strawberry", "cherry", "kiwi", "pear", "banana", "lemon", "orange", "apricot", "grape", "plum" }
        };

        /// <summary>
        /// Juices[i] tints tube i and goes to the glass in the same colour order.
        /// </summary>
        private static readonly Color[] Juices =
        {
            new Color(0.9f, 0.1f, 0.1f), new Color(0.3f, 0.8f, 0.2f), new Color(1f, 0.9f, 0.2f),
            new Color(1f, 0.55f, 0.1f), new Color(0.55f, 0.2f, 0.6f)
        };

        public static void Build()
        {
            Kit.Camera();
            var clips = new List<AudioClip>();
            var slots = new ObjectSequence[5];
            // Slots stand 3 apart, at x -6, -3, 0, 3 and 6.
            for (int s = 0; s < slots.Length; s++) slots[s] = Slot("Slot" + (s + 1), -6 + s * 3, 2.5f);
            foreach (string[] kind in Words)
                foreach (string word in kind) clips.Add(Kit.Clip(word, 1f));

            var tubes = new GameObject[Colours.Length];
            var ups = new Transform[Colours.Length];
            for (int i = 0; i < tubes.Length; i++)
            {
                float x = -7 + i * 2;
                tubes[i] = Kit.Obj(Colours[i] + "Tube", null, x, -2.5f);
                Kit.Sprite(tubes[i], 1, 3, Juices[i], 1);
                Kit.Box(tubes[i], 1, 3);
                // Each up point sits straight above its tube at y 0.5, with tubes at x -7 to 1.
                ups[i] = Kit.Obj(Colours[i] + "TubeUp", null, x, 0.5f).transform;
            }

            GlassController glassController = Kit.Glass(Juices);

            GameObject relisten = Kit.Obj("Relisten", null, 8, 4.2f);
            Kit.Sprite(relisten, 1, 1, null, 5);
            Kit.Box(relisten, 1, 1);

            Kit.Add<VeggieFruitGame>(Kit.Obj("VeggieFruitGame"),
                "speechFX", clips.ToArray(),
                "lifeHUD", Kit.Lives(3),
                "goodFX", Kit.Clip("good"),
                "badFX", Kit.Clip("bad"),
                "waterFX", Kit.Clip("water", 1f),
                "relistenButton", relisten,
                "goodEffectParticles", Kit.Effect("Stars"),
                "veggieFruits", slots,
                "tubes", tubes,
                "tubeUpPositions", ups,
                "firstUpPosition", Kit.Obj("FirstUp", null, 0, 4).transform,
                "glassController", glassController,
                "toAsk", 3);
        }

        /// <summary>A slot: kind (vegetable, fruit), then colour, then variants named word-1.</summary>
        private static ObjectSequence Slot(string name, float x, float y)
        {
            GameObject slot = Kit.Obj(name, null, x, y);
            string[] kinds = { "vegetable", "fruit" };
            for (int k = 0; k < kinds.Length; k++)
            {
                GameObject kind = Kit.Obj(kinds[k], slot);
                for (int c = 0; c < Colours.Length; c++)
                    Kit.Sequence(Colours[c] + "-" + kinds[k], kind, 0, 0, Words[k][2 * c] + "-1", Words[k][2 * c + 1] + "-1");
                // The kind's sequence is added only after its five colour sequences exist under
                // it, just as the slot's sequence comes after both kinds.
                kind.AddComponent<ObjectSequence>();
            }
            // One 2 by 2 box on the slot covers it as a whole; the nested frames get none.
            Kit.Box(slot, 2, 2);
            return slot.AddComponent<ObjectSequence>();
        }
    }
}
