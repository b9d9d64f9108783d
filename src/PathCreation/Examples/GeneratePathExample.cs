/*
 * Builds a path through the assigned waypoints once at Start, then each frame advances a travelled
 * distance by speed times frame time and moves the object to that distance along the path.
 */
using UnityEngine;
using PathCreation;

namespace PathCreation.Examples
{
    // Builds a path through the waypoints at start and moves the GameObject along it

    [RequireComponent(typeof(TrailRenderer))]
    public class GeneratePathExample : MonoBehaviour
    {
        public Transform[] waypoints;
        public float speed = 8;

        float dstTravelled;
        VertexPath path;

        void Start()
        {
            // With no waypoints, path stays null and Update does nothing.
            if (waypoints.Length > 0)
            {
                BezierPath bezierPath = new BezierPath(waypoints, true, PathSpace.xyz);
                path = new VertexPath(bezierPath, 0.3f);
            }
        }

        void Update()
        {
            if (path != null)
            {
                dstTravelled += speed * Time.deltaTime;
                transform.position = path.GetPointAtDistance(dstTravelled);
            }
        }
    }
}
