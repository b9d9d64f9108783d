// Part of the Unity engine stand-in (Unity is not on this machine): the scene's root objects and the
// lifecycle bookkeeping behind GameObject/MonoBehaviour (Awake, OnEnable/OnDisable, OnDestroy, destroy queue).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();   // awoken, not destroyed
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool inFrame;
        internal static string pendingScene;

        /// <summary>The assemblies of this engine's load context (tests load the game once per test).</summary>
        internal static IEnumerable<Assembly> Assemblies => AssemblyLoadContext.GetLoadContext(typeof(World).Assembly).Assemblies;

        internal static void AddRoot(GameObject go) { roots.Add(go); go.rooted = true; }
        internal static void RemoveRoot(GameObject go) { if (go.rooted) roots.Remove(go); go.rooted = false; }

        /// <summary>Scene objects in hierarchy order (roots in creation order, children in sibling order).</summary>
        internal static IEnumerable<GameObject> Objects(bool activeOnly, IEnumerable<GameObject> from = null)
        {
            foreach (GameObject go in (from ?? roots).ToArray())
            {
                if (go.destroyed || activeOnly && !go.activeSelf) continue;
                yield return go;
                foreach (GameObject c in Objects(activeOnly, go.transform.children.Select(t => t.gameObject)))
                    yield return c;
            }
        }

        internal static string PathOf(GameObject go)
            => go.transform.parentT is null ? NameOf(go) : PathOf(go.transform.parentT.gameObject) + "/" + NameOf(go);

        /// <summary>The name, with "[N]" (from 1) after it where the parent holds more than one child of that name.</summary>
        static string NameOf(GameObject go)
        {
            var same = (go.transform.parentT is null ? roots : go.transform.parentT.children.Select(t => t.gameObject))
                .Where(g => g.name == go.name).ToList();
            return same.Count > 1 ? go.name + "[" + (same.IndexOf(go) + 1) + "]" : go.name;
        }

        /// <summary>First active object whose hierarchy path ends with the path segment-wise ("/A" = a root);
        /// a segment is a name, or a name with its "[N]" as PathOf gives it.</summary>
        internal static GameObject Find(string path, IEnumerable<GameObject> from = null)
        {
            string[] segs = path.Trim('/').Split('/');
            return Objects(true, from).FirstOrDefault(go =>
            {
                Transform t = go.transform;
                for (int i = segs.Length - 1; i >= 0; i--, t = t.parentT)
                    if (t is null || t.name != segs[i] && (!segs[i].StartsWith(t.name + "[") || NameOf(t.gameObject) != segs[i])) return false;
                return !path.StartsWith("/") || t is null;
            });
        }

        /// <summary>Brings every MonoBehaviour under go up to date with its object's state.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        /// <summary>Awake once the object is live in the scene; OnEnable/OnDisable when "live and enabled"
        /// changes; coroutines stop when the object stops being live.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool live = !mb.go.destroyed && mb.go.activeInHierarchy && mb.go.InScene;
            if (live && !mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Messages.Call(mb, "Awake");
                if (mb.destroyed) return;
                live = !mb.go.destroyed && mb.go.activeInHierarchy && mb.go.InScene;
            }
            bool on = live && mb.enabled;
            if (on != mb.live)
            {
                mb.live = on;
                Messages.Call(mb, on ? "OnEnable" : "OnDisable");
            }
            if (!live) mb.StopAllCoroutines();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Component c in go.comps.ToArray()) if (!(c is Transform)) DestroyNow(c);
                foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
                if (go.transform.parentT is null) RemoveRoot(go); else go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null;
                go.transform.destroyed = go.destroyed = true;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable"); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>End of a frame: queued destroys, then a scene load asked for during the frame.</summary>
        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0 || pendingScene != null)
            {
                Object[] q = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in q) DestroyNow(o);
                string scene = pendingScene;
                pendingScene = null;
                if (scene != null) SceneManagement.SceneManager.Load(scene);
            }
        }
    }
}
