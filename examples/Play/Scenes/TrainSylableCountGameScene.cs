/*
 * Builds a syllable counting scene: four groups of hidden word elements tagged with their syllable
 * count, a train of four wagons with wobbling wheels, a crystal prefab and three buttons. All of
 * these are passed to TrainSylableCountGame. The spoken clips are packed into instances of the
 * game's non-public nested SoundMap type through reflection, one map per group. Within each map
 * the clips keep the same order as the group's children.
 */
using System;
using System.Reflection;
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// A word appears at the top and is spoken (its syllables are in its name). Click as many of the
    /// four wagons as it has syllables to load a crystal into each, then Check. Re-listen plays the
    /// word again, Reset empties the wagons.
    /// </summary>
    public static class TrainSylableCountGameScene
    {
        // The groups of the element tree hold the words of one, two, three and four syllables.
        private static readonly string[][] Words =
        {
            new[] { "re", "tre", "blu" },
            new[] { "ca-sa", "lu-na", "ma-re" },
            new[] { "ba-na-na", "pa-ta-ta", "to-ma-te" },
            new[] { "ca-ra-mel-la", "bi-ci-clet-ta", "e-le-fan-te" }
        };

        public static void Build()
        {
            Kit.Camera();

            GameObject root = Kit.Obj("Words", null, 0, 2.5f);
            // SoundMap is a non-public nested type, so it is looked up by reflection. The map
            // array is made with Array.CreateInstance so that its element type is SoundMap itself
            // rather than object.
            Type soundMapType = typeof(TrainSylableCountGame).GetNestedType("SoundMap", BindingFlags.NonPublic);
            Array soundMaps = Array.CreateInstance(soundMapType, Words.Length);
            for (int g = 0; g < Words.Length; g++)
            {
                GameObject group = Kit.Obj("Syllables" + (g + 1), root);
                var clips = new AudioClip[Words[g].Length];
                foreach (string word in Words[g])
                {
                    GameObject element = Kit.Obj(word, group);
                    Kit.Sprite(element, 3, 1, null, 2);
                    // Group g holds words of g + 1 syllables, so "ca-sa" in group 1 gets a count
                    // of 2.
                    Kit.Add<CrystalElement>(element, "_elementSylableCount", g + 1);
                    element.SetActive(false);
                    // Each element is added as the last child of its group, so its sibling index
                    // is its place in Words[g]. For example, "lu-na" has index 1 and its clip
                    // lands at clips[1].
                    clips[element.transform.GetSiblingIndex()] = Kit.Clip(word, 1f);
                }
                // The true argument lets Activator call a non-public constructor.
                object soundMap = Activator.CreateInstance(soundMapType, true);
                Kit.Set(soundMap, "audioClips", clips);
                // Map g belongs to group g, because both loops walk Words in the same order.
                soundMaps.SetValue(soundMap, g);
            }
            ObjectSequence elements = root.AddComponent<ObjectSequence>();

            GameObject train = Kit.Obj("Train", null, 2.5f, -2.5f);
            Kit.Sprite(train, 2.5f, 2, null, 1);
            var wagons = new Wagon[4];
            // Wagon offsets from the train step back 2.3 per wagon: -2.5, -4.8, -7.1 and -9.4.
            for (int i = 0; i < wagons.Length; i++) wagons[i] = Wagon("Wagon" + (i + 1), train, -2.5f - i * 2.3f);
            Kit.Add<Train>(train, "wagons", wagons);

            ObjectSequence crystal = Kit.Sequence("Crystal", null, 0, 0, "blue", "pink", "yellow");
            Kit.Prefab(crystal);

            Kit.Add<TrainSylableCountGame>(Kit.Obj("TrainSylableCountGame"),
                "lifeHUD", Kit.Lives(3),
                "train", train,
                "elementSequence", elements,
                "semafor", Kit.Sequence("Semaphore", null, 7.5f, 1, "red", "green"),
                "clickSFX", Kit.Clip("click", 0.2f),
                "goodSFX", Kit.Clip("good"),
                "badSFX", Kit.Clip("bad"),
                "soundMaps", soundMaps,
                "crystalPrefab", crystal,
                "crystalSpawnPoint", Kit.Obj("CrystalSpawn", null, 8, 3.5f).transform,
                "checkButton", Button("Check", 4),
                "relistenButton", Button("Relisten", -2),
                "resetButton", Button("Reset", 1),
                "groupsToSelect", 2,
                "childrenPerGroup", 2);
        }

        /// <summary>A wagon with a collider and a wheel whose path tween turns it while the train drives.</summary>
        private static Wagon Wagon(string name, GameObject train, float x)
        {
            GameObject wagon = Kit.Obj(name, train, x, 0);
            Kit.Sprite(wagon, 2, 1.5f, null, 1);
            Kit.Box(wagon, 2, 1.5f);
            GameObject wheel = Kit.Obj("Wheel", wagon, 0, -0.9f);
            Kit.Sprite(wheel, 0.5f, 0.5f, null, 2);
            // The four waypoints trace a small loop around the wheel's rest point (0, -0.9),
            // reaching 0.05 to each side and up to 0.1 above it. Loops -1 repeats the loop without
            // end, and autoPlay false leaves it stopped until something starts it.
            DOTweenPath path = Kit.Add<DOTweenPath>(wheel,
                "wps", new[] { new Vector3(0.05f, -0.85f, 0), new Vector3(0, -0.8f, 0), new Vector3(-0.05f, -0.85f, 0), new Vector3(0, -0.9f, 0) },
                "duration", 0.5f, "easeType", Ease.Linear, "loops", -1, "isLocal", true, "autoPlay", false);
            return Kit.Add<Wagon>(wagon, "wheelTweenPath", path);
        }

        private static GameObject Button(string name, float x)
        {
            // All buttons share one row at y -4.4 and differ only in x.
            GameObject button = Kit.Obj(name, null, x, -4.4f);
            Kit.Sprite(button, 1.5f, 0.8f, null, 5);
            Kit.Box(button, 1.5f, 0.8f);
            return button;
        }
    }
}
