// Replacement for the DOTween plug-in: tweens that move their values over the engine stand-in's game time, one step a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Player = UnityEngine.StandIn.Player;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only five eases; DOTween's Ease has many more, such as the Sine, Cubic,
    /// Elastic and Bounce families.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool active = true, started, complete;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        public bool IsPlaying() { return active && !complete; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) { Complete(); return; }
            active = false;
            DOTween.sTweens.Remove(this);
        }

        public void Complete()
        {
            if (!active || complete) return;
            if (!started) Start();
            Set(1);
            Finish();
        }

        internal void Start()
        {
            started = true;
            begin?.Invoke();
        }

        internal void Set(float t) { apply(DOTween.Evaluate(ease, t)); }

        void Finish()
        {
            complete = true;
            Call(onComplete);
            Kill();
        }

        static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>One frame: the delay runs first, then the value follows the ease; the target's destruction kills the tween.</summary>
        internal void Update()
        {
            if (!active) return;
            if (target is UnityEngine.Object o && o == null) { Kill(); return; }
            elapsed += Time.deltaTime;
            if (elapsed < delay) return;
            if (!started) Start();
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            try { Set(t); }
            catch (Exception e) { Debug.LogException(e); Kill(); return; }
            if (t >= 1) Finish();
        }
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> sTweens = new List<Tween>();
        internal const Ease defaultEaseType = Ease.OutQuad;

        static DOTween()
        {
            Player.TweenUpdate += () => { foreach (var t in sTweens.ToArray()) t.Update(); };
            Player.Resetting += () => sTweens.Clear();
        }

        internal static Tweener Add(object target, float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            sTweens.Add(t);
            return t;
        }

        /// <summary>
        /// These tweens carry no id, so this matches by target alone, as Complete below does.
        /// DOTween's Kill and Complete also match an id set with SetId.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var l = sTweens.Where(t => Equals(t.target, targetOrId)).ToList();
            foreach (var t in l) t.Kill(complete);
            return l.Count;
        }
        public static int Complete(object targetOrId)
        {
            var l = sTweens.Where(t => Equals(t.target, targetOrId)).ToList();
            foreach (var t in l) t.Complete();
            return l.Count;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = Vector3.zero;
            return DOTween.Add(target, duration, () => start = target.localScale, e => target.localScale = Vector3.LerpUnclamped(start, endValue, e));
        }

        /// <summary>
        /// The stub ignores snapping here, as do DOLocalMove, DOLocalMoveX, DOLocalMoveY and
        /// DOValue. In DOTween, true snaps the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var start = Vector3.zero;
            return DOTween.Add(target, duration, () => start = target.position, e => target.position = Vector3.LerpUnclamped(start, endValue, e));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var start = Vector3.zero;
            return DOTween.Add(target, duration, () => start = target.localPosition, e => target.localPosition = Vector3.LerpUnclamped(start, endValue, e));
        }

        static Tweener LocalAxis(Transform target, int axis, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.localPosition[axis], e => { var p = target.localPosition; p[axis] = Mathf.LerpUnclamped(start, endValue, e); target.localPosition = p; });
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return LocalAxis(target, 0, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return LocalAxis(target, 1, endValue, duration); }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var start = Color.white;
            return DOTween.Add(target, duration, () => start = target.color, e => target.color = Lerp(start, endValue, e));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.color.a, e => { var c = target.color; c.a = Mathf.LerpUnclamped(start, endValue, e); target.color = c; });
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            float start = 0;
            return DOTween.Add(target, duration, () => start = target.value, e => target.value = Mathf.LerpUnclamped(start, endValue, e));
        }

        static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
