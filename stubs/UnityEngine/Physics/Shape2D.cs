// Stands in for the geometry of Unity's 2D physics: axis-aligned boxes and circles (box rotation is not modelled).
using System;

namespace UnityEngine
{
    internal struct Shape2D
    {
        public bool circle;
        public Vector2 c, h;
        public float r;
        public static Shape2D Box(Vector2 c, Vector2 half) => new Shape2D { c = c, h = half };
        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { circle = true, c = c, r = r, h = new Vector2(r, r) };

        public bool Contains(Vector2 p) =>
            circle ? (p - c).sqrMagnitude <= r * r : Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;

        public bool MayTouch(Shape2D o, float skin) => Math.Abs(c.x - o.c.x) <= h.x + o.h.x + skin && Math.Abs(c.y - o.c.y) <= h.y + o.h.y + skin;

        // Signed distance between the shapes (negative: depth of overlap); n is the way to push this shape out of o.
        public float Separation(Shape2D o, out Vector2 n)
        {
            if (circle && o.circle)
            {
                Vector2 d = c - o.c; float m = d.magnitude;
                n = m > 1e-6f ? d / m : Vector2.up;
                return m - r - o.r;
            }
            if (!circle && !o.circle)
            {
                Vector2 d = c - o.c;
                float ox = h.x + o.h.x - Math.Abs(d.x), oy = h.y + o.h.y - Math.Abs(d.y);
                Vector2 sx = new Vector2(d.x < 0 ? -1 : 1, 0), sy = new Vector2(0, d.y < 0 ? -1 : 1);
                if (ox > 0 && oy > 0) { n = ox < oy ? sx : sy; return -Math.Min(ox, oy); }
                if (ox <= 0 && oy <= 0) { n = new Vector2(-ox * sx.x, -oy * sy.y).normalized; return new Vector2(ox, oy).magnitude; }
                n = ox <= 0 ? sx : sy; return ox <= 0 ? -ox : -oy;
            }
            if (!circle) { float s = o.Separation(this, out n); n = -n; return s; }
            Vector2 q = new Vector2(Mathf.Clamp(c.x, o.c.x - o.h.x, o.c.x + o.h.x), Mathf.Clamp(c.y, o.c.y - o.h.y, o.c.y + o.h.y));
            Vector2 e = c - q; float em = e.magnitude;
            if (em > 1e-6f) { n = e / em; return em - r; }
            Vector2 dd = c - o.c; float px = o.h.x - Math.Abs(dd.x), py = o.h.y - Math.Abs(dd.y);
            n = px < py ? new Vector2(dd.x < 0 ? -1 : 1, 0) : new Vector2(0, dd.y < 0 ? -1 : 1);
            return -(Math.Min(px, py) + r);
        }

        // Distance along the unit direction d from o to the shape's edge; 0 when o is inside.
        public bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 n)
        {
            t = 0; n = -d;
            if (Contains(o)) return true;
            if (circle)
            {
                Vector2 m = o - c; float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - r * r);
                if (disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                if (t < 0 || t > max) return false;
                n = (o + d * t - c).normalized; return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, ci = i == 0 ? c.x : c.y, hi = i == 0 ? h.x : h.y;
                if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi - ci) > hi) return false; continue; }
                float t1 = (ci - hi - oi) / di, t2 = (ci + hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; n = i == 0 ? new Vector2(di > 0 ? -1 : 1, 0) : new Vector2(0, di > 0 ? -1 : 1); }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            return tmin <= tmax && tmin >= 0 && tmin <= max;
        }
    }
}
