/*
 * Stand-in for DOTween (DG.Tweening): sequences that play by themselves, linear tweens of a canvas
 * group's alpha, a transform's rotation and a rect's anchored y, intervals and callbacks. Its calls
 * are extension methods, so on a null tween they do nothing, as in DOTween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal bool killed;
        internal bool nested;
        internal double elapsed;
        internal TweenCallback onComplete;

        internal abstract double Duration { get; }

        // moves the tween to the time given; true once it is complete
        internal abstract bool Goto(double time);

        internal void Update(double deltaTime)
        {
            elapsed += deltaTime;
            if (Goto(elapsed) && !killed)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override double Duration => duration;

        internal override bool Goto(double time)
        {
            if (target == null)
            {
                killed = true;
                return false;
            }
            apply ??= begin();
            // Progress here is linear. DOTween's default ease is OutQuad, so values partway
            // through a tween differ from DOTween's.
            apply(duration <= 0 ? 1 : (float)Math.Min(1, time / duration));
            return time >= duration - 1e-6;
        }
    }

    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public double start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private double duration;
        internal bool begun;

        internal override double Duration => duration;

        internal void Add(Tween tween, TweenCallback callback, double length)
        {
            if (killed || begun)
            {
                return;
            }
            entries.Add(new Entry { start = duration, tween = tween, callback = callback });
            duration += length;
        }

        internal override bool Goto(double time)
        {
            begun = true;
            foreach (Entry entry in entries)
            {
                if (entry.done)
                {
                    continue;
                }
                if (time < entry.start - 1e-6)
                {
                    break;
                }
                if (entry.callback != null)
                {
                    entry.done = true;
                    entry.callback();
                }
                else if (entry.tween != null)
                {
                    entry.done = entry.tween.Goto(time - entry.start);
                    // as DOTween's safe mode does, a tween whose target is gone kills its sequence
                    killed |= entry.tween.killed;
                    if (!entry.done)
                    {
                        break;
                    }
                }
                else
                {
                    entry.done = true;
                }
                if (killed)
                {
                    return false;
                }
            }
            return time >= duration - 1e-6 && entries.TrueForAll(e => e.done);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> playing = new List<Tween>();

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in playing.ToArray())
            {
                if (!tween.killed && !tween.nested)
                {
                    try
                    {
                        tween.Update(deltaTime);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }
            playing.RemoveAll(t => t.killed || t.nested);
        }

        internal static void Clear() => playing.Clear();
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed)
            {
                return;
            }
            if (complete)
            {
                t.Goto(t.Duration);
                t.onComplete?.Invoke();
            }
            t.killed = true;
        }

        /// <summary>
        /// DOTween's Play resumes a paused tween. Here every tween plays as soon as it is made and
        /// none can be paused, so the tween is returned as it is.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null && t != s && !t.nested)
            {
                t.nested = true;
                s.Add(t, null, t.Duration);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s?.Add(null, null, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s?.Add(null, callback, 0);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return f => target.alpha = Mathf.Lerp(start, endValue, f);
            }));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Quaternion start = target.rotation;
                Quaternion end = Quaternion.Euler(endValue);
                return f => target.rotation = Quaternion.Slerp(start, end, f);
            }));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return f => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.Lerp(start, endValue, f));
            }));
        }
    }
}
