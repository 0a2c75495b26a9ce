// Stands in for UnityEngine.Physics2D: queries over the live 2D colliders, and Simulate(dt), one fixed step of plain physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
        /// <summary>
        /// Gravity starts at zero here, so nothing falls unless a test sets it; Unity's default is
        /// (0, -9.81).
        /// </summary>
        public static Vector2 gravity = Vector2.zero;
        public static bool queriesHitTriggers = true;
        const float Skin = 0.01f;
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        static bool Live(Collider2D c) => c && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset;
        static List<Collider2D> Colliders() { Collider2D.all.RemoveAll(c => !c); return Collider2D.all.Where(Live).ToList(); }
        static IEnumerable<Collider2D> Query(int mask, Func<Shape2D, bool> hit) =>
            Colliders().Where(c => ((1 << c.gameObject.layer) & mask) != 0 && (queriesHitTriggers || !c.isTrigger) && hit(c.Shape));

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Query(layerMask, s => s.Contains(point)).ToArray();
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var q = Shape2D.Circle(point, radius);
            return Query(layerMask, s => s.MayTouch(q, 0) && s.Separation(q, out _) < 0).ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        /// <summary>
        /// The angle argument is ignored and the query box stays axis-aligned, while Unity rotates
        /// the box by angle degrees.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            var q = Shape2D.Box(point, size / 2);
            return Query(layerMask, s => s.MayTouch(q, 0) && s.Separation(q, out _) < 0).ToArray();
        }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) => OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.normalized; var hits = new List<RaycastHit2D>();
            foreach (var c in Query(layerMask, s => true))
                if (c.Shape.Ray(origin, d, distance, out float t, out Vector2 n))
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance });
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => RaycastAll(start, end - start, (end - start).magnitude, layerMask);
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => LinecastAll(start, end, layerMask).FirstOrDefault();

        static bool Dynamic(Rigidbody2D rb) => rb && rb.bodyType == RigidbodyType2D.Dynamic;

        static void Integrate(Rigidbody2D rb, float dt)
        {
            if (rb.bodyType == RigidbodyType2D.Static) { rb.force = Vector2.zero; return; }
            if (rb.bodyType == RigidbodyType2D.Dynamic)
            {
                rb.velocity = (rb.velocity + (gravity * rb.gravityScale + rb.force / rb.mass) * dt) / (1 + rb.drag * dt);
                rb.angularVelocity /= 1 + rb.angularDrag * dt;
            }
            var k = rb.constraints;
            if ((k & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity = new Vector2(0, rb.velocity.y);
            if ((k & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity = new Vector2(rb.velocity.x, 0);
            if ((k & RigidbodyConstraints2D.FreezeRotation) != 0) rb.angularVelocity = 0;
            if (rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
            if (rb.angularVelocity != 0) rb.rotation += rb.angularVelocity * dt;
            rb.force = Vector2.zero;
        }

        static Vector2 Push(Rigidbody2D rb, Vector2 delta)
        {
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) delta.x = 0;
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) delta.y = 0;
            rb.position += delta;
            Vector2 n = delta.normalized; float vn = Vector2.Dot(rb.velocity, n);
            if (vn < 0) rb.velocity -= n * vn;
            return delta;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to) to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static void Simulate(float dt)
        {
            var cols = new List<Collider2D>(); var rbs = new List<Rigidbody2D>();
            foreach (var c in Colliders())
            {
                var rb = c.attachedRigidbody;
                if (rb && !rb.simulated) continue;
                cols.Add(c); rbs.Add(rb);
            }
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) if (rb.simulated) Integrate(rb, dt);

            int count = cols.Count;
            var sh = cols.Select(c => c.Shape).ToArray();
            var ord = Enumerable.Range(0, count).OrderBy(k => sh[k].c.x).ToArray();
            var xs = ord.Select(k => sh[k].c.x).ToArray();
            float wide = count > 0 ? sh.Max(x => x.h.x) + 1 : 0;
            var pairs = new List<(int i, int j)>();
            for (int i = 0; i < count; i++)
            {
                if (!rbs[i]) continue;
                float lo = sh[i].c.x - sh[i].h.x - wide, hi = sh[i].c.x + sh[i].h.x + wide;
                int k = Array.BinarySearch(xs, lo); if (k < 0) k = ~k;
                while (k > 0 && xs[k - 1] >= lo) k--;
                for (; k < count && xs[k] <= hi; k++)
                {
                    int j = ord[k];
                    if (j != i && rbs[j] != rbs[i] && !(rbs[j] && cols[j].GetInstanceID() < cols[i].GetInstanceID()) && sh[i].MayTouch(sh[j], 1)) pairs.Add((i, j));
                }
            }

            // Overlaps are resolved only by moving bodies apart and cancelling velocity into the
            // contact normal, so there is no friction or bounce, unlike Unity, which applies the
            // colliders' physics material.
            for (int it = 0; it < 2; it++)
                foreach (var (i, j) in pairs)
                {
                    bool di = Dynamic(rbs[i]), dj = Dynamic(rbs[j]);
                    if (cols[i].isTrigger || cols[j].isTrigger || !di && !dj) continue;
                    float s = sh[i].Separation(sh[j], out Vector2 n);
                    if (s >= 0) continue;
                    float share = !dj ? 1 : !di ? 0 : rbs[j].mass / (rbs[i].mass + rbs[j].mass);
                    if (share > 0) sh[i].c += Push(rbs[i], n * (-s * share));
                    if (share < 1) sh[j].c += Push(rbs[j], n * (s * (1 - share)));
                }

            sh = cols.Select(c => c.Shape).ToArray();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            foreach (var (i, j) in pairs)
            {
                bool trig = cols[i].isTrigger || cols[j].isTrigger;
                if (!trig && !Dynamic(rbs[i]) && !Dynamic(rbs[j])) continue;
                float skin = trig ? 0 : Skin, s = sh[i].Separation(sh[j], out _);
                if (trig ? s < 0 : s <= skin) now[(cols[i], cols[j])] = trig;
            }

            var prev = contacts; contacts = now;
            foreach (var ((a, b), trig) in now.ToList())
            {
                bool had = prev.Remove((a, b));
                if (trig) { string m = had ? "OnTriggerStay2D" : "OnTriggerEnter2D"; Send(a, m, b); Send(b, m, a); }
                else if (!had)
                {
                    Vector2 va = a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector2.zero, vb = b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector2.zero;
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a, relativeVelocity = vb - va });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b, relativeVelocity = va - vb });
                }
            }
            foreach (var ((a, b), trig) in prev)
                if (trig && Live(a) && Live(b)) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
        }
    }
}
