// Stand-in for DOTween (namespace DG.Tweening): the tweens the scripts start on transforms (DOScale, DOMove,
// DOLocalMoveX/Y, DORotate, DOShakeRotation), sequences (Append, AppendInterval, AppendCallback, SetTarget,
// SetLoops), OnComplete, DOKill and DOTween.Kill.
// How it behaves: a tween plays from the moment it is created; it reads its start value the first time it runs
// (so a step appended to a sequence starts where the previous step left it). Values move linearly over game
// time: every live tween is advanced on UnityEngine.EngineHost.FrameTick (once a frame, after Updates); at the
// end the exact end value is set and OnComplete runs. Rotations take the shortest way round; the shake is a
// plain damped sine on eulerAngles.z (no randomness) that ends at the start value. A tween whose transform
// was destroyed is dropped silently, and so is a sequence holding such a tween. Callbacks may start or kill
// tweens during a tick (a snapshot is iterated; new tweens first run on the next tick). An exception thrown
// by a callback during a tick is reported like any script exception (EngineHost.Report) and ends that tween.
// Kill(target, complete): kills the top-level tweens whose target Equals the given one; with complete=true
// each is first jumped to its end and its OnComplete run, and tweens those callbacks start on the same
// target are finished too, until none is left.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool inSequence;

        // Advances by dt; returns the time left over once finished, or -1 while still running.
        internal abstract float Advance(float dt);
        // Jumps to the end, running any callbacks on the way (not OnComplete).
        internal abstract void JumpToEnd();
        // Makes the tween start over (used when a looping sequence restarts).
        internal abstract void Rewind();
        // True when the transform this tween works on was destroyed.
        internal abstract bool TargetGone();

        internal void Finish()
        {
            killed = true;
            if (onComplete != null)
                onComplete();
        }
    }

    public class Tweener : Tween
    {
        readonly Transform transform;
        readonly float duration;
        readonly Action begin;          // reads the start value
        readonly Action<float> apply;   // sets the value at fraction 0..1
        float elapsed;
        bool started;

        internal Tweener(Transform t, float duration, Action begin, Action<float> apply)
        {
            transform = t;
            target = t;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override bool TargetGone() { return transform == null; }

        internal override float Advance(float dt)
        {
            if (!started) { started = true; begin(); }
            elapsed += dt;
            if (elapsed < duration)
            {
                apply(elapsed / duration);
                return -1f;
            }
            apply(1f);
            return elapsed - duration;
        }

        internal override void JumpToEnd()
        {
            if (!started) { started = true; begin(); }
            apply(1f);
        }

        internal override void Rewind() { started = false; elapsed = 0f; }
    }

    public class Sequence : Tween
    {
        // A step is a Tween, a float (interval) or a TweenCallback.
        readonly List<object> steps = new List<object>();
        int current;
        float intervalDone;
        int loops = 1;
        int loopsDone;

        internal Sequence() { DOTween.Add(this); }

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            t.inSequence = true;
            steps.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval) { steps.Add(interval); return this; }

        public Sequence AppendCallback(TweenCallback callback) { steps.Add(callback); return this; }

        public Sequence SetTarget(object newTarget) { target = newTarget; return this; }

        public Sequence SetLoops(int count) { loops = count; return this; }

        internal override bool TargetGone()
        {
            foreach (object s in steps)
                if (s is Tween t && t.TargetGone())
                    return true;
            return false;
        }

        internal override float Advance(float dt)
        {
            while (current < steps.Count)
            {
                if (killed)
                    return -1f;
                object step = steps[current];
                if (step is TweenCallback cb)
                {
                    current++;
                    cb();
                }
                else if (step is float interval)
                {
                    if (intervalDone + dt < interval) { intervalDone += dt; return -1f; }
                    dt -= interval - intervalDone;
                    intervalDone = 0f;
                    current++;
                }
                else
                {
                    Tween t = (Tween)step;
                    float left = t.Advance(dt);
                    if (left < 0f)
                        return -1f;
                    dt = left;
                    current++;
                    if (t.onComplete != null)
                        t.onComplete();
                }
            }
            if (killed)
                return -1f;
            loopsDone++;
            if (loops < 0 || loopsDone < loops)
            {
                // Starts the next loop; what is left of this tick is dropped.
                Rewind();
                return -1f;
            }
            return dt;
        }

        internal override void JumpToEnd()
        {
            while (current < steps.Count)
            {
                object step = steps[current++];
                if (step is TweenCallback cb)
                    cb();
                else if (step is Tween t)
                {
                    t.JumpToEnd();
                    if (t.onComplete != null)
                        t.onComplete();
                }
            }
        }

        internal override void Rewind()
        {
            current = 0;
            intervalDone = 0f;
            foreach (object s in steps)
                if (s is Tween t)
                    t.Rewind();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence() { return new Sequence(); }

        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            for (int pass = 0; pass < 100; pass++)
            {
                List<Tween> found = live.FindAll(t => !t.killed && Equals(t.target, target));
                if (found.Count == 0)
                    break;
                foreach (Tween t in found)
                {
                    if (t.killed)
                        continue;
                    live.Remove(t);
                    count++;
                    if (complete && !t.TargetGone())
                    {
                        t.JumpToEnd();
                        t.Finish();
                    }
                    else
                        t.killed = true;
                }
                if (!complete)
                    break;
            }
            return count;
        }

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.FrameTick += Tick;
            }
            live.Add(t);
        }

        internal static void Remove(Tween t) { live.Remove(t); }

        static void Tick(float deltaTime)
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.TargetGone())
                {
                    t.killed = true;
                    live.Remove(t);
                    continue;
                }
                try
                {
                    if (t.Advance(deltaTime) >= 0f)
                    {
                        live.Remove(t);
                        t.Finish();
                    }
                }
                catch (Exception e)
                {
                    // As under Unity, a throwing callback is logged and stops only its own tween.
                    t.killed = true;
                    live.Remove(t);
                    EngineHost.Report(e);
                }
            }
        }
    }

    public static class TweenExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(t, duration, () => start = t.localScale, p => t.localScale = Vector3.Lerp(start, end, p));
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(t, duration, () => start = t.position, p => t.position = Vector3.Lerp(start, end, p));
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            float start = 0f;
            return new Tweener(t, duration, () => start = t.localPosition.x, p =>
            {
                Vector3 v = t.localPosition;
                t.localPosition = new Vector3(start + (end - start) * p, v.y, v.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            float start = 0f;
            return new Tweener(t, duration, () => start = t.localPosition.y, p =>
            {
                Vector3 v = t.localPosition;
                t.localPosition = new Vector3(v.x, start + (end - start) * p, v.z);
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 delta = Vector3.zero;
            return new Tweener(t, duration, () =>
            {
                start = t.eulerAngles;
                delta = new Vector3(Turn(start.x, end.x), Turn(start.y, end.y), Turn(start.z, end.z));
            }, p => t.eulerAngles = p >= 1f ? end
                : new Vector3(start.x + delta.x * p, start.y + delta.y * p, start.z + delta.z * p));
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(t, duration, () => start = t.eulerAngles, p =>
            {
                float z = p >= 1f ? 0f : strength * (1f - p) * (float)Math.Sin(p * vibrato * 2.0 * Math.PI);
                t.eulerAngles = new Vector3(start.x, start.y, start.z + z);
            });
        }

        public static int DOKill(this Transform t, bool complete = false)
        {
            return DOTween.Kill(t, complete);
        }

        // Signed angle from a to b the short way round, in -180..180.
        static float Turn(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // Only here so that `using DG.Tweening.Plugins.Core.PathCore;` in CGameManager resolves.
    internal class PathPlaceholder
    {
    }
}
