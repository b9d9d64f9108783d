// Stand-in for Path Creator's VertexPath (PathCreation): the polyline through a BezierPath's anchors
// (back to the first when closed) with its length; points, rotations (looking along the segment, up is
// world up) and distances worked out along it, t being the fraction of the length. maxAngleError only
// shaped the sampling of the real curve and is unused here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public class VertexPath
    {
        public readonly float length;
        readonly List<Vector3> v = new List<Vector3>();
        readonly List<float> d = new List<float>(); // distance along the path at each vertex

        public VertexPath(BezierPath bezierPath, float maxAngleError = 0.3f)
        {
            var pts = new List<Vector3>(bezierPath.points);
            if (bezierPath.isClosed && pts.Count > 1) pts.Add(pts[0]);
            foreach (Vector3 p in pts)
            {
                float s = v.Count > 0 ? Vector3.Distance(v[v.Count - 1], p) : 0f;
                if (v.Count > 0 && s <= 1e-5f) continue; // repeated points would give no direction
                d.Add(v.Count > 0 ? d[d.Count - 1] + s : 0f);
                v.Add(p);
            }
            length = d.Count > 0 ? d[d.Count - 1] : 0f;
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop) => GetPoint(ToT(dst), endOfPathInstruction);
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop) => GetRotation(ToT(dst), endOfPathInstruction);

        public Vector3 GetPoint(float t, EndOfPathInstruction endOfPathInstruction)
        {
            int i = Segment(t, endOfPathInstruction, out float f);
            return i < 0 ? (v.Count > 0 ? v[0] : Vector3.zero) : Vector3.Lerp(v[i], v[i + 1], f);
        }

        public Quaternion GetRotation(float t, EndOfPathInstruction endOfPathInstruction)
        {
            int i = Segment(t, endOfPathInstruction, out _);
            return i < 0 ? Quaternion.identity : Quaternion.LookRotation(v[i + 1] - v[i], Vector3.up);
        }

        /// <summary>Distance along the path of the path's point nearest to worldPoint.</summary>
        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            float best = float.MaxValue, dst = 0f;
            for (int i = 0; i + 1 < v.Count; i++)
            {
                Vector3 c = BezierPath.Closest(v[i], v[i + 1], worldPoint);
                float sq = BezierPath.Sq(c - worldPoint);
                if (sq < best) { best = sq; dst = d[i] + Vector3.Distance(v[i], c); }
            }
            return dst;
        }

        float ToT(float dst) => length > 0f ? dst / length : 0f;

        // The segment (vertex i to i+1) holding fraction t, after the end instruction: Loop wraps, Stop
        // clamps; f is the fraction along that segment. -1 when there is none.
        int Segment(float t, EndOfPathInstruction e, out float f)
        {
            f = 0f;
            if (v.Count < 2) return -1;
            t = e == EndOfPathInstruction.Loop ? t - MathF.Floor(t) : Math.Clamp(t, 0f, 1f);
            float dst = t * length;
            int i = d.BinarySearch(dst);
            i = Math.Clamp(i < 0 ? ~i - 1 : i, 0, v.Count - 2);
            f = Math.Clamp((dst - d[i]) / (d[i + 1] - d[i]), 0f, 1f);
            return i;
        }
    }
}
