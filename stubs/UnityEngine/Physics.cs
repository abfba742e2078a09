// Stand-in for the engine's physics queries (UnityEngine): Physics.Raycast finds the nearest hit
// among enabled box, sphere, capsule and mesh (by its bounds) colliders on active objects,
// skipping the "Ignore Raycast" layer. There is no simulation.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        internal Collider m_Collider;
        public Collider collider => m_Collider;
        public Transform transform => m_Collider?.transform;
        public Rigidbody rigidbody => m_Collider?.GetComponent<Rigidbody>();
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        // Intersection in the collider's own space, where the direction is not normalised.
        internal abstract bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 normal);
        internal abstract Bounds LocalBounds { get; }

        public Bounds bounds => Renderer.TransformBounds(transform, LocalBounds);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled) return false;
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            if (!LocalHit(o, d, out float t, out Vector3 n) || t < 0) return false;
            Vector3 point = transform.TransformPoint(o + d * t);
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) return false;
            hitInfo = new RaycastHit { point = point, normal = transform.TransformDirection(n).normalized, distance = distance, m_Collider = this };
            return true;
        }

        internal static bool SphereHit(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 oc = o - c;
            float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(oc, d), k = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - 4 * a * k;
            t = 0;
            if (disc < 0 || a == 0) return false;
            float s = Mathf.Sqrt(disc);
            float t0 = (-b - s) / (2 * a), t1 = (-b + s) / (2 * a);
            if (t1 < 0) return false;
            // When the ray starts inside the sphere, a hit at distance zero is reported here,
            // whereas Unity's raycasts do not detect a collider that contains the ray's origin.
            t = t0 >= 0 ? t0 : 0;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
        internal override bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            Bounds b = LocalBounds;
            normal = Vector3.up;
            if (!b.IntersectRay(new Ray(o, d), out float dist)) { t = 0; return false; }
            t = dist / d.magnitude;
            Vector3 p = o + d * t - center, e = b.extents;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Abs(Math.Abs(p[i]) - e[i]);
                if (gap < best) { best = gap; normal = Vector3.zero; normal[i] = Math.Sign(p[i]) == 0 ? 1 : Math.Sign(p[i]); }
            }
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2);
        internal override bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            bool hit = SphereHit(o, d, center, radius, out t);
            normal = (o + d * t - center).normalized;
            return hit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        private Vector3 Axis { get { Vector3 a = Vector3.zero; a[direction] = 1; return a; } }
        internal override Bounds LocalBounds
        {
            get { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return new Bounds(center, s); }
        }
        internal override bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            // Marches the ray against the distance to the capsule's segment.
            Vector3 axis = Axis;
            float half = Math.Max(0, height * 0.5f - radius);
            Vector3 a = center - axis * half, b = center + axis * half;
            float len = d.magnitude;
            Vector3 dir = d / len;
            float travelled = 0;
            normal = Vector3.up;
            t = 0;
            for (int i = 0; i < 256 && travelled < 1e4f; i++)
            {
                Vector3 p = o + dir * travelled;
                Vector3 closest = a + (b - a) * Mathf.Clamp01(half == 0 ? 0 : Vector3.Dot(p - a, b - a) / (b - a).sqrMagnitude);
                float dist = (p - closest).magnitude - radius;
                // A ray that starts inside the capsule hits at once, at distance zero, whereas
                // Unity does not detect a collider that contains the ray's origin.
                if (dist < 1e-5f)
                {
                    t = travelled / len;
                    normal = (p - closest).normalized;
                    return true;
                }
                travelled += dist;
            }
            return false;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        internal override bool LocalHit(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            normal = -d.normalized;
            t = 0;
            // The ray is tested against the mesh's bounding box, not its triangles, and the normal
            // points back along the ray, whereas Unity hits the actual surface and returns that
            // surface's normal.
            if (sharedMesh == null || !LocalBounds.IntersectRay(new Ray(o, d), out float dist)) return false;
            t = dist / d.magnitude;
            return true;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>A body that moves with its velocity and falls with gravity; nothing collides.</summary>
    public class Rigidbody : Component, IEngineTick
    {
        private const float FixedDeltaTime = 0.02f;
        public bool isKinematic, useGravity = true;
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * FixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * FixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        void IEngineTick.Tick(float dt)
        {
            if (isKinematic) return;
            // Gravity is fixed at -9.81 on y and applied once per tick with the frame's dt,
            // whereas Unity reads the settable Physics.gravity and steps bodies at the fixed
            // timestep; angularVelocity never rotates the object here.
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Host.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider>()))
            {
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }
    }
}
