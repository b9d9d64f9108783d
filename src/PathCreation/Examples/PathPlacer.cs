/*
 * Refills a holder object with prefab copies spaced evenly along a path, and runs in edit mode
 * too. Each path change calls PathUpdated, which calls Generate. Generate removes every child of
 * the holder, then places copies at fixed distance steps, each rotated to match the path there.
 */
using UnityEngine;
using PathCreation;

namespace PathCreation.Examples
{
    // Example script showing how to place objects along a path.
    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool
    {

        public GameObject prefab;
        public GameObject holder;
        public float spacing = 3;

        const float minSpacing = .1f;

        void Generate()
        {
            if (pathCreator != null && prefab != null && holder != null)
            {
                DestroyObjects();

                VertexPath path = pathCreator.path;

                // The clamp keeps the loop finite, since zero or negative spacing would never
                // advance dst. With length 10 and spacing 3, copies land at 0, 3, 6 and 9.
                spacing = Mathf.Max(minSpacing, spacing);
                float dst = 0;

                while (dst < path.length)
                {
                    Vector3 point = path.GetPointAtDistance(dst);
                    Quaternion rot = path.GetRotationAtDistance(dst);
                    Instantiate(prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }
        }

        // Delete all objects created by this script (so that we can start fresh when generating again)
        void DestroyObjects()
        {
            int numChildren = holder.transform.childCount;
            // Going from the last index down keeps the lower indices valid while children are
            // destroyed at once.
            for (int i = numChildren - 1; i >= 0; i--)
            {
                DestroyImmediate(holder.transform.GetChild(i).gameObject, false);
            }
        }

        protected override void PathUpdated()
        {
            if (pathCreator != null)
            {
                Generate();
            }
        }
    }
}
