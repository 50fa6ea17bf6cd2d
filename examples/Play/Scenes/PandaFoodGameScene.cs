using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// Three pandas sit at the bottom, each with a hunger bar that starts half full; bamboo drifts
    /// from right to left across the middle. Click a bamboo to put it in a slot at the top right,
    /// then click a panda to feed it.
    /// </summary>
    public static class PandaFoodGameScene
    {
        public static void Build()
        {
            Kit.Camera();

            GameObject bamboo = Kit.Obj("Bamboo");
            Kit.Sprite(bamboo, 0.4f, 2f, new Color(0.4f, 0.8f, 0.2f), 2);
            Kit.Box(bamboo, 0.4f, 2f);
            Kit.Prefab(bamboo);

            var slots = new ObjectSequence[5];
            for (int i = 0; i < slots.Length; i++) slots[i] = Kit.Sequence("Slot" + (i + 1), null, 3.5f + i * 1.2f, 4.2f, "empty", "bamboo");

            var pandas = new Panda[3];
            for (int i = 0; i < pandas.Length; i++) pandas[i] = Panda("Panda" + (i + 1), -5 + i * 5, -3);

            Kit.Add<PandaFoodGame>(Kit.Obj("PandaFoodGame"),
                "lifeHUD", Kit.Lives(3),
                "goodSFX", Kit.Clip("good"),
                "badSFX", Kit.Clip("bad"),
                "clickFX", Kit.Clip("click", 0.2f),
                "bambooPrefab", bamboo,
                "bambooSpawnPoint", Kit.Obj("BambooSpawn", null, 9.5f, 0.5f).transform,
                "rightBambooSequences", slots,
                "pandas", pandas);
        }

        private static Panda Panda(string name, float x, float y)
        {
            GameObject panda = Kit.Obj(name, null, x, y);
            SpriteRenderer sprite = Kit.Sprite(panda, 2.5f, 2.5f, null, 1);
            Kit.Box(panda, 2.5f, 2.5f);
            Animator animator = panda.AddComponent<Animator>();
            GameObject bar = Kit.Obj("HungerBar", panda, 0, 1.6f);
            Kit.Sprite(bar, 2, 0.25f, new Color(0.2f, 0.8f, 0.2f), 3);
            ScalingBar hunger = Kit.Add<ScalingBar>(bar, "_precentage", 50f);
            return Kit.Add<Panda>(panda, "hungerBar", hunger, "pandaAnimator", animator, "pandaSpriteRenderer", sprite);
        }
    }
}
