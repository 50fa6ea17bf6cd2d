/*
 * Builds the mine. Horik carries an Animator and there is a scaling bar. The hook pivots at (0,
 * PivotY) with a scaled rope and a kinematic head that has two claws and an origin point. Two
 * levels of hidden crystals and moles are placed by angle and distance from the same pivot. The
 * game component gets the sounds, the bar, the animator, both levels and the hook controller.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

namespace Play.Scenes
{
    /// <summary>
    /// A hook swings from the top of the mine; a click drops it. Two levels of crystals and moles lie
    /// within its reach (8 units from the pivot, 60 degrees either side of straight down).
    /// </summary>
    public static class CrystalMinerGameScene
    {
        /// <summary>
        /// Used both for the hook's position and as the origin for placing elements, so the two
        /// stay consistent.
        /// </summary>
        private const float PivotY = 4;

        public static void Build()
        {
            Kit.Camera();
            GameObject horik = Kit.Obj("Horik", null, -6.5f, 3.5f);
            Kit.Sprite(horik, 2, 2);
            Animator animator = horik.AddComponent<Animator>();
            GameObject bar = Kit.Obj("ScalingBar", null, 5, 4.4f);
            Kit.Sprite(bar, 4, 0.4f, new Color(0.3f, 0.6f, 1), 10);

            GameObject hook = Kit.Obj("Hook", null, 0, PivotY);
            GameObject rope = Kit.Obj("Rope", hook);
            // `RopeLine` is 10 units tall and centred 5 below the rope. Scaling the rope to 0.15
            // shows 1.5 units, which reaches the head at -1.5.
            rope.transform.localScale = new Vector3(1, 0.15f, 1);
            Kit.Sprite(Kit.Obj("RopeLine", rope, 0, -5), 0.05f, 10, Color.gray);
            GameObject head = Kit.Obj("HookHead", hook, 0, -1.5f);
            Kit.Sprite(head, 0.8f, 0.6f, Color.gray, 2);
            Kit.Box(head, 0.8f, 0.6f);
            head.AddComponent<Rigidbody2D>().isKinematic = true;
            Kit.Sprite(Kit.Obj("claw1", head, -0.3f, -0.35f), 0.2f, 0.4f, Color.gray, 2);
            Kit.Sprite(Kit.Obj("claw2", head, 0.3f, -0.35f), 0.2f, 0.4f, Color.gray, 2);
            // An empty marker at the bottom of the head.
            Kit.Obj("hookOrigin", head, 0, -0.5f);

            Kit.Add<CrystalMinerGame>(Kit.Obj("CrystalMinerGame"),
                "goodSFX", Kit.Clip("good"), "badSFX", Kit.Clip("bad"),
                "scalingBar", Kit.Add<ScalingBar>(bar), "horik", animator,
                "levelsObjects", new[]
                {
                    Level(1, ("crystal", -35, 6), ("mole", 0, 5), ("crystal", 30, 6.5f)),
                    Level(2, ("crystal", -45, 5.5f), ("crystal", -10, 6.5f), ("mole", 15, 5), ("crystal", 40, 6))
                },
                "hookCollectorController", Kit.Add<HookCollectorController>(hook, "hookHead", head, "rope", rope.transform));
        }

        /// <summary>A level's elements, each at an angle from straight down and a distance from the pivot; hidden until shown.</summary>
        private static MultiDimensionalGameObjectArray Level(int number, params (string tag, float angle, float distance)[] elements)
        {
            MultiDimensionalGameObjectArray level = new MultiDimensionalGameObjectArray { elements = new GameObject[elements.Length] };
            for (int i = 0; i < elements.Length; i++)
            {
                (string tag, float angle, float distance) = elements[i];
                // Converts degrees to radians for `Math.Sin` and `Math.Cos`.
                double radians = angle * System.Math.PI / 180;
                // Sets x = d·sin(a) and y = PivotY - d·cos(a). For ("crystal", -35, 6), x ≈ -3.44
                // and y ≈ -0.92; for ("mole", 0, 5), the position is (0, -1). The first element of
                // level 1 is named "crystal1_1".
                GameObject element = Kit.Obj(tag + number + "_" + (i + 1), null, distance * (float)System.Math.Sin(radians),
                    PivotY - distance * (float)System.Math.Cos(radians));
                element.tag = tag;
                // Crystals are pale blue and anything else is brown.
                Kit.Sprite(element, 1, 1, tag == "crystal" ? new Color(0.4f, 0.9f, 1) : new Color(0.5f, 0.35f, 0.2f), 1);
                Kit.Box(element, 1, 1, true);
                element.SetActive(false);
                level.elements[i] = element;
            }
            return level;
        }
    }
}
