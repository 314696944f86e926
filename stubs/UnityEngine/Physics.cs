// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, LayerMask, Rigidbody, RigidbodyConstraints):
// each frame a rigidbody that is not kinematic falls under gravity and moves by its velocity (no collisions), and
// colliders that come to overlap, one a trigger and one moving (a rigidbody or a character controller), send
// OnTriggerEnter then OnTriggerStay to both objects; queries test the enabled colliders of the active objects in
// the scene. OverlapSphere tests collider bounds, as Unity of that time documented.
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
            // RaycastAll here comes back sorted nearest first, whereas Unity returns its hits in
            // no set order, so code that relies on the order may behave differently in Unity.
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

        private static HashSet<KeyValuePair<Collider, Collider>> _touching = new HashSet<KeyValuePair<Collider, Collider>>();

        // The physics step of a frame: rigidbodies move, then triggers report what they touch.
        internal static void Step(float deltaTime)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                Rigidbody body = (Rigidbody)o;
                if (body.isKinematic) continue;
                // Gravity is applied to every body that is not kinematic, because this Rigidbody
                // has no useGravity switch, unlike Unity's.
                Vector3 v = body.velocity + gravity * deltaTime;
                RigidbodyConstraints frozen = body.constraints;
                body.velocity = new Vector3((frozen & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x,
                    (frozen & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y, (frozen & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
                // Only the position is integrated: angularVelocity never turns the transform and
                // the FreezeRotation flags are ignored, while Unity rotates a body by its angular
                // velocity.
                body.transform.position += body.velocity * deltaTime;
            }
            List<Collider> all = new List<Collider>(Colliders(AllLayers));
            HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in all)
            {
                if (mover.attachedRigidbody == null && !(mover is CharacterController)) continue;
                foreach (Collider other in all)
                    if (other != mover && (mover.isTrigger || other.isTrigger) && (mover.attachedRigidbody == null || mover.attachedRigidbody != other.attachedRigidbody)
                        && !touching.Contains(new KeyValuePair<Collider, Collider>(other, mover)) && mover.bounds.Intersects(other.bounds))
                        touching.Add(new KeyValuePair<Collider, Collider>(mover, other));
            }
            HashSet<KeyValuePair<Collider, Collider>> before = _touching;
            _touching = touching;
            // A pair that stopped overlapping is simply missing from the new set and gets no
            // message, while Unity sends OnTriggerExit to both objects.
            foreach (KeyValuePair<Collider, Collider> pair in touching)
            {
                string message = before.Contains(pair) || before.Contains(new KeyValuePair<Collider, Collider>(pair.Value, pair.Key)) ? "OnTriggerStay" : "OnTriggerEnter";
                if (pair.Key != null && pair.Value != null) Engine.Send(pair.Key.gameObject, message, pair.Value);
                if (pair.Key != null && pair.Value != null) Engine.Send(pair.Value.gameObject, message, pair.Key);
            }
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
