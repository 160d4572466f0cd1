// Stand-in for DOTween (not DOTween's code): Tween, Tweener and Sequence, moved along a timeline by DOTween's ticks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens register with DOTween when they are built and are moved by Tick, which first uses up
    /// the delay and then steps elapsed forward or, when backwards, back until it reaches zero.
    /// Goto runs Startup and onStart once each. It then clamps elapsed to Total (infinite when
    /// loops is negative), lets the subclass apply the new position and fires onUpdate. onComplete
    /// fires only on the step that reaches the end, after which Tick kills an autoKill tween. Core
    /// reads its start through the getter on Startup and writes interpolated values through the
    /// setter, with Fraction folding loops, yoyo and easing into one value. Sequence keeps its
    /// items sorted by start time and moves a cursor across them, driving child tweens and firing
    /// the callbacks it passes.
    /// </summary>
    public delegate void TweenCallback();

    /// <summary>
    /// Only six of DOTween's ease types exist in this stub.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutSine, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, waited, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, autoKill = true, backwards, unscaled, relative, sequenced, started, playedOnce, complete;
        internal TweenCallback onStart, onComplete, onUpdate;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float Total
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal void Tick(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay)
                    return;
                dt = waited - delay;
            }
            Goto(backwards ? elapsed - dt : elapsed + dt, true);
            if (backwards && elapsed <= 0)
                playing = false;
            if (complete && autoKill && active)
                Kill();
        }

        internal void Goto(float to, bool callbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            if (callbacks && !playedOnce)
            {
                playedOnce = true;
                Call(onStart);
                if (!active)
                    return;
            }
            float from = elapsed;
            elapsed = Math.Clamp(to, 0, Total);
            bool was = complete;
            Apply(from, elapsed, callbacks);
            if (!active)
                return;
            Call(onUpdate);
            complete = loops >= 0 && elapsed >= Total;
            if (complete && !was)
            {
                playing = false;
                Call(onComplete);
            }
        }

        public YieldInstruction WaitForCompletion()
        {
            return active ? new WaitForTween(this) : null;
        }

        internal virtual void Startup() {}

        internal abstract void Apply(float from, float to, bool callbacks);

        internal virtual void Kill()
        {
            active = playing = false;
        }

        internal float Fraction(float t)
        {
            if (duration <= 0)
                return 1;
            int n = (int)Math.Floor(t / duration);
            float p = t - n * duration;
            if (loops >= 0 && n >= loops)
            {
                n = loops - 1;
                p = duration;
            }
            if (loopType == LoopType.Yoyo && n % 2 == 1)
                p = duration - p;
            float x = p / duration;
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InQuad: return x * x;
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1));
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                default: return -x * (x - 2);
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    internal sealed class WaitForTween : CustomYieldInstruction
    {
        private readonly Tween tween;

        internal WaitForTween(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween.active && !tween.complete; }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom();
    }

    internal sealed class Core<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private T start, end;
        private bool fromSet;

        internal Core(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            if (fromSet)
                return;
            start = getter();
            if (relative)
                end = add(start, end);
        }

        internal override void SetFrom()
        {
            T current = getter();
            start = relative ? add(current, end) : end;
            end = current;
            fromSet = true;
            setter(start);
        }

        internal override void Apply(float from, float to, bool callbacks)
        {
            setter(lerp(start, end, Fraction(to)));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        internal float lastInsert;
        internal float cursor = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                at += tween.delay;
                tween.delay = tween.waited = 0;
                tween.sequenced = true;
                duration = Math.Max(duration, at + tween.Total);
            }
            else
                duration = Math.Max(duration, at);
            lastInsert = at;
            items.Insert(items.FindLastIndex(item => item.at <= at) + 1, (at, tween, callback));
            return this;
        }

        internal override void Apply(float from, float to, bool callbacks)
        {
            if (duration <= 0)
            {
                Move(0, callbacks);
                return;
            }
            int a = Cycle(from), b = Cycle(to);
            bool forwards = to >= from;
            for (int n = a; n != b && active; n += forwards ? 1 : -1)
            {
                Move(Position(n, forwards ? duration : 0), callbacks);
                if (loopType == LoopType.Restart)
                    Move(forwards ? 0 : duration, false);
            }
            if (active)
                Move(Position(b, to - b * duration), callbacks);
        }

        private int Cycle(float t)
        {
            int n = (int)(t / duration);
            return loops >= 0 ? Math.Min(n, loops - 1) : n;
        }

        private float Position(int n, float p)
        {
            return loopType == LoopType.Yoyo && n % 2 == 1 ? duration - p : p;
        }

        private void Move(float b, bool callbacks)
        {
            float a = cursor;
            if (b >= a)
            {
                if (b > 0 || callbacks)
                    cursor = b;
                for (int i = 0; i < items.Count && items[i].at <= b && active; i++)
                {
                    var item = items[i];
                    if (item.tween == null)
                    {
                        if (callbacks && item.at > a)
                            Call(item.callback);
                    }
                    else if (item.at + item.tween.Total > a)
                        item.tween.Goto(b - item.at, callbacks);
                }
            }
            else
            {
                cursor = b > 0 ? b : -1;
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var item = items[i];
                    if (item.at >= a)
                        continue;
                    if (item.tween == null)
                    {
                        if (callbacks && item.at >= b)
                            Call(item.callback);
                    }
                    else if (item.at + item.tween.Total >= b)
                        item.tween.Goto(b - item.at, callbacks);
                }
            }
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (var item in items)
                item.tween?.Kill();
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
