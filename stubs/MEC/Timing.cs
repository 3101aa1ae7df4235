// Stand-in for More Effective Coroutines (old free edition, namespace MovementEffects): Timing runs
// IEnumerator<float> coroutines on the simulated clock (hooked to UnityEngine.EngineLoop.AfterUpdate).
// A yielded float is an absolute Time.time to wait for; a value already reached means "next frame".
// Works as a static runner; no Timing object is needed in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        sealed class Routine
        {
            public IEnumerator<float> e;
            public string tag;
            public float waitUntil;
            public int lastFrame = int.MinValue;
            public IEnumerator<float> waitFor;
            public bool dead;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static bool inUpdate;
        static IEnumerator<float> pendingWait;

        /// <summary>Exceptions thrown by coroutines (each killed only its own coroutine); also written to Console.Error.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static Timing() { EngineLoop.OnReset += Clear; }

        /// <summary>Number of coroutines still running.</summary>
        public static int RunningCount { get { return routines.FindAll(r => !r.dead).Count; } }

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine) { return RunCoroutine(coroutine, null); }

        /// <summary>Starts the coroutine; outside the MEC update its first step runs at once, inside it the
        /// step runs later in the same pass. Returns the coroutine itself as its handle.</summary>
        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null) return null;
            EngineLoop.AfterUpdate -= RunPass; // (re)hooked on every start, so an engine reset can't unhook it for good
            EngineLoop.AfterUpdate += RunPass;
            var r = new Routine { e = coroutine, tag = tag };
            routines.Add(r);
            if (!inUpdate) Step(r);
            return coroutine;
        }

        /// <summary>The absolute (scaled) time at which the waiting coroutine goes on.</summary>
        public static float WaitForSeconds(float waitTime) { return Time.time + waitTime; }

        /// <summary>Yielded inside a coroutine: it waits until the other coroutine has ended.</summary>
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine)
        {
            if (Find(otherCoroutine) == null) return 0f;
            pendingWait = otherCoroutine;
            return float.NaN;
        }

        public static int KillCoroutines(string tag)
        {
            int n = 0;
            foreach (var r in routines)
                if (!r.dead && r.tag == tag) { r.dead = true; n++; }
            Compact();
            return n;
        }

        public static bool KillCoroutines(IEnumerator<float> coroutine)
        {
            var r = Find(coroutine);
            if (r == null) return false;
            r.dead = true;
            Compact();
            return true;
        }

        /// <summary>Drops every coroutine and the error list (fresh scene; also runs on EngineLoop.OnReset).</summary>
        public static void Clear() { routines.Clear(); Errors.Clear(); pendingWait = null; inUpdate = false; }

        static Routine Find(IEnumerator<float> e)
        {
            if (e == null) return null;
            foreach (var r in routines) if (!r.dead && ReferenceEquals(r.e, e)) return r;
            return null;
        }

        static void Compact() { if (!inUpdate) routines.RemoveAll(r => r.dead); }

        static void RunPass()
        {
            if (inUpdate) return;
            inUpdate = true;
            try
            {
                for (int i = 0; i < routines.Count; i++) // routines started during the pass run in it too
                {
                    var r = routines[i];
                    if (r.dead || r.lastFrame == Time.frameCount) continue;
                    if (r.waitFor != null)
                    {
                        if (Find(r.waitFor) != null) continue;
                        r.waitFor = null;
                    }
                    else if (Time.time < r.waitUntil) continue;
                    Step(r);
                }
            }
            finally { inUpdate = false; }
            Compact();
        }

        static void Step(Routine r)
        {
            r.lastFrame = Time.frameCount;
            pendingWait = null;
            bool more;
            try { more = r.e.MoveNext(); }
            catch (Exception ex)
            {
                r.dead = true;
                Errors.Add(ex);
                Console.Error.WriteLine("MEC coroutine " + (r.tag ?? "") + ": " + ex);
                Compact();
                return;
            }
            if (!more) r.dead = true;
            else if (float.IsNaN(r.e.Current) && pendingWait != null) r.waitFor = pendingWait;
            else r.waitUntil = r.e.Current;
            pendingWait = null;
            if (!inUpdate) Compact();
        }
    }

    public static class MECExtensionMethods
    {
        /// <summary>Runs the coroutine only while the object exists and is active in the hierarchy.</summary>
        public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
        {
            while (gameObject != null && gameObject.activeInHierarchy && coroutine.MoveNext())
                yield return coroutine.Current;
        }
    }
}
