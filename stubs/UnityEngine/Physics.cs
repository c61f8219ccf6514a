// Stand-in for Unity's physics: every collider is a box placed by its transform; rays, sphere
// overlaps, rigidbodies that move by velocity and gravity, forces and explosion forces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 boxCenter => Vector3.zero;
        internal virtual Vector3 boxSize => Vector3.one;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Vector3 worldCenter => transform.TransformPoint(boxCenter);
        internal Vector3 halfExtents
        {
            get { Vector3 s = Vector3.Scale(transform.lossyScale, boxSize) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }

        public Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 h = halfExtents, ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                var e = new Vector3(
                    Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                    Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                    Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
                return new Bounds(worldCenter, e * 2);
            }
        }

        /// <summary>Distance along the ray at which it enters the box, or -1; a box holding the origin is not entered.</summary>
        internal float Enter(Ray ray)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - worldCenter), d = inv * ray.direction, h = halfExtents;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return -1;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax && tmin > 0 ? tmin : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 boxCenter => center;
        internal override Vector3 boxSize => size;
    }

    /// <summary>
    /// Unlike Unity, which collides against the mesh, this stub treats a MeshCollider as a unit box
    /// scaled by its transform.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / mass; break;
            }
        }

        /// <summary>Pushes away from the centre, weaker with distance, none beyond the radius; the upwards modifier lowers the centre so the push lifts.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 p = transform.position;
            float dist = Vector3.Distance(p, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            Vector3 dir = (p - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            float strength = explosionRadius > 0 ? explosionForce * (1 - dist / explosionRadius) : explosionForce;
            AddForce(dir * strength, mode);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        internal Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static List<Collider> Colliders() => World.Active<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                float t = c.Enter(ray);
                if (t < 0 || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
            }
            return found;
        }

        /// <summary>
        /// This stub tests the sphere against each collider's world axis-aligned bounds, so the
        /// empty corners around a rotated box still count as overlapping; Unity tests the
        /// collider's actual shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
    }
}
