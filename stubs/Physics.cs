// Stand-in for the Unity engine's physics (UnityEngine), not a physics engine: a collider is a box from
// its transform's position and scale, rays hit the nearest box, and overlapping boxes send OnCollisionEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        internal bool Contains(Vector3 point)
        {
            Vector3 d = point - transform.position, size = transform.lossyScale;
            return Math.Abs(d.x) * 2 <= Math.Abs(size.x) && Math.Abs(d.y) * 2 <= Math.Abs(size.y) && Math.Abs(d.z) * 2 <= Math.Abs(size.z);
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = other.transform.position - transform.position, size = transform.lossyScale + other.transform.lossyScale;
            return Math.Abs(d.x) * 2 < Math.Abs(size.x) && Math.Abs(d.y) * 2 < Math.Abs(size.y) && Math.Abs(d.z) * 2 < Math.Abs(size.z);
        }

        /// <summary>Where a ray from outside the box enters it, as a distance along the unit direction.</summary>
        internal bool Enters(Vector3 origin, Vector3 direction, out float distance)
        {
            float near = 0, far = float.MaxValue;
            Vector3 center = transform.position, size = transform.lossyScale;
            for (int axis = 0; axis < 3; axis++)
            {
                float min = center[axis] - Math.Abs(size[axis]) / 2, max = center[axis] + Math.Abs(size[axis]) / 2;
                if (Math.Abs(direction[axis]) < 1e-6f)
                {
                    if (origin[axis] < min || origin[axis] > max)
                        far = -1;
                    continue;
                }
                float t1 = (min - origin[axis]) / direction[axis], t2 = (max - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Live()
        {
            return GameObject.all.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<Collider>().Where(c => c.enabled && !c.destroyed).ToList();
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((a, b));
                ignored.Add((b, a));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        /// <summary>The nearest enabled collider on the ray within the distance and mask; one holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            direction = direction.normalized;
            foreach (Collider collider in Live())
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && !collider.Contains(origin) &&
                    collider.Enters(origin, direction, out float distance) && distance <= maxDistance && distance < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
            return hitInfo.collider != null;
        }

        /// <summary>Two colliders that start to overlap, one of them with a Rigidbody, send OnCollisionEnter to both objects.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Live();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || ignored.Contains((a, b)) || (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null))
                        continue;
                    SendCollision(a, b);
                    SendCollision(b, a);
                }
            touching = now;
        }

        static void SendCollision(Collider to, Collider other)
        {
            foreach (MonoBehaviour behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                behaviour.Send("OnCollisionEnter", new Collision(other));
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}
