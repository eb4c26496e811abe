// Plain stand-in for the Unity engine's physics: every collider is a sphere centred on its object.
// Two colliders on different active objects touch while their centres are closer than the sum of
// their radii; nothing pushes anything, the ground is open.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; }

        internal Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static List<SphereCollider> Colliders() => Host.Active().SelectMany(o => o.components.OfType<SphereCollider>()).ToList();

        /// <summary>
        /// Sends OnTriggerEnter, OnTriggerStay (each frame) and OnTriggerExit for touching pairs where
        /// either is a trigger, else OnCollisionEnter, to the scripts of both objects.
        /// </summary>
        internal static void Step()
        {
            List<SphereCollider> all = Colliders();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (all[i].gameObject != all[j].gameObject && Vector3.Distance(all[i].transform.position, all[j].transform.position) < all[i].radius + all[j].radius)
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            foreach ((SphereCollider a, SphereCollider b) in now)
            {
                bool known = touching.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    a.SendMessage(known ? "OnTriggerStay" : "OnTriggerEnter", b);
                    b.SendMessage(known ? "OnTriggerStay" : "OnTriggerEnter", a);
                }
                else if (!known)
                {
                    a.SendMessage("OnCollisionEnter", new Collision(b.gameObject));
                    b.SendMessage("OnCollisionEnter", new Collision(a.gameObject));
                }
            }
            foreach ((SphereCollider a, SphereCollider b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
            {
                a.SendMessage("OnTriggerExit", b);
                b.SendMessage("OnTriggerExit", a);
            }
            touching = now;
        }

        /// <summary>A hit for each collider, triggers left out, that the segment from origin passes through.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 way = direction.normalized;
            return Colliders()
                .Where(c => !c.isTrigger)
                .Where(c => Vector3.Distance(c.transform.position, origin + way * Mathf.Clamp(Vector3.Dot(c.transform.position - origin, way), 0, maxDistance)) <= c.radius)
                .Select(c => new RaycastHit { collider = c })
                .ToArray();
        }
    }
}
