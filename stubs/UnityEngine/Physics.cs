// A plain stand-in for the Unity engine, not the engine itself: rigid bodies moved once a frame, and sphere
// colliders that send OnTriggerEnter or OnCollisionEnter when two begin to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            // Bodies move once per frame here, by Time.deltaTime, rather than on Unity's fixed
            // physics step.
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.Step(Time.deltaTime);
            var colliders = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Length; i++)
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.scaledRadius + b.scaledRadius)
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                        Enter(a, b);
                }
            touching = now;
        }

        /// <summary>
        /// Overlapping bodies are only told of the contact here and pass through each other; Unity
        /// would also push them apart.
        /// </summary>
        static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTriggerEnter", b);
                Send(b, "OnTriggerEnter", a);
                return;
            }
            Vector3 point = a.transform.position + (b.transform.position - a.transform.position).normalized * a.scaledRadius;
            Send(a, "OnCollisionEnter", new Collision(b.gameObject, point));
            Send(b, "OnCollisionEnter", new Collision(a.gameObject, point));
        }

        static void Send(Collider to, string message, object arg)
        {
            foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>())
                if (behaviour)
                    behaviour.Send(message, arg);
        }
    }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

    /// <summary>
    /// Forces act as Unity's default force mode, a velocity change of force x 0.02 / mass; torque likewise,
    /// with the mass standing for the inertia.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool useGravity = true;
        public Vector3 velocity;
        internal Vector3 angularVelocity;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) => velocity += force * (0.02f / mass);

        public void AddTorque(float x, float y, float z) => angularVelocity += new Vector3(x, y, z) * (0.02f / mass);

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            Vector3 torque = Vector3.Cross(position - transform.position, force);
            AddTorque(torque.x, torque.y, torque.z);
        }

        internal void Step(float dt)
        {
            if (useGravity)
                velocity += Physics.gravity * dt;
            velocity *= Mathf.Max(0, 1 - dt * drag);
            angularVelocity *= Mathf.Max(0, 1 - dt * angularDrag);
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if (constraints.HasFlag(RigidbodyConstraints.FreezePositionZ))
                velocity.z = 0;
            if (constraints.HasFlag(RigidbodyConstraints.FreezeRotationX))
                angularVelocity.x = 0;
            if (constraints.HasFlag(RigidbodyConstraints.FreezeRotationY))
                angularVelocity.y = 0;
            transform.position += velocity * dt;
            transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * 180 / Mathf.PI, angularVelocity) * transform.rotation;
        }
    }

    /// <summary>A sphere about its object, its radius scaled with the object.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        /// <summary>
        /// Uses only the local x scale, while Unity scales a sphere collider by the largest axis of
        /// its world scale.
        /// </summary>
        internal float scaledRadius => radius * transform.localScale.x;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;

        internal Collision(GameObject other, Vector3 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }
}
