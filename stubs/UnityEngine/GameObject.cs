// Stand-in for UnityEngine.GameObject, Component and Behaviour (Unity engine, not on this machine):
// active state with OnEnable/OnDisable, components (Awake/OnEnable at once on a live object), Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, rooted, dontDestroy;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, true) { }

        /// <summary>inScene false: an asset or a copy under construction, outside the scene until placed.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            comps.Add(new Transform { go = this });
            if (inScene) World.AddRoot(this);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
        internal bool InScene => transform.root.gameObject.rooted;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            World.Refresh(this);
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        internal Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t == typeof(RectTransform) && !(transform is RectTransform)) transform.ToRect();
                return transform;
            }
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) World.Refresh(mb);
            return c;
        }

        /// <summary>An active object by name, or by path "A/B/C" (ending segment-wise; "/A/B" from a root).</summary>
        public static GameObject Find(string name) => World.Find(name);
        public static GameObject FindWithTag(string tag) => World.Objects(true).FirstOrDefault(g => g.tag == tag);

        /// <summary>Calls the one-argument method on every MonoBehaviour of this object; an error if none has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool any = false;
            foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>().ToArray())
                any |= Messages.Call(mb, methodName, 1, value);
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) World.Refresh(mb);
            }
        }
    }
}
