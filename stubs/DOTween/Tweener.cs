// Stand-in for DOTween, written for this project from how its code calls DOTween; not DOTween's code.
// Tweener: moves one value (kept as a Vector3: a position, scale, angles, or a float in x) from its
// start to its end; and the special motions built on it: jump, path, shake and blendable move.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal readonly Func<Vector3> get;
        internal readonly Action<Vector3> set;
        internal Vector3 start, end;
        readonly int axis;      // -1: all of x, y, z; 0, 1, 2: only x, y or z
        readonly bool angles;   // Euler angles: turn the short way round
        bool hasFrom;

        internal Tweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration,
            int axis = -1, bool angles = false) : base(target, duration)
        {
            this.get = get;
            this.set = set;
            this.end = end;
            this.axis = axis;
            this.angles = angles;
        }

        // Starts from fromValue (on the tweened axis, or on x, y and z) instead of the current value,
        // and sets the target to it at once.
        public Tweener From(float fromValue)
        {
            start = axis < 0 ? new Vector3(fromValue, fromValue, fromValue) : WithAxis(get(), axis, fromValue);
            hasFrom = true;
            set(start);
            return this;
        }

        internal override void Startup()
        {
            if (!hasFrom) start = get();
            if (angles)
                end = start + new Vector3(ShortTurn(start.x, end.x), ShortTurn(start.y, end.y), ShortTurn(start.z, end.z));
        }

        internal override void Apply(float e)
        {
            Vector3 value = start + (end - start) * e;
            set(axis < 0 ? value : WithAxis(get(), axis, Axis(value, axis)));
        }

        static float ShortTurn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Vector3 WithAxis(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
            return v;
        }
    }

    // Goes to end in numJumps arcs of height jumpPower.
    sealed class JumpTweener : Tweener
    {
        readonly float power;
        readonly int jumps;

        internal JumpTweener(Transform t, Vector3 end, float power, int jumps, float duration)
            : base(t, () => t.position, v => t.position = v, end, duration)
        {
            this.power = power;
            this.jumps = Math.Max(1, jumps);
        }

        internal override void Apply(float e)
        {
            Vector3 v = start + (end - start) * e;
            float u = e * jumps;
            u -= MathF.Floor(u);
            v.y += power * 4f * u * (1f - u);
            set(v);
        }
    }

    // Runs at an even speed through the waypoints, from where the target is when it starts; a
    // Catmull-Rom path is first cut into resolution straight pieces per waypoint.
    sealed class PathTweener : Tweener
    {
        readonly Vector3[] waypoints;
        readonly PathType type;
        readonly int resolution;
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> distances = new List<float>();

        internal PathTweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3[] waypoints,
            float duration, PathType type, int resolution) : base(target, get, set, Vector3.zero, duration)
        {
            this.waypoints = waypoints;
            this.type = type;
            this.resolution = Math.Max(1, resolution);
        }

        internal override void Startup()
        {
            base.Startup();
            var knots = new List<Vector3> { start };
            knots.AddRange(waypoints);
            points.Add(start);
            for (int i = 0; i + 1 < knots.Count; i++)
            {
                if (type == PathType.Linear)
                {
                    points.Add(knots[i + 1]);
                    continue;
                }
                Vector3 p0 = knots[Math.Max(0, i - 1)], p1 = knots[i], p2 = knots[i + 1];
                Vector3 p3 = knots[Math.Min(knots.Count - 1, i + 2)];
                for (int s = 1; s <= resolution; s++)
                    points.Add(CatmullRom(p0, p1, p2, p3, s / (float)resolution));
            }
            float total = 0f;
            distances.Add(0f);
            for (int i = 1; i < points.Count; i++)
            {
                total += Length(points[i] - points[i - 1]);
                distances.Add(total);
            }
        }

        internal override void Apply(float e)
        {
            float total = distances[distances.Count - 1];
            float d = Math.Clamp(e, 0f, 1f) * total;
            int i = 1;
            while (i < points.Count - 1 && distances[i] < d) i++;
            if (points.Count == 1 || total <= 0f)
            {
                set(points[points.Count - 1]);
                return;
            }
            float piece = distances[i] - distances[i - 1];
            float f = piece > 0f ? (d - distances[i - 1]) / piece : 1f;
            set(points[i - 1] + (points[i] - points[i - 1]) * f);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2
                    + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
        }

        static float Length(Vector3 v) => MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
    }

    // Wobbles around the start value: vibrato random offsets a second, alternating in direction
    // (randomness 0..180 mixes in chance), shrinking toward the end if fadeOut, back at the start last.
    sealed class ShakeTweener : Tweener
    {
        readonly Vector3 strength;
        readonly int vibrato;
        readonly float randomness;
        readonly bool fadeOut;
        Vector3[] offsets;

        internal ShakeTweener(object target, Func<Vector3> get, Action<Vector3> set, float duration,
            Vector3 strength, int vibrato, float randomness, bool fadeOut)
            : base(target, get, set, Vector3.zero, duration)
        {
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.fadeOut = fadeOut;
        }

        internal override void Startup()
        {
            base.Startup();
            int shakes = Math.Max(1, (int)MathF.Round(vibrato * duration));
            float chance = Math.Clamp(randomness / 180f, 0f, 1f);
            offsets = new Vector3[shakes + 2];
            offsets[0] = offsets[shakes + 1] = Vector3.zero;
            for (int i = 1; i <= shakes; i++)
            {
                float size = fadeOut ? (shakes + 1 - i) / (float)shakes : 1f;
                float side = i % 2 == 1 ? 1f : -1f;
                offsets[i] = new Vector3(
                    strength.x * size * Mix(side, chance),
                    strength.y * size * Mix(side, chance),
                    strength.z * size * Mix(side, chance));
            }
        }

        static float Mix(float side, float chance) =>
            side * (1f - chance) + chance * UnityEngine.Random.Range(-1f, 1f);

        internal override void Apply(float e)
        {
            float f = Math.Clamp(e, 0f, 1f) * (offsets.Length - 1);
            int i = Math.Min((int)f, offsets.Length - 2);
            Vector3 offset = offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i);
            set(start + offset);
        }
    }

    // Adds its move as changes to the current value, so other tweens on the same target still act.
    sealed class BlendableTweener : Tweener
    {
        Vector3 applied;

        internal BlendableTweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 by, float duration)
            : base(target, get, set, by, duration) { }

        internal override void Startup()
        {
            applied = Vector3.zero;
        }

        internal override void Apply(float e)
        {
            Vector3 wanted = end * e;
            set(get() + (wanted - applied));
            applied = wanted;
        }
    }
}
