// Replacement for the DOTween tween library (DG.Tweening): only what src/ calls. A tween takes its
// start value once its delay has passed, moves on scaled time with its ease, lands on its end value
// and then calls back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases exist here; DOTween itself offers many more.
    /// </summary>
    public enum Ease { Linear, InCirc, OutBack, OutCubic, InBack, OutQuad }
    public enum RotateMode { Fast }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 from, to;
        internal bool isRotation, started;
        internal float duration, delay, elapsed;
        Ease ease = Ease.OutQuad;// the library's default ease
        TweenCallback onComplete;

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetDelay(float d) { delay = d; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal bool Step(float dt)
        {// true once it has landed
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!started)
            {
                started = true;
                from = get();
                if (isRotation) to = from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z));
            }
            float t = duration > 0 ? Math.Min(1, (elapsed - delay) / duration) : 1;
            set(t < 1 ? from + (to - from) * Eval(t) : to);
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }

        static float Turn(float angle) => angle - 360 * (float)Math.Round(angle / 360);// the shorter way round

        float Eval(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutBack: return 1 + (s + 1) * (t - 1) * (t - 1) * (t - 1) + s * (t - 1) * (t - 1);
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutQuad: return t * (2 - t);
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener To(Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration, bool isRotation = false)
        {
            Tweener t = new Tweener { get = get, set = set, to = to, duration = duration, isRotation = isRotation };
            tweens.Add(t);
            return t;
        }

        public static void KillAll() { tweens.Clear(); }

        internal static void Update(float dt)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.Step(dt)) tweens.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform t, float y, float duration) =>
            DOTween.To(() => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, y, 0), duration);

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) =>
            DOTween.To(() => t.position, v => t.position = v, to, duration);

        public static Tweener DORotate(this Transform t, Vector3 to, float duration) =>
            DOTween.To(() => t.eulerAngles, v => t.eulerAngles = v, to, duration, true);

        /// <summary>
        /// The mode argument is ignored. Every local rotation takes the shorter way round, as
        /// DOTween's RotateMode.Fast does.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode) =>
            DOTween.To(() => t.localEulerAngles, v => t.localEulerAngles = v, to, duration, true);

        public static Tweener DOScale(this Transform t, Vector3 to, float duration) =>
            DOTween.To(() => t.localScale, v => t.localScale = v, to, duration);

        public static Tweener DOScale(this Transform t, float to, float duration) => t.DOScale(new Vector3(to, to, to), duration);
    }
}
