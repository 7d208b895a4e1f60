// Stand-in for DOTween's tween types (DG.Tweening Tween, Tweener, Sequence, TweenCallback, Ease),
// written for this project from the calls in src/. Tweens run on game time: the engine steps every
// live tween once a frame (Engine.AfterUpdate) by Time.deltaTime, or the unscaled time when asked.
// A tween waits out its delay, reads its start value, moves to the end value along its ease, sets
// the end value exactly on its last step and then calls its callbacks and goes away.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    // OutQuad is the default ease of a tween; the others are those the game names.
    public enum Ease
    {
        Linear,
        OutQuad,
        InExpo,
        OutExpo,
        OutCirc,
        OutCubic,
        OutBounce
    }

    public abstract class Tween
    {
        // Slack for the sums of 0.02 s steps (25 of them fall a hair short of 0.5).
        internal const float Epsilon = 1e-4f;

        internal object Target;
        internal float Delay;
        internal Ease EaseType = Ease.OutQuad;
        internal bool IgnoreTimeScale;
        internal TweenCallback OnCompleteAction;
        internal TweenCallback OnStepCompleteAction;
        internal Sequence Parent;
        internal bool Started;
        internal bool Completed;
        internal bool Killed;
        internal float Elapsed;
        internal int CreatedFrame;

        internal Tween()
        {
            CreatedFrame = Time.frameCount;
            TweenManager.Add(this);
        }

        internal abstract float Duration { get; }

        internal float FullDuration => Delay + Duration;

        internal bool TargetDestroyed => Target is UnityEngine.Object o && o == null;

        internal virtual void Startup()
        {
        }

        // Applies the tween at `local` seconds after its delay; `done` means the end is reached.
        internal abstract void Apply(float local, bool done);

        // Brings the tween to `time` seconds after its creation (its delay included).
        internal void Goto(float time)
        {
            if (Killed || Completed || time + Epsilon < Delay)
            {
                return;
            }

            float local = Math.Max(0f, time - Delay);
            bool done = local + Epsilon >= Duration;
            try
            {
                if (!Started)
                {
                    Started = true;
                    Startup();
                }

                Apply(done ? Duration : local, done);
            }
            catch (Exception e)
            {
                // A target that can no longer be written ends the tween, as DOTween's safe mode does.
                Engine.ErrorCount++;
                Debug.LogException(e);
                DoKill();
                return;
            }

            if (done && !Killed)
            {
                Completed = true;
                Call(OnStepCompleteAction);
                Call(OnCompleteAction);
            }
        }

        internal void DoKill()
        {
            if (Killed)
            {
                return;
            }

            Killed = true;
            TweenManager.Remove(this);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback();
            }
            catch (Exception e)
            {
                Engine.ErrorCount++;
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of one value read by a getter and written by a setter. `evaluate` gives the value at an
    // eased progress from the start value; `final` gives the exact value at the end.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, float, T> _evaluate;
        private readonly Func<T, T> _final;
        private readonly float _duration;
        private T _start;

        internal ValueTweener(object target, float duration, Func<T> getter, Action<T> setter, Func<T, float, T> evaluate, Func<T, T> final)
        {
            Target = target;
            _duration = Math.Max(0f, duration);
            _getter = getter;
            _setter = setter;
            _evaluate = evaluate;
            _final = final;
        }

        internal override float Duration => _duration;

        internal override void Startup() => _start = _getter();

        internal override void Apply(float local, bool done) =>
            _setter(done ? _final(_start) : _evaluate(_start, EaseFunctions.Evaluate(EaseType, local / _duration)));
    }

    // A tween with no value: it only lets time pass (DOVirtual.DelayedCall, Sequence intervals).
    internal sealed class IntervalTween : Tween
    {
        private readonly float _duration;

        internal IntervalTween(float duration)
        {
            _duration = Math.Max(0f, duration);
        }

        internal override float Duration => _duration;

        internal override void Apply(float local, bool done)
        {
        }
    }

    // Children are laid on a timeline: each one starts at its position (plus its own delay).
    public sealed class Sequence : Tween
    {
        private readonly List<(Tween tween, float at)> _children = new List<(Tween, float)>();
        private float _duration;
        private float _lastStart;

        internal override float Duration => _duration;

        internal void Insert(float at, Tween child)
        {
            if (child == null || child.Parent != null || child.Killed)
            {
                return;
            }

            TweenManager.Remove(child);
            child.Parent = this;
            _children.Add((child, at));
            _lastStart = at;
            _duration = Math.Max(_duration, at + child.FullDuration);
        }

        internal void AppendChild(Tween child) => Insert(_duration, child);

        internal void JoinChild(Tween child) => Insert(_lastStart, child);

        internal override void Apply(float local, bool done)
        {
            foreach (var (child, at) in _children.ToArray())
            {
                if (Killed)
                {
                    return;
                }

                if (child.Killed || child.Completed)
                {
                    continue;
                }

                if (child.TargetDestroyed)
                {
                    child.Killed = true;
                    continue;
                }

                if (done)
                {
                    child.Goto(child.FullDuration);
                }
                else if (local + Epsilon >= at)
                {
                    child.Goto(local - at);
                }
            }
        }
    }

    internal static class EaseFunctions
    {
        internal static float Evaluate(Ease ease, float p)
        {
            p = Math.Clamp(p, 0f, 1f);
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InExpo:
                    return p <= 0f ? 0f : MathF.Pow(2f, 10f * (p - 1f));
                case Ease.OutExpo:
                    return p >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * p);
                case Ease.OutCirc:
                    return MathF.Sqrt(1f - (p - 1f) * (p - 1f));
                case Ease.OutCubic:
                    return 1f - (1f - p) * (1f - p) * (1f - p);
                case Ease.OutBounce:
                    return OutBounce(p);
                default:
                    return 1f - (1f - p) * (1f - p);
            }
        }

        // Four falling parabolas, each bounce lower than the last.
        private static float OutBounce(float p)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (p < 1f / d)
            {
                return k * p * p;
            }

            if (p < 2f / d)
            {
                p -= 1.5f / d;
                return k * p * p + 0.75f;
            }

            if (p < 2.5f / d)
            {
                p -= 2.25f / d;
                return k * p * p + 0.9375f;
            }

            p -= 2.625f / d;
            return k * p * p + 0.984375f;
        }
    }

    // Holds the live top-level tweens and steps them once a frame after Update and the coroutines.
    // A tween's first step is in the frame after the one that made it, so a 0.5 s tween made at
    // time T ends on the frame whose Time.time is T + 0.5.
    internal static class TweenManager
    {
        private static readonly List<Tween> Active = new List<Tween>();

        static TweenManager()
        {
            Engine.AfterUpdate += Step;
            Engine.Resetting += Active.Clear;
        }

        internal static void Add(Tween tween) => Active.Add(tween);

        internal static void Remove(Tween tween) => Active.Remove(tween);

        internal static List<Tween> Snapshot() => new List<Tween>(Active);

        private static void Step()
        {
            foreach (var tween in Active.ToArray())
            {
                if (tween.Killed || tween.CreatedFrame == Time.frameCount)
                {
                    continue;
                }

                if (tween.TargetDestroyed)
                {
                    tween.Killed = true;
                    Active.Remove(tween);
                    continue;
                }

                tween.Elapsed += tween.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                tween.Goto(tween.Elapsed);
                if (tween.Completed)
                {
                    tween.DoKill();
                }
            }
        }
    }
}
