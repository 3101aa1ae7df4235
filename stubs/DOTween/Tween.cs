// Stand-in for DOTween's Tween/Tweener, TweenCallback and the OnComplete setting. Tweens run on the
// simulated clock (UnityEngine.EngineLoop.LateFrame): when their scaled time is up the end value is applied
// and OnComplete runs. No interpolation between start and end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, startTime;
        internal Action apply;
        internal TweenCallback onComplete;
        internal bool done;

        /// <summary>Applies the end value, then runs OnComplete (exceptions are recorded, not thrown).</summary>
        internal void Finish()
        {
            if (done) return;
            done = true;
            DOTween.active.Remove(this);
            try { apply?.Invoke(); onComplete?.Invoke(); }
            catch (Exception e) { DOTween.Errors.Add(e); Console.Error.WriteLine("DOTween callback: " + e); }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    /// <summary>The registry of running tweens (per target) and the clock hook.</summary>
    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        /// <summary>Exceptions thrown by end values or OnComplete callbacks (also written to Console.Error).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static int TotalPlayingTweens() { return active.Count; }

        static DOTween() { EngineLoop.OnReset += Clear; }

        /// <summary>Drops every tween without callbacks, and the errors (fresh scene; also runs on EngineLoop.OnReset).</summary>
        public static void Clear() { active.Clear(); Errors.Clear(); }

        internal static Tweener Add(Component target, float duration, Action apply)
        {
            var t = new Tweener { target = target, duration = duration, startTime = Time.time, apply = apply };
            active.Add(t);
            EngineLoop.LateFrame -= Update; // (re)hooked on every add, so an engine reset can't unhook it for good
            EngineLoop.LateFrame += Update;
            return t;
        }

        static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (t.done) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.done = true; active.Remove(t); continue; }
                if (Time.time - t.startTime + 1e-4f >= t.duration) t.Finish();
            }
        }

        internal static int Kill(object target, bool complete)
        {
            var list = active.FindAll(t => ReferenceEquals(t.target, target));
            foreach (var t in list)
            {
                if (complete) t.Finish();
                else { t.done = true; active.Remove(t); }
            }
            return list.Count;
        }
    }
}
