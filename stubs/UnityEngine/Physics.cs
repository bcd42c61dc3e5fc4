// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and the physics step, written from
// the calls that src/ makes. Every collider is a sphere: centre at position + center (scaled with
// the object, as the engine places it), radius times the largest scale component.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 Centre => transform.position + new Vector3(center.x * transform.localScale.x, center.y * transform.localScale.y, center.z * transform.localScale.z);
        internal float Radius => radius * Math.Max(transform.localScale.x, Math.Max(transform.localScale.y, transform.localScale.z));
    }

    public class SphereCollider : Collider { }

    // Counts as a sphere of its radius.
    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Mass 1 and one step of 0.02 s.
        public void AddForce(Vector3 force) => velocity += force * Engine.Step;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest hit within maxDistance on the mask's layers; a ray that starts inside a
        // collider does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 fromCentre = origin - c.Centre;
                float rr = c.Radius * c.Radius, b = Vector3.Dot(fromCentre, dir), disc = b * b - fromCentre.sqrMagnitude + rr;
                if (fromCentre.sqrMagnitude <= rr || disc < 0) continue;
                float distance = -b - (float)Math.Sqrt(disc);
                if (distance < 0 || distance > maxDistance || distance >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { distance = distance, transform = c.transform };
            }
            return hitInfo.transform != null;
        }

        // Moves the bodies, then sends the enter and exit messages of the pairs that began or
        // stopped overlapping. A disabled or destroyed collider drops its pairs silently.
        internal static void Simulate()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Engine.Step;
            }
            List<Collider> colliders = Colliders();
            touching.RemoveWhere(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
            for (int i = 0; i < colliders.Count; ++i)
            {
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool overlap = (a.Centre - b.Centre).magnitude < a.Radius + b.Radius;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (overlap && touching.Add((a, b)))
                    {
                        if (trigger)
                        {
                            a.gameObject.Send("OnTriggerEnter", b);
                            b.gameObject.Send("OnTriggerEnter", a);
                            continue;
                        }
                        Bounce(a, b);
                        Bounce(b, a);
                        a.gameObject.Send("OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        b.gameObject.Send("OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                    else if (!overlap && touching.Remove((a, b)) && trigger)
                    {
                        a.gameObject.Send("OnTriggerExit", b);
                        b.gameObject.Send("OnTriggerExit", a);
                    }
                }
            }
        }

        // A body moving into the other has its velocity mirrored, as a wall bounces a ball.
        static void Bounce(Collider self, Collider other)
        {
            Rigidbody body = self.GetComponent<Rigidbody>();
            Vector3 normal = (self.Centre - other.Centre).normalized;
            float into = body == null ? 0 : Vector3.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * (2 * into);
        }
    }
}
