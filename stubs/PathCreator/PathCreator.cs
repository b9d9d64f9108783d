// Stand-in for Path Creator's PathCreator component (PathCreation, an asset not served by any package
// registry). The path is a polyline through anchor points kept as serialized fields (view notation:
// `PathCreator(points=x,y,z|x,y,z|...; drift=kind,value|...; closed=true)`): points in the object's
// local space, drift the game's per-anchor data. bezierPath and path are built lazily in world space
// and rebuilt (raising pathUpdated) when the object has moved since.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum EndOfPathInstruction { Loop, Stop }
    public enum PathSpace { xyz }

    public class PathCreator : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();
        public List<Vector2> drift = new List<Vector2>();
        public bool closed;

        public event Action pathUpdated;

        [NonSerialized] BezierPath bezier; // not copied to clones, which build their own
        [NonSerialized] VertexPath vertex;
        Vector3 k0, k1, k2, k3; // where the local origin and axes were when the path was built

        public BezierPath bezierPath { get { Build(); return bezier; } }
        public VertexPath path { get { Build(); return vertex; } }

        void Build()
        {
            Transform t = transform;
            Vector3 a = t.TransformPoint(Vector3.zero), b = t.TransformPoint(new Vector3(1f, 0f, 0f)),
                c = t.TransformPoint(new Vector3(0f, 1f, 0f)), d = t.TransformPoint(new Vector3(0f, 0f, 1f));
            if (bezier != null && a == k0 && b == k1 && c == k2 && d == k3) return;
            bool moved = bezier != null;
            k0 = a; k1 = b; k2 = c; k3 = d;
            bezier = new BezierPath(points?.ConvertAll(p => t.TransformPoint(p)) ?? new List<Vector3>(), drift, closed);
            vertex = new VertexPath(bezier);
            if (moved) pathUpdated?.Invoke();
        }
    }
}
