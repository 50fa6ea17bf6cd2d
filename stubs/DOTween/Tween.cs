// Stand-in for DOTween, written for this project from how its code calls DOTween; not DOTween's code.
// Tween (timing, loops, callbacks, control), Sequence, and the list of running tweens that the
// engine stand-in advances once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace DG.Tweening
{
    // Every tween that is not inside a Sequence lives here until it is killed.
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameUpdate += Update;
            Engine.Resetting += tweens.Clear;
        }

        public static void Add(Tween tween) => tweens.Add(tween);

        // Runs action on every live tween whose target (or id) is the given object; returns how many.
        public static int ForTarget(object targetOrId, Action<Tween> action)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.inSequence) continue;
                if (!ReferenceEquals(tween.target, targetOrId)) continue;
                action(tween);
                count++;
            }
            return count;
        }

        static void Update()
        {
            // By index, so that tweens created by a callback during this pass start in this pass too.
            for (int i = 0; i < tweens.Count; i++)
            {
                Tween tween = tweens[i];
                if (!tween.active || tween.inSequence || !tween.playing) continue;
                if (tween.TargetDestroyed())
                {
                    tween.active = false; // killed silently, no callbacks
                    continue;
                }
                // A tween's clock is the game time it was last brought to, so a tween created in
                // this frame moves 0 now and Time.deltaTime each following frame.
                float now = Time.time;
                float step = now - tween.clock;
                tween.clock = now;
                try
                {
                    tween.Advance(step);
                }
                catch (Exception e)
                {
                    // As in safe mode, a tween that throws is logged once and killed.
                    Debug.LogException(e);
                    tween.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active || t.inSequence);
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;                 // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;      // DOTween's default ease
        internal TweenCallback onComplete, onUpdate;
        internal bool active = true;            // false once killed
        internal bool playing = true;
        internal bool started;                  // start values taken (after the delay)
        internal bool completed;
        internal bool inSequence;
        internal float position;                // seconds since the tween began, delay included
        internal float clock;                   // game time the tween was last advanced to

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            clock = Time.time;
            TweenManager.Add(this);
        }

        // Takes the start values; called once, when the delay is over.
        internal virtual void Startup() { }

        // Shows the tween at eased progress e of one loop (0 = start value, 1 = end value).
        internal abstract void Apply(float e);

        // Seconds the tween lasts inside a Sequence.
        internal float Span => delay + duration * Math.Max(1, loops);

        internal bool TargetDestroyed() => target is UnityEngine.Object obj && obj == null;

        internal void Advance(float seconds) => MoveTo(position + seconds);

        internal void MoveTo(float newPosition)
        {
            position = newPosition;
            if (position < delay) return;
            StartOnce();
            float t = position - delay;
            if (loops >= 0 && t >= duration * loops - 1e-4f) // a tenth of a millisecond for float error
            {
                End();
                return;
            }
            int loop = duration > 0f ? (int)(t / duration) : 0;
            float frac = duration > 0f ? (t - loop * duration) / duration : 1f;
            Show(loop, frac);
        }

        void StartOnce()
        {
            if (started) return;
            started = true;
            Startup();
        }

        void Show(int loop, float frac)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(Easing.Evaluate(ease, backwards ? 1f - frac : frac));
            onUpdate?.Invoke();
        }

        // Jumps to the end (of the current loop, for an endless tween) and runs OnComplete once.
        internal void End()
        {
            StartOnce();
            int loop = loops >= 0 ? loops - 1 : (duration > 0f ? (int)(Math.Max(0f, position - delay) / duration) : 0);
            Show(loop, 1f);
            completed = true;
            playing = false;
            if (!inSequence) active = false;
            onComplete?.Invoke();
        }

        void ToStart()
        {
            if (started) Show(0, 0f);
            completed = false;
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !completed) End();
            active = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Play()
        {
            if (!active || completed || playing) return;
            playing = true;
            clock = Time.time;
        }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!active) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            ToStart();
            position = includeDelay ? 0f : delay;
            playing = true;
            clock = Time.time;
        }

        internal void Rewind(bool includeDelay)
        {
            ToStart();
            position = includeDelay ? 0f : delay;
            playing = false;
        }

        // Puts the tween at the given time (delay not counted) and plays or pauses it there.
        public void Goto(float to, bool andPlay = false)
        {
            if (!active) return;
            completed = false;
            MoveTo(delay + Math.Max(0f, to));
            playing = andPlay && active && !completed;
            clock = Time.time;
        }

        public bool IsActive() => active;

        public bool IsPlaying() => active && playing;
    }

    // Tweens placed on one timeline; they take their start values when the timeline reaches them.
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float lastStart;

        internal Sequence() : base(null, 0f)
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            Insert(duration, tween);
            return this;
        }

        // Starts the tween together with the one added last.
        public Sequence Join(Tween tween)
        {
            Insert(lastStart, tween);
            return this;
        }

        void Insert(float at, Tween tween)
        {
            tween.inSequence = true;
            items.Add(tween);
            starts.Add(at);
            lastStart = at;
            duration = Math.Max(duration, at + tween.Span);
        }

        internal override void Apply(float e)
        {
            float time = e * duration;
            for (int i = 0; i < items.Count; i++)
            {
                Tween tween = items[i];
                if (!tween.active || tween.completed || time < starts[i]) continue;
                if (tween.TargetDestroyed())
                {
                    tween.active = false;
                    continue;
                }
                float local = time - starts[i];
                if (local >= tween.Span) tween.End();
                else tween.MoveTo(local);
            }
        }
    }

    // DOVirtual.DelayedCall: a tween that only waits and then runs its OnComplete.
    sealed class Wait : Tween
    {
        internal Wait(float seconds) : base(null, seconds)
        {
            ease = Ease.Linear;
        }

        internal override void Apply(float e) { }
    }
}
