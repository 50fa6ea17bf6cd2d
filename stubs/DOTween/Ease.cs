// Stand-in for DOTween, written for this project from how its code calls DOTween; not DOTween's code.
// The enums the project names, and the easing curves (the usual Penner formulas) for the eases it uses.
using System;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InOutQuad, InCirc, InOutSine, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear, CatmullRom }

    // Only decides how a look-at would orient the target; no caller asks for one, so it changes nothing.
    public enum PathMode { TopDown2D }

    public delegate void TweenCallback();

    static class Easing
    {
        // Maps the linear progress t (0..1) to the eased progress; OutBack may overshoot past 1.
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCirc:
                    return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
                case Ease.InOutSine:
                    return (1f - MathF.Cos(MathF.PI * t)) / 2f;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return 1f + (s + 1f) * u * u * u + s * u * u;
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}

// Imported by some of the project's files, which use nothing from them. A namespace only exists in
// the built assembly if some type is in it, hence one empty internal class in each.
namespace DG.Tweening.Core { static class NamespaceMark { } }
namespace DG.Tweening.Plugins.Options { static class NamespaceMark { } }
namespace DG.Tweening.Plugins.Core.PathCore { static class NamespaceMark { } }
