// Stand-in for the Unity engine: coroutines, yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        static int sEofPass;
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal bool done;
        Func<bool> mReady;
        bool mEof;
        Coroutine mWaitOn;

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, root = routine, method = method };
            mb.routines.Add(c);
            all.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
            all.Remove(this);
        }

        void Step()
        {
            if (done) return;
            bool more;
            try { more = root.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (done) return;
            if (!more) { Finish(); return; }
            object y = root.Current;
            int frame = Time.frameCount;
            mEof = false;
            mWaitOn = null;
            switch (y)
            {
                case WaitForSeconds w:
                    double end = Time.sTime + w.seconds;
                    mReady = () => Time.frameCount > frame && Time.sTime >= end - 1e-4;
                    break;
                case WaitForEndOfFrame _:
                    int pass = sEofPass;
                    mEof = true;
                    mReady = () => sEofPass > pass;
                    break;
                case Coroutine c:
                    mWaitOn = c;
                    mReady = () => c.done;
                    break;
                case IEnumerator e:
                    var child = Start(owner, e, null);
                    mWaitOn = child;
                    mReady = () => child == null || child.done;
                    break;
                case AsyncOperation op:
                    mReady = () => Time.frameCount > frame && op.isDone;
                    break;
                case WWW www:
                    mReady = () => Time.frameCount > frame && www.isDone;
                    break;
                default:
                    mReady = () => Time.frameCount > frame;
                    break;
            }
        }

        void Finish()
        {
            Stop();
            foreach (var c in all.ToArray()) if (c.mWaitOn == this && !c.done) c.Step();
        }

        /// <summary>Resumes the coroutines whose wait is over (the end-of-frame ones in their own phase).</summary>
        internal static void Run(bool endOfFrame)
        {
            if (endOfFrame) sEofPass++;
            foreach (var c in all.ToArray())
            {
                if (c.done || c.mEof != endOfFrame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                bool ready;
                try { ready = c.mReady(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); continue; }
                if (ready) c.Step();
            }
        }

        internal static void Clear()
        {
            foreach (var c in all.ToArray()) c.Stop();
        }
    }

    public static class Time
    {
        internal const double Step = 1.0 / 30;
        internal static double sTime, sUnscaled, sFixed;
        internal static float sDelta, sUnscaledDelta;
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
        public static float time { get { return (float)sTime; } }
        public static float deltaTime { get { return sDelta; } }
        public static float unscaledTime { get { return (float)sUnscaled; } }
        public static float unscaledDeltaTime { get { return sUnscaledDelta; } }
        /// <summary>
        /// Returns the same simulated unscaled clock as unscaledTime, unlike Unity, where it reads
        /// real wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)sUnscaled; } }
        internal const double FixedStep = 0.02;

        /// <summary>
        /// Each call moves the clock by a fixed 1/30 second, scaled by timeScale for time and
        /// deltaTime, whatever real time has passed. Unity instead measures the real length of each
        /// frame.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            sUnscaledDelta = (float)Step;
            sUnscaled += Step;
            sDelta = (float)(Step * timeScale);
            sTime += Step * timeScale;
        }

        internal static void Reset()
        {
            frameCount = 0;
            sTime = sUnscaled = sFixed = 0;
            sDelta = sUnscaledDelta = 0;
            timeScale = 1;
        }
    }
}
