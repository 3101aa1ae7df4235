// Stand-in for Unity's player loop, Time and coroutines (the engine can't be had here): one simulated
// clock that the host advances with EngineLoop.Tick / Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Unscaled length of one frame in seconds.</summary>
        public static float FrameTime = 0.05f;
        /// <summary>Runs after Update each frame (MEC and Photon deferred work hook here).</summary>
        public static event Action AfterUpdate;
        /// <summary>Runs after the due Invokes each frame (DOTween hooks here).</summary>
        public static event Action LateFrame;
        /// <summary>Runs inside Reset so other stand-ins can drop their own state.</summary>
        public static event Action OnReset;
        /// <summary>Exceptions thrown by messages, coroutines and Invokes (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static double owed;
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();

        class Invocation { public MonoBehaviour mb; public string name; public double due; public float rate; }

        /// <summary>Runs frames of FrameTime until that much unscaled time has passed (a remainder carries over).</summary>
        public static void Tick(float seconds)
        {
            owed += seconds;
            while (owed >= FrameTime - 1e-6) { owed -= FrameTime; Frame(); }
        }

        /// <summary>One frame: Starts; trigger messages (physics); Update; AfterUpdate; coroutines; due Invokes;
        /// LateFrame; WaitForEndOfFrame coroutines; deferred Destroy.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            RunStarts();
            // Physics steps once per frame by the scaled deltaTime here, rather than in
            // fixedDeltaTime steps as Unity does.
            Physics2D.Step(Time.deltaTime);
            // Only Update is sent here; Unity also sends FixedUpdate and LateUpdate.
            foreach (var mb in LiveObjects.behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "Update");
            AfterUpdate?.Invoke();
            Coroutines.Run(false);
            RunInvokes();
            LateFrame?.Invoke();
            Coroutines.Run(true);
            RunDestroys();
        }

        static void RunStarts()
        {
            foreach (var mb in LiveObjects.pendingStart.ToArray())
            {
                if (mb.destroyed) { LiveObjects.pendingStart.Remove(mb); continue; }
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                LiveObjects.pendingStart.Remove(mb);
                Messages.Send(mb, "Start");
            }
        }

        /// <summary>Calls the method by name (any visibility) on every active, enabled MonoBehaviour that has it.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var mb in LiveObjects.behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, method, args);
        }

        /// <summary>Forgets every object (no messages), coroutines, Invokes, Destroys, errors; Time back to 0;
        /// PlayerPrefs, the asset cache and the recorded platform calls are cleared. Raises OnReset.</summary>
        public static void Reset()
        {
            LiveObjects.Clear();
            Coroutines.all.Clear();
            invokes.Clear(); destroys.Clear(); Errors.Clear();
            owed = 0;
            Time.ResetClock();
            Physics2D.ResetState();
            PlayerPrefs.Forget();
            AssetLoader.Clear();
            Platform.ResetRecords();
            OnReset?.Invoke();
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (Object.Dead(obj)) return;
            destroys.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time + 1e-6) { destroys.Remove(d); LiveObjects.DestroyNow(d.obj); }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            invokes.Add(new Invocation { mb = mb, name = name, due = Time.timeD + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == mb && i.name == name); }

        static void RunInvokes()
        {
            foreach (var i in invokes.OrderBy(i => i.due).ToArray())
            {
                if (i.due > Time.timeD + 1e-6 || !invokes.Contains(i)) continue;
                if (i.rate > 0) i.due += Math.Max(i.rate, 1e-4); else invokes.Remove(i);
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                var m = Messages.Find(i.mb.GetType(), i.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
                else Messages.Call(i.mb, m, new object[0]);
            }
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledD;
        static float scale = 1, delta, unscaledDelta;
        public static float time { get { return (float)timeD; } }
        /// <summary>
        /// Same as time here; Unity restarts it at each scene load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        /// <summary>
        /// Simulated unscaled time, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledD; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            delta = dt * scale;
            unscaledD += dt;
            timeD += delta;
        }

        internal static void ResetClock() { timeD = unscaledD = 0; delta = unscaledDelta = 0; scale = 1; frameCount = 0; }
    }

    public class YieldInstruction { }

    /// <summary>Waits in scaled time; the seconds are read when yielded, so one instance can be reused.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int readyFrame;
        internal double resumeAt;
        internal Coroutine waitFor;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static bool inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (Object.Dead(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object is inactive.");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            all.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; EngineLoop.Report(e); return; }
            object y = c.routine.Current;
            c.readyFrame = Time.frameCount + 1;
            c.resumeAt = 0; c.endOfFrame = false; c.waitFor = null;
            if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
            else if (y is WaitForEndOfFrame) { c.endOfFrame = true; if (!inEndOfFrame) c.readyFrame = Time.frameCount; }
            else if (y is Coroutine k) c.waitFor = k;
            else if (y is IEnumerator e) c.waitFor = Start(c.owner, e);
            // null, WWW (answered at once) and anything else: the next frame
        }

        internal static void Run(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (var c in all.ToArray())
            {
                if (c.done) continue;
                // Only a destroyed owner ends a coroutine here; in Unity, deactivating the owner's
                // GameObject also stops its coroutines.
                if (Object.Dead(c.owner)) { c.done = true; continue; }
                if (c.endOfFrame != endOfFrame || c.readyFrame > Time.frameCount || c.resumeAt > Time.timeD + 1e-6) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                Step(c);
            }
            inEndOfFrame = false;
            all.RemoveAll(c => c.done);
        }

        internal static void Stop(Coroutine c) { c.done = true; }
        internal static void Stop(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (var c in all) if (c.owner == mb && c.routine == routine) c.done = true;
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in all) if (ReferenceEquals(c.owner, mb)) c.done = true;
        }
    }
}
