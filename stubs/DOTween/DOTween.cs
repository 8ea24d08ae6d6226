// Stands in for DOTween (DG.Tweening): tweens that interpolate in game time (Engine.OnFrame), sequences, kills.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only Fast is defined here; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public object target;
        internal bool killed;
        private bool completed;

        // Advances by dt; returns the time left over once the tween has completed, or -1 while it runs.
        internal abstract float Advance(float dt);

        // A tween on a destroyed object stops (as DOTween's safe mode).
        internal virtual bool Dead => target is UnityEngine.Object o && o == null;

        internal void Complete()
        {
            if (completed) return;
            completed = true;
            onComplete?.Invoke();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Advance(float.PositiveInfinity);
            killed = true;
        }
    }

    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        // begin reads the start value when the tween starts and returns the setter for an eased 0..1.
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override float Advance(float dt)
        {
            apply ??= begin();
            elapsed += dt;
            float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            apply(t * (2f - t));
            if (elapsed < duration) return -1f;
            Complete();
            return elapsed - duration;
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int index;

        public Sequence Append(Tween t)
        {
            DOTween.Running.Remove(t);
            items.Add(t);
            return this;
        }

        internal override bool Dead => index < items.Count && items[index].Dead;

        internal override float Advance(float dt)
        {
            while (index < items.Count)
            {
                float left = items[index].killed ? dt : items[index].Advance(dt);
                if (left < 0f || killed) return -1f;
                index++;
                dt = left;
            }
            Complete();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Running = new List<Tween>();

        internal static T Play<T>(T t) where T : Tween
        {
            Engine.OnFrame -= Update;
            Engine.OnFrame += Update;
            Running.Add(t);
            return t;
        }

        public static Sequence Sequence() => Play(new Sequence());

        // Kills the tweens whose target is the argument.
        public static int Kill(object targetOrId, bool complete = false)
        {
            // DOTween also kills tweens whose id equals the argument; tweens here have no id, so
            // only their target is compared.
            int count = 0;
            foreach (var t in Running.ToArray())
                if (!t.killed && Equals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            Running.RemoveAll(t => t.killed);
            return count;
        }

        private static void Update(float dt)
        {
            foreach (var t in Running.ToArray())
            {
                if (t.Dead) t.killed = true;
                if (!t.killed && t.Advance(dt) >= 0f) t.killed = true;
            }
            Running.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 by = new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
                return t => target.eulerAngles = from + by * t;
            }));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = from + (endValue - from) * t;
            }));

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = from + (endValue - from) * t;
                    target.localPosition = p;
                };
            }));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // The shortest turn from one angle to another, in -180..180 degrees.
        private static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }
    }
}
