// Stand-in for the Unity engine (not Unity's code): the frame loop, time, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// RunFrame advances Time and lets SceneManager process. It then calls Start on each pending
    /// behaviour that is still enabled and not destroyed, running a returned enumerator as a
    /// coroutine. Next it broadcasts Update, resumes coroutines, broadcasts LateUpdate and resumes
    /// coroutines waiting for the end of the frame, and finally destroys objects whose delayed
    /// destroy time has passed. A coroutine is a stack of enumerators: yielding a plain enumerator
    /// pushes it, and any other yield becomes the wait, which is not checked before the next frame.
    /// Reset destroys the roots of the loaded scenes and of the don't-destroy-on-load scene, then
    /// the remaining objects, and clears the queues, the current EventSystem, Time and the logged
    /// exceptions.
    /// </summary>
    public static class EngineLoop
    {
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int PendingRequests { get { return Volatile.Read(ref Engine.pendingRequests); } }

        public static int WaitingCoroutines
        {
            get { return Engine.coroutines.Count(c => !c.done && (c.wait is WaitForSeconds || c.wait is CustomYieldInstruction || c.wait is AsyncOperation op && !op.isDone)); }
        }

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManager.Process();
            while (Engine.pendingStart.Count > 0)
            {
                var b = Engine.pendingStart[0];
                Engine.pendingStart.RemoveAt(0);
                if (b.destroyed || b.started || !b.enabledState)
                    continue;
                b.started = true;
                if (Engine.Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            Engine.Broadcast("Update");
            Engine.RunCoroutines(false);
            Engine.Broadcast("LateUpdate");
            Engine.RunCoroutines(true);
            foreach (var entry in Engine.destroyQueue.Where(e => e.time <= Time.time).ToList())
            {
                Engine.destroyQueue.Remove(entry);
                Engine.DestroyNow(entry.obj);
            }
        }

        public static void Reset()
        {
            foreach (var scene in SceneManager.loaded.AsEnumerable().Reverse().Append(SceneManager.dontDestroyOnLoad).ToList())
                foreach (var root in new Scene(scene).GetRootGameObjects())
                    Engine.DestroyNow(root);
            foreach (var go in Engine.objects.ToList())
                Engine.DestroyNow(go);
            SceneManager.Clear();
            Engine.coroutines.Clear();
            Engine.pendingStart.Clear();
            Engine.deferred.Clear();
            Engine.destroyQueue.Clear();
            EventSystem.current = null;
            Time.Reset();
            Exceptions.Clear();
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal float resumeTime;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal readonly int frame = Time.frameCount;
        internal string sceneName;
        internal SceneData unload;
        internal LoadSceneMode mode;

        internal AsyncOperation(bool done) { this.done = done; }

        public bool isDone { get { return done; } }
        /// <summary>
        /// Unity reports progress rising toward 0.9 while a load runs; this stub gives a fixed 0.9
        /// until the operation is done, then 1.
        /// </summary>
        public float progress { get { return done ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    static partial class Engine
    {
        internal static int pendingRequests;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b.started && b.enabledState && !b.destroyed)
                    Send(b, message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var c in coroutines)
                if (c.owner == owner)
                    c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0 && !c.done)
            {
                var top = c.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = yielded;
                c.readyFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds w)
                    c.resumeTime = Time.time + w.seconds;
                return;
            }
            c.done = true;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || Time.frameCount < c.readyFrame)
                return false;
            switch (c.wait)
            {
                case WaitForSeconds _:
                    return Time.time >= c.resumeTime;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(c, endOfFrame);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    continue;
                }
                if (ready)
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
