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
        public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
    }

    /// <summary>A running routine: a stack of nested iterators and what the top one waits for.</summary>
    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float resumeAt;
        int lastFrame;
        Func<bool> until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop() { done = true; owner.routines.Remove(this); }

        /// <summary>Whether it resumes now: not in the frame it yielded in, and once its time has come or
        /// the web request it waits on is done.</summary>
        internal bool Ready() => !done && lastFrame != Time.frameCount && Time.time >= resumeAt && (until == null || until());

        internal void Step()
        {
            lastFrame = Time.frameCount;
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

        /// <summary>Calls the message that takes argc parameters (0, or 1 given arg); an exception is reported
        /// and swallowed. False if the type lacks it.</summary>
        internal static bool Call(MonoBehaviour mb, string name, int argc = 0, object arg = null)
        {
            Type type = mb.GetType();
            if (!cache.TryGetValue((type, name, argc), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                cache[(type, name, argc)] = m;
            }
            if (m == null) return false;
            try { m.Invoke(mb, argc == 1 ? new[] { arg } : null); }
            catch (Exception e) { Host.ReportException(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }
    }
}
