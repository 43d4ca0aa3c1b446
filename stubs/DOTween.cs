// Stand-in for the DOTween tween library (DG.Tweening), which no registry serves: only the members
// that the project calls. Tweens move their value each frame of scaled time, with eases and
// delays, and call back at the end. Not DOTween's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InBack, OutBack, InCirc, OutCirc }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool begun, killed;

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                default: return t * (2 - t);
            }
        }

        /// <summary>Moves the tween on by dt; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!begun) { begun = true; begin(); }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(Evaluate(ease, t));
            if (t < 1) return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Does nothing in this stub; in DOTween it sets how many tweeners and sequences its pools
        /// hold.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        internal static Tween Add(object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tween { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Kill(object target)
        {
            foreach (Tween t in tweens.Where(t => t.target == target)) t.killed = true;
        }

        internal static void KillAll() { tweens.Clear(); }

        /// <summary>
        /// Tweens here move only when Tick is called, which SceneRunner.Frame does once per frame
        /// after Update; DOTween drives its tweens from its own update loop.
        /// </summary>
        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (t.Advance(dt)) tweens.Remove(t);
            }
        }
    }

    public static class TweenExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(target, duration, () => start = target.localScale, t => target.localScale = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.alpha, t => target.alpha = start + (endValue - start) * t);
        }

        public static void DOKill(this Component target) { DOTween.Kill(target); }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { tween.ease = ease; return tween; }
        public static T SetDelay<T>(this T tween, float delay) where T : Tween { tween.delay = delay; return tween; }
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }
    }
}
