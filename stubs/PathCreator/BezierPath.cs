// Stand-in for Path Creator's BezierPath (PathCreation): here the world-space anchor points of a
// polyline, whether it closes back to the first, and the game's own additions over the per-anchor drift
// data (GetFirstPoint, GetClosestRootPoint, GetDriftData).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    public class BezierPath
    {
        internal readonly List<Vector3> points;
        internal readonly bool isClosed;
        readonly List<Vector2> drift;

        /// <summary>A path through the transforms' positions (space is always xyz in the game).</summary>
        public BezierPath(Transform[] transforms, bool isClosed, PathSpace space)
            : this(transforms.Select(t => t.position).ToList(), null, isClosed) { }

        internal BezierPath(List<Vector3> worldPoints, List<Vector2> drift, bool isClosed)
        {
            points = worldPoints;
            this.drift = drift ?? new List<Vector2>();
            this.isClosed = isClosed;
        }

        /// <summary>The first anchor, where a car joins the path.</summary>
        public Vector3 GetFirstPoint() { return points.Count > 0 ? points[0] : Vector3.zero; }

        /// <summary>
        /// The anchor after lastIndex (-1: none yet) once pos has reached or passed it, else -1. Anchors are
        /// handed out one at a time in order, so a fast mover catches up one a frame; the first anchor of an
        /// open path counts as reached at once, and on a closed path the last anchor is followed by the first.
        /// </summary>
        public int GetClosestRootPoint(Vector3 pos, int lastIndex)
        {
            int n = points.Count;
            if (n == 0 || (!isClosed && lastIndex + 1 >= n)) return -1;
            int next = (lastIndex + 1) % n;
            int prev = lastIndex >= 0 ? lastIndex : (isClosed ? n - 1 : -1);
            if (prev < 0 || prev == next) return next;
            Vector3 b = points[next], onIn = Closest(points[prev], b, pos);
            if (Sq(onIn - b) < 1e-4f) return next;
            int after = next + 1 < n ? next + 1 : (isClosed ? 0 : -1);
            // Past the corner: nearer the segment that leaves the anchor than the one that arrives at it.
            return after >= 0 && after != next && Sq(Closest(b, points[after], pos) - pos) < Sq(onIn - pos) ? next : -1;
        }

        /// <summary>The data kept with anchor index: x the kind (0 end drift, 101 earn, 102 speed-up, 104 boost, else drift direction), y its value.</summary>
        public Vector2 GetDriftData(int index) { return index >= 0 && index < drift.Count ? drift[index] : Vector2.zero; }

        internal static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float sq = Sq(ab);
            if (sq <= 0f) return a;
            float t = Vector3.Dot(p - a, ab) / sq;
            return Vector3.Lerp(a, b, t);
        }

        internal static float Sq(Vector3 v) => Vector3.Dot(v, v);
    }
}
