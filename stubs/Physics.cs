// Plain stand-in for the Unity engine API (not Unity's code): colliders as axis-aligned boxes, queries against them,
// and the character controller on the ground plane y = 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    /// <summary>
    /// Every collider here, spheres and capsules included, is tested as an axis-aligned box built
    /// from its half size and lossy scale, ignoring rotation, while Unity uses each shape's true
    /// form.
    /// </summary>
    public abstract class Collider : Component
    {
        static int next;
        internal readonly int id = ++next;
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        protected abstract Vector3 HalfSize { get; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool IsBody => this is CharacterController || attachedRigidbody != null;
        internal Vector3 Min => WorldCenter - Extents;
        internal Vector3 Max => WorldCenter + Extents;
        Vector3 WorldCenter => transform.TransformPoint(center);
        Vector3 Extents { get { Vector3 s = Vector3.Scale(transform.lossyScale, HalfSize); return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 a = Min, b = Max;
            return new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 HalfSize => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 HalfSize => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        protected override Vector3 HalfSize => new Vector3(radius, Math.Max(height / 2f, radius), radius);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f;
        public bool isGrounded { get; private set; }
        protected override Vector3 HalfSize => new Vector3(radius, Math.Max(height / 2f, radius), radius);

        /// <summary>Moves by motion; the ground plane y = 0 stops the capsule's bottom.</summary>
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            float bottom = p.y + center.y - height / 2f;
            isGrounded = bottom <= 0f;
            if (bottom < 0f) p.y -= bottom;
            transform.position = p;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q) =>
            Engine.Components<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

        internal static bool Overlaps(Collider a, Collider b)
        {
            Vector3 a0 = a.Min, a1 = a.Max, b0 = b.Min, b1 = b.Max;
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders(~0, QueryTriggerInteraction.UseGlobal).Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, q).Any(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius);

        /// <summary>
        /// A collider that contains the origin is reported here at distance 0, while Unity's
        /// RaycastAll does not detect colliders the ray starts inside.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(~0, QueryTriggerInteraction.UseGlobal))
            {
                float tMin = 0f, tMax = maxDistance;
                Vector3 lo = c.Min, hi = c.Max, normal = -d;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z, v = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                    if (Math.Abs(v) < 1e-8f) { hit = o >= l && o <= h; continue; }
                    float t1 = (l - o) / v, t2 = (h - o) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) { tMin = t1; normal = Vector3.zero; if (i == 0) normal.x = -Math.Sign(v); else if (i == 1) normal.y = -Math.Sign(v); else normal.z = -Math.Sign(v); }
                    tMax = Math.Min(tMax, t2);
                    hit = tMin <= tMax;
                }
                if (hit) hits.Add(new RaycastHit { collider = c, distance = tMin, point = origin + d * tMin, normal = normal });
            }
            return hits.ToArray();
        }
    }
}
