using System;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// A flower in the middle throws its five petals outward one at a time; the bag turns about the
    /// flower toward the mouse and catches the petal that flies its way.
    /// </summary>
    public static class FlowerPetalGameScene
    {
        private const float BagDistance = 2.6f;

        public static void Build()
        {
            Kit.Camera();
            GameObject flower = Kit.Obj("Flower");
            Kit.Sprite(flower, 0.8f, 0.8f, new Color(1, 0.8f, 0.2f), 2);
            for (int i = 0; i < 5; i++) Petal(flower, i + 1, 90 + 72 * i);
            PetalController petalController = flower.AddComponent<PetalController>();
            Kit.Prefab(flower);

            GameObject bag = Kit.Obj("Bag");
            GameObject bagGraphic = Kit.Obj("BagGraphic", bag, BagDistance, 0);
            Kit.Sprite(bagGraphic, 1.2f, 1.2f, new Color(0.6f, 0.4f, 0.2f), 5);
            Kit.Box(bag, 1.2f, 1.2f, true).offset = new Vector2(BagDistance, 0);
            BagController bagController = bag.AddComponent<BagController>();

            GameObject progressBar = Kit.Obj("ProgressBar", null, 0, 4.4f);
            Kit.Sprite(progressBar, 6, 0.3f, new Color(0.3f, 0.8f, 0.3f), 10);

            Kit.Add<FlowerPetalGame>(Kit.Obj("FlowerPetalGame"),
                "petalPrefab", petalController,
                "lifeHUD", Kit.Lives(3),
                "correctSFX", Kit.Clip("correct"), "incorrectSFX", Kit.Clip("incorrect"),
                "bagController", bagController,
                "bagHitEffectPrefab", Kit.Effect("BagHitEffect").gameObject,
                "endGameEffectPrefab", Kit.Effect("EndGameEffect", 1),
                "progressBar", progressBar.transform);
        }

        /// <summary>A petal around the flower's centre, with a body to fly and child 0 one unit further out where it is thrown.</summary>
        private static void Petal(GameObject flower, int number, float angle)
        {
            float x = (float)Math.Cos(angle * Math.PI / 180), y = (float)Math.Sin(angle * Math.PI / 180);
            GameObject petal = Kit.Obj("Petal" + number, flower, 0.8f * x, 0.8f * y);
            Kit.Sprite(petal, 0.5f, 0.5f, new Color(1, 0.5f, 0.7f), 1);
            Kit.Box(petal, 0.5f, 0.5f);
            petal.AddComponent<Rigidbody2D>().isKinematic = true;
            Kit.Obj("ThrowTarget", petal, x, y);
        }
    }
}
