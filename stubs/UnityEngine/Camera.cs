// Stand-in for UnityEngine.Camera (Unity engine, not on this machine): a perspective projection from the
// camera's transform (+z forward, vertical fieldOfView, the screen's aspect), nothing drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => World.Objects(true).Where(g => g.tag == "MainCamera")
            .SelectMany(g => g.comps.OfType<Camera>()).FirstOrDefault(c => c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        static float Aspect => (float)Screen.width / Screen.height;

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(v.z) < 1e-6f) v.z = 1e-6f;
            float nx = v.x / (v.z * TanHalf * Aspect), ny = v.y / (v.z * TanHalf);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, v.z);
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var d = new Vector3((pos.x / Screen.width * 2 - 1) * TanHalf * Aspect, (pos.y / Screen.height * 2 - 1) * TanHalf, 1);
            Vector3 w = transform.rotation * d;
            return new Ray(transform.position + w * 0.3f, w); // from Unity's default near plane, 0.3
        }
    }
}
