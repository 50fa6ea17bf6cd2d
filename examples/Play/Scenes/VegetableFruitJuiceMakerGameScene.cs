/*
 * Builds a juice scene: three click targets that each hold all thirteen pieces, and five coloured
 * tubes with a top point above each. It also adds a voice clip for each TargetType, a glass built
 * from the same juice colours, and a re-listen button. Everything is handed to
 * VegetableFruitJuiceMakerGame, which asks 3 times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Three pieces of fruit or vegetable; click one, then the tube of its colour (red, green,
    /// yellow, orange, purple from left to right) to pour it into the glass.
    /// </summary>
    public static class VegetableFruitJuiceMakerGameScene
    {
        // Each piece is named <colour>_<name>; the colour is the tube it goes into.
        private static readonly string[] Pieces =
        {
            "Red_Tomato", "Red_Strawberry", "Red_Apple", "Green_Cucumber", "Green_Kiwi", "Yellow_Banana",
            "Yellow_Lemon", "Orange_Carrot", "Orange_Orange", "Orange_Pumpkin", "Purple_Eggplant", "Purple_Grape",
            "Purple_Plum"
        };

        /// <summary>
        /// Index i colours the tube built for (TargetColor)i, and the whole list goes to the glass,
        /// in the order red, green, yellow, orange, purple.
        /// </summary>
        private static readonly Color[] Juices =
        {
            new Color(0.9f, 0.1f, 0.1f), new Color(0.3f, 0.8f, 0.2f), new Color(1f, 0.9f, 0.2f),
            new Color(1f, 0.55f, 0.1f), new Color(0.55f, 0.2f, 0.6f)
        };

        public static void Build()
        {
            Kit.Camera();
            var targets = new ClickableJuiceTarget[3];
            // Targets stand 4 apart, at x -4, 0 and 4.
            for (int t = 0; t < targets.Length; t++) targets[t] = Target("Piece" + (t + 1), -4 + t * 4, 2.5f);

            var tubes = new ClickableTube[Juices.Length];
            for (int i = 0; i < tubes.Length; i++)
            {
                // The tube's colour comes from casting the loop index, so TargetColor value i and
                // Juices[i] have to mean the same colour.
                TargetColor colour = (TargetColor)i;
                // Tubes stand 2 apart from x -7 to 1, and each top point sits straight above its
                // tube at y 0.5.
                float x = -7 + i * 2;
                GameObject tube = Kit.Obj(colour + "Tube", null, x, -2.5f);
                Kit.Sprite(tube, 1, 3, Juices[i], 1);
                Kit.Box(tube, 1, 3);
                tubes[i] = Kit.Add<ClickableTube>(tube, "targetColor", colour,
                    "topTarget", Kit.Obj(colour + "TubeTop", null, x, 0.5f).transform);
            }

            var voices = new List<VoiceDataDefinition>();
            // There is one clip for each TargetType value, named by the lowercased enum name, so a
            // value Tomato would load "tomato".
            foreach (TargetType type in Enum.GetValues(typeof(TargetType)))
                voices.Add(new VoiceDataDefinition { targetType = type, voiceClip = Kit.Clip(type.ToString().ToLowerInvariant(), 1f) });

            GlassController glassController = Kit.Glass(Juices);

            GameObject relisten = Kit.Obj("Relisten", null, 8, 4.2f);
            Kit.Sprite(relisten, 1, 1, null, 5);
            Kit.Box(relisten, 1, 1);

            Kit.Add<VegetableFruitJuiceMakerGame>(Kit.Obj("VegetableFruitJuiceMakerGame"),
                "lifeHUD", Kit.Lives(3),
                "goodSound", Kit.Clip("good"),
                "badSound", Kit.Clip("bad"),
                "relistenButton", relisten,
                "voiceDataDefinitions", voices.ToArray(),
                "juiceTargets", targets,
                "juiceTubes", tubes,
                "glassController", glassController,
                "goodEffectParticles", Kit.Effect("Stars"),
                "toAsk", 3);
        }

        /// <summary>A juice target: one child a piece, each with its FruitVegie.</summary>
        private static ClickableJuiceTarget Target(string name, float x, float y)
        {
            GameObject target = Kit.Obj(name, null, x, y);
            foreach (string piece in Pieces)
            {
                GameObject child = Kit.Obj(piece, target);
                Kit.Sprite(child, 1.5f, 1.5f, null, 3);
                // The type is the text after the first underscore, so "Orange_Carrot" gives
                // "Carrot". Enum.Parse throws when no TargetType has that name.
                Kit.Add<FruitVegie>(child, "targetType", Enum.Parse(typeof(TargetType), piece.Substring(piece.IndexOf('_') + 1)));
            }
            // The box is added to the target itself, and none of the pieces gets one.
            Kit.Box(target, 2, 2);
            return target.AddComponent<ClickableJuiceTarget>();
        }
    }
}
