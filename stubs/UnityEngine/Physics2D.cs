// Stand-in for Unity's 2D physics, for the tank game: Rigidbody2D.velocity moves the object (slowed by its drag), and each
// frame the colliders' bounds are tested for overlap and OnTriggerEnter2D/Stay2D/Exit2D are sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger = true;
        public Vector2 offset;
        internal Vector2 center { get { return (Vector2)transform.position + offset; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void step(float dt)
        {
            List<GameObject> all = Engine.allObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (GameObject g in all)
            {
                Rigidbody2D rb = g.components.OfType<Rigidbody2D>().FirstOrDefault();
                if (rb == null) continue;
                rb.velocity = rb.velocity * (1 / (1 + dt * rb.drag));
                g.transform.localPosition = g.transform.localPosition + (Vector3)(rb.velocity * dt);
            }
            List<Collider2D> cols = all.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            // Every pair of enabled colliders on different active objects is tested, trigger or
            // not and with or without a Rigidbody2D, and sizes ignore rotation and scale. Unity
            // sends trigger messages only for pairs with a trigger collider and a Rigidbody2D
            // involved.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].gameObject != cols[j].gameObject && overlap(cols[i], cols[j])) now.Add((cols[i], cols[j]));
            foreach (var p in now) tell(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in touching) if (!now.Contains(p) && p.Item1 && p.Item2) tell(p, "OnTriggerExit2D");
            touching = now;
        }

        static void tell((Collider2D a, Collider2D b) p, string message)
        {
            foreach (MonoBehaviour m in p.a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (p.b) Engine.send(m, message, p.b);
            foreach (MonoBehaviour m in p.b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (p.a) Engine.send(m, message, p.a);
        }

        static bool overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return (ca.center - cb.center).magnitude < ca.radius + cb.radius;
            if (a is CircleCollider2D c1 && b is BoxCollider2D b1) return circleBox(c1, b1);
            if (a is BoxCollider2D b2 && b is CircleCollider2D c2) return circleBox(c2, b2);
            BoxCollider2D x = (BoxCollider2D)a, y = (BoxCollider2D)b;
            return Mathf.Abs(x.center.x - y.center.x) * 2 < x.size.x + y.size.x && Mathf.Abs(x.center.y - y.center.y) * 2 < x.size.y + y.size.y;
        }

        static bool circleBox(CircleCollider2D c, BoxCollider2D b)
        {
            float nx = Mathf.Clamp(c.center.x, b.center.x - b.size.x / 2, b.center.x + b.size.x / 2);
            float ny = Mathf.Clamp(c.center.y, b.center.y - b.size.y / 2, b.center.y + b.size.y / 2);
            return (new Vector2(nx, ny) - c.center).magnitude < c.radius;
        }
    }
}
