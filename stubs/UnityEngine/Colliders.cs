// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, SphereCollider, MeshCollider,
// CharacterController, CollisionFlags): collider shapes placed by their transform, tested against rays by
// Physics; a CharacterController moves its transform but does not simulate collisions.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }

        // The shape as a box in the transform's rotated, unscaled frame: centre and half size.
        internal virtual void LocalBox(out Vector3 center, out Vector3 half) { center = Vector3.zero; half = Vector3.zero; }

        private void ScaledBox(out Vector3 c, out Vector3 h)
        {
            LocalBox(out c, out h);
            Vector3 s = transform.lossyScale;
            c = Vector3.Scale(c, s);
            h = new Vector3(Math.Abs(h.x * s.x), Math.Abs(h.y * s.y), Math.Abs(h.z * s.z));
        }

        public Bounds bounds
        {
            get
            {
                Vector3 c, h;
                ScaledBox(out c, out h);
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
                Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.position + r * c, ext * 2f);
            }
        }

        // Ray against the box (grown by inflate) in the collider's frame.
        internal virtual bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
        {
            Vector3 c, h;
            ScaledBox(out c, out h);
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.position) - c, d = inv * ray.direction;
            Bounds box = new Bounds(Vector3.zero, (h + Vector3.one * inflate) * 2f);
            normal = Vector3.zero;
            if (!box.IntersectRay(new Ray(o, d), out distance)) return false;
            Vector3 p = o + d * distance;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float e = box.extents[i] > 0f ? Math.Abs(p[i]) / box.extents[i] : 1f;
                if (e > best) { best = e; axis = i; }
            }
            Vector3 n = Vector3.zero;
            n[axis] = p[axis] > 0f ? 1f : (p[axis] < 0f ? -1f : -Math.Sign(d[axis]));
            normal = transform.rotation * n;
            return true;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float d;
            Vector3 n;
            // A ray that starts inside the shape hits here at distance 0, because the box and
            // sphere tests clamp the entry distance to zero, whereas Unity's raycasts do not
            // report a collider that contains the ray's origin.
            if (!Cast(ray, 0f, out d, out n) || d > distance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        private float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override void LocalBox(out Vector3 c, out Vector3 half)
        {
            Vector3 s = transform.lossyScale;
            float r = WorldRadius;
            c = center;
            half = new Vector3(s.x != 0f ? r / s.x : 0f, s.y != 0f ? r / s.y : 0f, s.z != 0f ? r / s.z : 0f);
        }

        internal override bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius + inflate;
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction), q = Vector3.Dot(m, m) - r * r;
            distance = 0f;
            normal = Vector3.zero;
            if (q > 0f && b > 0f) return false;
            float disc = b * b - q;
            if (disc < 0f) return false;
            distance = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    // Tested by its mesh's bounds.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override void LocalBox(out Vector3 c, out Vector3 half)
        {
            // With no mesh the box is zero-sized at the origin of the collider's frame, so a ray
            // through that one point still hits it; in Unity a MeshCollider without a mesh takes
            // no part in collisions.
            Bounds b = sharedMesh != null ? sharedMesh.bounds : new Bounds();
            c = b.center;
            half = b.extents;
        }
    }

    // Tested by the box around its capsule.
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

        internal override void LocalBox(out Vector3 c, out Vector3 half)
        {
            c = center;
            half = new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
        }

        /// <summary>
        /// Moves the transform by the full motion without sweeping against any collider and always
        /// returns None, so isGrounded stays false; Unity stops the capsule at colliders and
        /// reports the sides, top or bottom that were touched.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }

        // Moves by speed over this frame, ignoring its y as Unity does (gravity is not simulated).
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            // Always false in this stub, since Move clears the flags, where Unity reports whether
            // the controller ended the move touching ground.
            return isGrounded;
        }
    }
}
