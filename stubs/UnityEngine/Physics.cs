// Stand-in for UnityEngine.Physics, Ray, RaycastHit and BoxCollider (Unity engine, not on this machine): a
// ray against the enabled BoxColliders of active scene objects, tested as oriented boxes centred on the object.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        internal BoxCollider collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public class BoxCollider : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest hit within maxDistance on a layer in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (BoxCollider box in World.Objects(true).Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.comps.OfType<BoxCollider>()))
            {
                if (!box.enabled) continue;
                // In the box's local space the unit world direction maps to d, so t stays a world distance.
                Transform tr = box.transform;
                Vector3 o = tr.InverseTransformPoint(ray.origin), d = tr.InverseTransformPoint(ray.origin + ray.direction) - o;
                Vector3 h = box.size / 2;
                float near = 0, far = best;
                if (Slab(o.x, d.x, -h.x, h.x, ref near, ref far) && Slab(o.y, d.y, -h.y, h.y, ref near, ref far)
                    && Slab(o.z, d.z, -h.z, h.z, ref near, ref far) && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            near = Math.Max(near, t1);
            far = Math.Min(far, t2);
            return near <= far;
        }
    }
}
