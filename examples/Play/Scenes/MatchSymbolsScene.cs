using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Two sets of sixteen shapes, four of each form, laid out differently; the game shows one.
    /// Each shape is a sequence: child 0 is the clickable form, child 1 its found look.
    /// </summary>
    public static class MatchSymbolsScene
    {
        private static readonly string[] Forms = { "circle", "square", "triangle", "star" };

        public static void Build()
        {
            Kit.Camera();
            AudioClip[] speech = new AudioClip[Forms.Length];
            for (int k = 0; k < Forms.Length; k++) speech[k] = Kit.Clip("speech_" + Forms[k], 1);

            GameObject reListen = Kit.Obj("ReListen", null, 7.5f, 3.5f);
            Kit.Sprite(reListen, 1, 1);
            Kit.Box(reListen, 1, 1);
            GameObject door = Kit.Obj("Door", null, 7.5f, -2.5f);
            Kit.Sprite(door, 2, 3);

            Kit.Add<MatchSymbols>(Kit.Obj("MatchSymbols"),
                "goodFX", Kit.Clip("good"),
                "setDoneFX", Kit.Clip("setDone", 1),
                "badFX", Kit.Clip("bad"),
                "speechFX", speech,
                "lifeHUD", Kit.Lives(3),
                "sets", new[] { Set("Set1", 0), Set("Set2", 5) },
                "door", door,
                "goodEffectPrefab", Kit.Effect("GoodEffect", 1),
                "reListen", reListen);
        }

        /// <summary>A hidden set; shift turns the places over so each set has its own layout.</summary>
        private static MultiDimensionalGameObjectArray Set(string name, int shift)
        {
            GameObject parent = Kit.Obj(name);
            GameObject[] elements = new GameObject[16];
            for (int i = 0; i < elements.Length; i++)
            {
                string form = Forms[i / 4];
                int place = (i * 7 + shift) % 16;
                ObjectSequence shape = Kit.Sequence(form + "_" + (i % 4 + 1), parent,
                    -5.25f + place % 4 * 3.5f, 3 - place / 4 * 2.2f, form, form + "_found");
                Kit.Box(shape.transform.GetChild(0).gameObject, 1.5f, 1.5f);
                shape.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(0, 1, 0, 1);
                elements[i] = shape.gameObject;
            }
            parent.SetActive(false);
            return new MultiDimensionalGameObjectArray { elements = elements };
        }
    }
}
