// Stand-in for DOTween, written for this project from how its code calls DOTween; not DOTween's code.
// The calls the project makes: DOMove & co. on transforms and renderers, the settings chained on
// tweens, the DOTween and DOVirtual entry points.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => t.position, v => t.position = v, new Vector3(endValue, 0f, 0f), duration, 0);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => t.position, v => t.position = v, new Vector3(0f, endValue, 0f), duration, 1);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => t.localPosition, v => t.localPosition = v, new Vector3(endValue, 0f, 0f), duration, 0);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0f, endValue, 0f), duration, 1);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, new Vector3(0f, endValue, 0f), duration, 1);

        // Rotations go the short way round on each axis.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, -1, true);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, -1, true);

        /// <summary>
        /// Gives back one Tweener that draws every arc itself, while DOTween builds DOJump from
        /// several tweens and returns them as a Sequence.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            new JumpTweener(t, endValue, jumpPower, numJumps, duration);

        // pathMode only matters for a look-at, which no caller sets; the gizmo colour is for the editor.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode, int resolution, Color? gizmoColor) =>
            new PathTweener(t, () => t.position, v => t.position = v, path, duration, pathType, resolution);

        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f) =>
            new ShakeTweener(t, () => t.localPosition, v => t.localPosition = v, duration, strength, vibrato, randomness, true);

        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            new ShakeTweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, strength, vibrato, randomness, fadeOut);

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration) =>
            new BlendableTweener(t, () => t.position, v => t.position = v, byValue, duration);

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration) =>
            new BlendableTweener(t, () => t.localPosition, v => t.localPosition = v, byValue, duration);

        // Tweens the alpha of the renderer's colour.
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            new Tweener(r, () => new Vector3(r.color.a, 0f, 0f), v =>
            {
                Color c = r.color;
                c.a = v.x;
                r.color = c;
            }, new Vector3(endValue, 0f, 0f), duration);

        // The tweens started on this very object (a transform's tweens for a transform, and so on).
        public static int DOKill(this Component target, bool complete = false) =>
            TweenManager.ForTarget(target, t => t.Kill(complete));

        public static int DOPause(this Component target) =>
            TweenManager.ForTarget(target, t => t.Pause());

        // Puts the target's tweens back at their start values, paused.
        public static int DORewind(this Component target, bool includeDelay = true) =>
            TweenManager.ForTarget(target, t => t.Rewind(includeDelay));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // loops -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        // The object DOTween.Kill(target) finds the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new Tweener(null, () => new Vector3(getter(), 0f, 0f), v => setter(v.x), new Vector3(endValue, 0f, 0f), duration);

        public static int Kill(object targetOrId, bool complete = false) =>
            TweenManager.ForTarget(targetOrId, t => t.Kill(complete));
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            new Wait(delay).OnComplete(callback);
    }
}
