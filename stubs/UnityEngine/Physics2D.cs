// A plain stand-in for the engine's 2D physics: box colliders, bodies that fall and land, circle
// queries and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    // A box of the given size centred on the object.
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Unity's Collider2D has no size property. Here it plays the part of BoxCollider2D.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal float Left => transform.position.x - size.x / 2;
        internal float Right => transform.position.x + size.x / 2;
        internal float Bottom => transform.position.y - size.y / 2;
        internal float Top => transform.position.y + size.y / 2;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        // Slows the body by this share of its velocity each second.
        public float drag;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Near(c, point, radius)).ToArray();
        }

        private static bool Near(Collider2D c, Vector2 point, float radius)
        {
            float dx = point.x - Math.Clamp(point.x, c.Left, c.Right);
            float dy = point.y - Math.Clamp(point.y, c.Bottom, c.Top);
            return dx * dx + dy * dy <= radius * radius;
        }

        private static List<Collider2D> Colliders()
        {
            return Host.Active().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }

        // Moves each body under gravity, drag and its velocity, lands it on solid colliders without
        // a body, then tells the scripts of each pair that started to touch.
        internal static void Simulate(float dt)
        {
            var colliders = Colliders();
            var ground = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (var body in Host.Active().SelectMany(g => g.components.OfType<Rigidbody2D>()))
            {
                var v = body.velocity;
                v.y += gravity.y * body.gravityScale * dt;
                v.x /= 1 + body.drag * dt;
                v.y /= 1 + body.drag * dt;
                var box = body.GetComponent<Collider2D>();
                float bottom = box ? box.Bottom : 0;
                body.transform.position += new Vector3(v.x * dt, v.y * dt, 0);
                // Bodies are stopped only by floors below them while falling. Sideways and upward
                // overlaps pass through in this stub, unlike Unity, which resolves contacts on
                // every side.
                if (box && !box.isTrigger && v.y <= 0)
                {
                    foreach (var floor in ground.Where(f => f.Left < box.Right && box.Left < f.Right && box.Bottom < f.Top && bottom >= f.Top - 0.001f))
                    {
                        body.transform.position += new Vector3(0, floor.Top - box.Bottom, 0);
                        v.y = 0;
                    }
                }
                body.velocity = v;
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders)
            {
                foreach (var b in colliders.Where(b => b != a && a.gameObject != b.gameObject && a.GetComponent<Rigidbody2D>() != null))
                {
                    if (a.Left <= b.Right + 0.01f && b.Left <= a.Right + 0.01f && a.Bottom <= b.Top + 0.01f && b.Bottom <= a.Top + 0.01f
                        && !now.Contains((b, a)))
                    {
                        now.Add((a, b));
                    }
                }
            }
            // Only the Enter messages are sent in this stub. Unity also sends Stay and Exit
            // messages, which never arrive here.
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair) && !touching.Contains((pair.Item2, pair.Item1))))
            {
                Touch(a, b);
                Touch(b, a);
            }
            touching = now;
        }

        private static void Touch(Collider2D self, Collider2D other)
        {
            foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (self.isTrigger || other.isTrigger)
                {
                    Host.Call(script, "OnTriggerEnter2D", other);
                }
                else
                {
                    Host.Call(script, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                }
            }
        }
    }
}
