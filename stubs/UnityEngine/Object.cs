// Stand-in for UnityEngine.Object (Unity engine, not on this machine): name, "destroyed equals null",
// Instantiate (a deep copy of a hierarchy, copied as Unity copies serialized data), Destroy, DestroyImmediate,
// DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName;
        public virtual string name { get => objName; set => objName = value; }

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && !Alive(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });

        /// <summary>Destroyed at the end of the frame (OnDisable, OnDestroy, removed from its parent).</summary>
        public static void Destroy(Object obj) { if (obj) World.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);
        /// <summary>
        /// The flag is ignored, so both overloads go to World.DestroyNow. Unity refuses to destroy
        /// an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => World.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        /// <summary>First component of type T on an active scene object.</summary>
        public static T FindObjectOfType<T>() where T : Object
            => World.Objects(true).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();

        // ---- cloning ----
        static readonly string[] engineSpaces = { "UnityEngine", "TMPro", "PathCreation", "MK" };

        static T Clone<T>(T original, Transform parent, bool stays, Action<Transform> place = null) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also copy other objects, such as a ScriptableObject. Here anything that is
            // not a GameObject or Component throws.
            if (!src) throw new ArgumentException("Instantiate: the object to copy is null or not a GameObject/Component");
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.transform.Place(parent, stays);
            place?.Invoke(copy.transform);
            World.Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            go.comps.Clear();
            foreach (Component c in src.comps)
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.comps.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parentT = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        /// <summary>Engine components: every field; game components: public or [SerializeField], not
        /// [NonSerialized] nor readonly. Never delegates, nor UnityEvents but their persistent calls. References into the copied
        /// hierarchy point into the copy; lists and arrays are new ones.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && engineSpaces.Any(s => t.Namespace == s || t.Namespace.StartsWith(s + "."));
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(src) is Events.UnityEventBase ev && f.GetValue(dst) is Events.UnityEventBase copy)
                        foreach (var (target, method) in ev.persistentCalls) copy.persistentCalls.Add(((Object)Remap(target, map), method));
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType) || IsUnityEvent(f.FieldType)) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when l.GetType().IsGenericType && l.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Remap(item, map));
                    return list;
                // Any other reference value, such as an instance of a [Serializable] class, is
                // shared by the original and the copy here. Unity's serialization gives the copy
                // its own instance.
                default: return v;
            }
        }
    }
}
