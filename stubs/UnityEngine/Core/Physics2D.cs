// Stand-in for the Unity engine's 2D physics: bodies move by velocity, circle triggers, overlap queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public bool simulated { get; set; } = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal virtual float WorldRadius => 0f;

        internal Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    return rb;
                }
            }
            return null;
        }

        // In the world: enabled on an active object, and its body (if any) simulated.
        internal bool Live(out Rigidbody2D body)
        {
            body = null;
            if (m_Destroyed || !m_Enabled || !m_GameObject.activeInHierarchy)
            {
                return false;
            }
            body = Body();
            return body == null || body.simulated;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float d = WorldRadius * 2f;
                return new Bounds(transform.position, new Vector3(d, d, 0f));
            }
        }
    }

    public static class Physics2D
    {
        static HashSet<(int, int)> s_Pairs = new HashSet<(int, int)>();

        /// <summary>
        /// The body is empty because collider positions are read straight from transforms at each
        /// query, while Unity uses this call to push pending Transform changes into its physics
        /// world.
        /// </summary>
        public static void SyncTransforms()
        {
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1)
        {
            int n = 0;
            foreach (Component c in Engine.s_Comps)
            {
                if (n < results.Length && c is Collider2D col && col.Live(out _) && (layerMask & (1 << c.m_GameObject.layer)) != 0
                    && ((Vector2)c.transform.position - point).magnitude <= radius + col.WorldRadius)
                {
                    results[n++] = col;
                }
            }
            return n;
        }

        // One fixed step: bodies move by velocity, then OnTriggerEnter2D for circles that begin to overlap.
        internal static void Simulate(float dt)
        {
            var live = new List<(CircleCollider2D col, Rigidbody2D body, Vector2 at, float r)>();
            foreach (Component c in Engine.s_Comps.ToArray())
            {
                if (c is Rigidbody2D rb && rb.simulated && !rb.m_Destroyed && rb.m_GameObject.activeInHierarchy && rb.velocity != Vector2.zero)
                {
                    // Only velocity moves a body here, while Unity also applies gravity through
                    // gravityScale, drag and collisions.
                    rb.position += rb.velocity * dt;
                }
            }
            foreach (Component c in Engine.s_Comps)
            {
                if (c is CircleCollider2D col && col.Live(out Rigidbody2D body))
                {
                    live.Add((col, body, col.transform.position, col.WorldRadius));
                }
            }
            var now = new HashSet<(int, int)>();
            var begun = new List<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    float r = a.r + b.r;
                    if ((a.body == null && b.body == null) || ReferenceEquals(a.body, b.body) || (a.at - b.at).sqrMagnitude >= r * r)
                    {
                        continue;
                    }
                    var key = (a.col.GetInstanceID(), b.col.GetInstanceID());
                    now.Add(key);
                    if (!s_Pairs.Contains(key))
                    {
                        begun.Add((a.col, b.col));
                    }
                }
            }
            s_Pairs = now;
            // Only enter events are sent, and only between circle colliders, while Unity also
            // sends OnTriggerStay2D and OnTriggerExit2D and handles other collider shapes.
            foreach (var (a, b) in begun)
            {
                if (a.Live(out _) && b.Live(out _))
                {
                    Trigger(a.m_GameObject, b);
                    Trigger(b.m_GameObject, a);
                }
            }
        }

        static void Trigger(GameObject go, Collider2D other)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!c.m_Destroyed)
                {
                    Engine.Send(c, "OnTriggerEnter2D", other);
                }
            }
        }

        internal static void Clear() => s_Pairs.Clear();
    }
}
