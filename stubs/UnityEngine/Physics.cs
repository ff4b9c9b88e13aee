// Stand-in for the Unity engine: colliders as boxes (the transform's unit cube), rigidbodies, movers,
// raycasts and the trigger/collision step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The world box around the transform's unit cube (position, rotation and scale).
        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>Moves by speed per second over the ground plane (gravity keeps it on the ground).</summary>
        public bool SimpleMove(Vector3 speed)
        {
            // Only the x and z parts of speed are applied, with no gravity and no collision, and
            // the result is always true; Unity's SimpleMove applies gravity, slides along
            // colliders and returns whether the controller is grounded.
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Collision
    {
        internal Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>Radians per second about the world axes.</summary>
        public Vector3 angularVelocity;

        /// <summary>An impulse on a body of mass 1.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The mode is ignored and mass is not used, so any force changes velocity by its full
            // amount.
            velocity += force;
        }

        internal void Integrate(float dt)
        {
            // No gravity is applied, unlike Unity, where a Rigidbody falls under gravity by
            // default.
            transform.position += velocity * dt;
            float speed = angularVelocity.magnitude;
            if (speed > 1e-6f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float height = 2f;
        private float speed = 3.5f;
        private Vector3? destination;

        /// <summary>Walks straight toward the point from the next physics step on.</summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move(float dt)
        {
            if (destination == null)
            {
                return;
            }
            Vector3 to = destination.Value - transform.position;
            float step = speed * dt;
            if (to.magnitude <= step)
            {
                transform.position = destination.Value;
                destination = null;
                return;
            }
            transform.position += to.normalized * step;
            transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest enabled collider box the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Active())
            {
                float d;
                if (HitBox(ray, c, out d) && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        private static IEnumerable<Collider> Active()
        {
            return World.FindAll<Collider>().Where(c => c.enabled);
        }

        // Slab test of the ray against the collider's world box.
        private static bool HitBox(Ray ray, Collider c, out float distance)
        {
            Vector3 min, max;
            c.GetBounds(out min, out max);
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            // A ray that starts inside a box does not hit it.
            return near > 0;
        }

        internal static void Reset()
        {
            contacts.Clear();
        }

        /// <summary>One physics step: movers, then enter messages for boxes that newly overlap.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in World.FindAll<Rigidbody>())
            {
                body.Integrate(dt);
            }
            foreach (NavMeshAgent agent in World.FindAll<NavMeshAgent>().Where(a => a.enabled))
            {
                agent.Move(dt);
            }
            List<Collider> colliders = Active().ToList();
            var boxes = colliders.Select(c =>
            {
                Vector3 min, max;
                c.GetBounds(out min, out max);
                return (min, max);
            }).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !Overlap(boxes[i], boxes[j]))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            contacts = now;
            foreach (var (a, b) in entered)
            {
                // Trigger enter messages are sent even when neither object has a Rigidbody, unlike
                // Unity, which needs a Rigidbody or CharacterController on one side. This step
                // sends only enter messages, with no Stay or Exit messages for either triggers or
                // collisions.
                if (a.isTrigger || b.isTrigger)
                {
                    Deliver(a, "OnTriggerEnter", b);
                    Deliver(b, "OnTriggerEnter", a);
                }
                else if (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null)
                {
                    Deliver(a, "OnCollisionEnter", new Collision(b.gameObject));
                    Deliver(b, "OnCollisionEnter", new Collision(a.gameObject));
                }
            }
        }

        private static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y
                && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        // Enabled scripts of a still active object receive the message.
        private static void Deliver(Collider target, string message, object arg)
        {
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.enabled && target.gameObject.activeInHierarchy)
                {
                    Messages.Call(b, message, arg);
                }
            }
        }
    }
}
