// Stand-in for the Unity engine, not Unity's own code: box colliders around their transform's
// position, bodies that move by their velocity and fall to the ground y = 0, and raycasts.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>
        /// The box, centred on the transform's position and not turned with it; the scene sets it.
        /// </summary>
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position - size * 0.5f;
        internal Vector3 max => transform.position + size * 0.5f;

        /// <summary>
        /// The body on this object or the nearest parent, which gets this collider's messages too.
        /// </summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal bool Overlaps(Collider other)
        {
            return Enumerable.Range(0, 3).All(axis => min[axis] < other.max[axis] && other.min[axis] < max[axis]);
        }

        /// <summary>
        /// How far along the ray it enters the box; infinity when it misses or starts inside.
        /// </summary>
        internal float Distance(Ray ray)
        {
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis];
                float direction = ray.direction[axis];
                if (MathF.Abs(direction) < 1E-8f)
                {
                    if (origin < min[axis] || origin > max[axis])
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (min[axis] - origin) / direction;
                float t2 = (max[axis] - origin) / direction;
                enter = MathF.Max(enter, MathF.Min(t1, t2));
                exit = MathF.Min(exit, MathF.Max(t1, t2));
            }
            return enter >= 0 && enter <= exit ? enter : float.PositiveInfinity;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// True when the ray meets, within the distance, the box of an active collider whose
        /// object's layer is in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return Object.FindObjectsOfType<Collider>().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(ray) <= maxDistance);
        }
    }
}
