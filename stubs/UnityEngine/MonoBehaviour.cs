// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions (Unity engine, not on this
// machine). Script messages are found by reflection, any visibility, on the type or its bases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live;
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield at once; null (and an error) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            routines.Add(c);
            World.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.ToArray()) if (c.routine == routine) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
    }

    /// <summary>A running routine: a stack of nested iterators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        float resumeAt;
        int lastFrame;
        Func<bool> until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; stack.Push(routine); }

        internal void Stop() { done = true; owner.routines.Remove(this); }

        /// <summary>Whether it resumes now: at the end-of-frame pass for WaitForEndOfFrame, else not in the
        /// frame it yielded in, and once its time has come or what it waits on is done.</summary>
        internal bool Ready(bool endOfFramePass)
        {
            if (done || endOfFrame != endOfFramePass) return false;
            return endOfFramePass || lastFrame != Time.frameCount && Time.time >= resumeAt && (until == null || until());
        }

        internal void Step()
        {
            lastFrame = Time.frameCount;
            endOfFrame = false;
            until = null;
            try
            {
                while (!done)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        if (stack.Count == 0) Stop();
                        continue;
                    }
                    switch (top.Current)
                    {
                        case IEnumerator nested: stack.Push(nested); continue;
                        case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                        case WaitForEndOfFrame _: endOfFrame = true; return;
                        case Coroutine c: until = () => c.done; return;
                        case AsyncOperation op: until = () => op.isDone; return;
                        default: return;
                    }
                }
            }
            catch (Exception e)
            {
                Host.ReportException(e);
                Stop();
            }
        }
    }

    /// <summary>Script messages by name, MethodInfos cached per type.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls the message (argc: its parameter count, -1 = 0 or 1); an exception is reported and
        /// swallowed. A Start that returns IEnumerator runs as a coroutine. False if the type lacks it.</summary>
        internal static bool Call(MonoBehaviour mb, string name, int argc = 0, object arg = null)
        {
            Type type = mb.GetType();
            if (!cache.TryGetValue((type, name, argc), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition &&
                            (argc < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argc));
                cache[(type, name, argc)] = m;
            }
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (Exception e) { Host.ReportException(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }
    }
}
