// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, LayerMask, Rigidbody, RigidbodyConstraints):
// nothing is simulated (a rigidbody keeps what is set on it); queries test the enabled colliders of the active
// objects in the scene. OverlapSphere tests collider bounds, as Unity of that time documented.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct LayerMask
    {
        // The project's layer names (its TagManager settings are not part of the sources).
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "Background", "", "", "", "", "GUI" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(_names, layerName); }
    }

    public sealed class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
            }
        }

        private static RaycastHit[] Cast(Ray ray, float inflate, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                float d;
                Vector3 n;
                if (c.Cast(ray, inflate, out d, out n) && d <= distance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, 0f, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = Cast(ray, 0f, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), distance, layerMask);
        }

        // The sphere is swept as the ray against shapes grown by its radius.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, radius, distance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        // A force over one physics step changes the velocity by force / mass * 0.02 s (Unity's default step).
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force / mass * 0.02f;
        }

        // Torque likewise, with the inertia taken as the mass.
        public void AddTorque(float x, float y, float z)
        {
            if (!isKinematic) angularVelocity += new Vector3(x, y, z) / mass * 0.02f;
        }
    }
}
