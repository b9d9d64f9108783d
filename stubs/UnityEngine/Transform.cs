// Stand-in for UnityEngine.Transform, RectTransform and RectTransformUtility (Unity engine, not on this
// machine): a real hierarchy with local/world position, rotation and scale. A RectTransform's anchored
// position is its local x,y (centre anchors and pivot); the canvas maps 1:1 onto the 750x1334 screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        internal Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>Children at the time of the call (a copy, so the loop may reparent them).</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>A descendant by relative path "a/b/c", the first child of each name.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string seg in n.Split('/'))
            {
                t = t.children.Find(c => c.name == seg);
                if (t is null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Place(p, worldPositionStays);
            World.Refresh(gameObject);
        }

        internal void Place(Transform p, bool stays)
        {
            for (Transform a = p; a != null; a = a.parentT)
                if (a == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT is null) World.RemoveRoot(gameObject); else parentT.children.Remove(this);
            parentT = p;
            if (p is null) World.AddRoot(gameObject); else p.children.Add(this);
            if (!stays) return;
            position = wp;
            rotation = wr;
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
        }
        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        /// <summary>Replaces this Transform by a RectTransform with the same place in the hierarchy.</summary>
        internal void ToRect()
        {
            var rt = new RectTransform { go = go, localPos = localPos, localRot = localRot, localScl = localScl, parentT = parentT, children = children };
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
            foreach (Transform c in children) c.parentT = rt;
            go.comps[0] = rt;
            children = new List<Transform>();
            destroyed = true;
        }

        /// <summary>Screen point of a UI object: its position in the outermost RectTransform (the canvas)
        /// plus the screen centre; a world object goes through Camera.main.</summary>
        internal Vector2 ScreenPoint()
        {
            Transform top = null;
            for (Transform t = this; t != null; t = t.parentT) if (t is RectTransform) top = t;
            if (top is null) return Camera.main ? (Vector2)Camera.main.WorldToScreenPoint(position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector3 v = top.InverseTransformPoint(position);
            return new Vector2(v.x + Screen.width / 2f, v.y + Screen.height / 2f);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rect's own screen point (the UI maps 1:1 onto the screen).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - rect.ScreenPoint();
            return true;
        }
    }
}
