// Stand-in for UnityEngine's 2D colliders (Collider2D, CircleCollider2D, BoxCollider2D,
// PolygonCollider2D, EdgeCollider2D): their local shapes, placed in world space from their
// transforms' position, rotation and scale whenever a query reads them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        public Vector2 offset;

        internal override void Attach(GameObject gameObject)
        {
            base.Attach(gameObject);
            all.Add(this);
        }

        /// <summary>Enabled, on an object active in the hierarchy, and not destroyed.</summary>
        internal bool isLive => !this.isDestroyed && this.enabled && this.gameObject.activeInHierarchy;

        internal abstract Shape2D WorldShape();

        internal Vector2 World(Vector2 local) => this.transform.TransformPoint(local + this.offset);

        internal Vector2[] World(Vector2[] local) => Array.ConvertAll(local, this.World);

        public bool OverlapPoint(Vector2 point)
        {
            return this.isLive && Shape2D.Overlap(this.WorldShape(), new Shape2D(new[] { point }, false, 0f));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape2D WorldShape()
        {
            Vector3 scale = this.transform.lossyScale;
            return new Shape2D(new[] { this.World(Vector2.zero) }, false, this.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape2D WorldShape()
        {
            Vector2 h = this.size * 0.5f;
            return new Shape2D(this.World(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), h, new Vector2(-h.x, h.y) }), true, 0f);
        }
    }

    /// <summary>A single path: SetPath(0, ...) and GetPath(0) are its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        /// <summary>Path 0, the one the physics uses.</summary>
        public Vector2[] points = new Vector2[0];

        private readonly List<Vector2[]> laterPaths = new List<Vector2[]>();

        public int pathCount
        {
            get => 1 + this.laterPaths.Count;
            set
            {
                while (this.laterPaths.Count > value - 1) this.laterPaths.RemoveAt(this.laterPaths.Count - 1);
                while (this.laterPaths.Count < value - 1) this.laterPaths.Add(new Vector2[0]);
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index == 0) this.points = (Vector2[])points.Clone();
            else this.laterPaths[index - 1] = (Vector2[])points.Clone();
        }

        public Vector2[] GetPath(int index)
        {
            return (Vector2[])(index == 0 ? this.points : this.laterPaths[index - 1]).Clone();
        }

        internal override Shape2D WorldShape() => new Shape2D(this.World(this.points), true, 0f);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Shape2D WorldShape() => new Shape2D(this.World(this.points), false, 0f);
    }

    /// <summary>
    /// A world shape: a chain of points (one point for a circle), closed around an area for a
    /// polygon, thickened by radius.
    /// </summary>
    internal readonly struct Shape2D
    {
        internal readonly Vector2[] points;
        internal readonly bool closed;
        internal readonly float radius;

        internal Shape2D(Vector2[] points, bool closed, float radius)
        {
            this.points = points;
            this.closed = closed && points.Length > 2;
            this.radius = radius;
        }

        internal bool isEmpty => this.points == null || this.points.Length == 0;
        private int segmentCount => this.points.Length == 1 ? 1 : this.closed ? this.points.Length : this.points.Length - 1;
        private Vector2 A(int i) => this.points[i];
        private Vector2 B(int i) => this.points[(i + 1) % this.points.Length];

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        private static Vector2 Closest(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float lengthSq = ab.sqrMagnitude;
            return lengthSq == 0f ? a : a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / lengthSq);
        }

        private static float SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            if (d1 * d2 < 0f && d3 * d4 < 0f) return 0f;
            return Mathf.Min(Mathf.Min((Closest(a, c, d) - a).magnitude, (Closest(b, c, d) - b).magnitude),
                Mathf.Min((Closest(c, a, b) - c).magnitude, (Closest(d, a, b) - d).magnitude));
        }

        /// <summary>Whether p lies inside the closed chain (crossing count).</summary>
        private bool Contains(Vector2 p)
        {
            if (!this.closed) return false;
            bool inside = false;
            for (int i = 0, j = this.points.Length - 1; i < this.points.Length; j = i++)
            {
                Vector2 a = this.points[i], b = this.points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        /// <summary>The point of the chain nearest to p.</summary>
        internal Vector2 Nearest(Vector2 p)
        {
            Vector2 best = this.points[0];
            for (int i = 0; i < this.segmentCount; i++)
            {
                Vector2 c = Closest(p, this.A(i), this.B(i));
                if ((c - p).sqrMagnitude < (best - p).sqrMagnitude) best = c;
            }
            return best;
        }

        /// <summary>Shapes overlap (touching included) when either holds the other's first point, or their chains come within the sum of their radii.</summary>
        internal static bool Overlap(Shape2D s, Shape2D o)
        {
            if (s.isEmpty || o.isEmpty) return false;
            if (s.Contains(o.points[0]) || o.Contains(s.points[0])) return true;
            float reach = s.radius + o.radius;
            for (int i = 0; i < s.segmentCount; i++)
            {
                for (int j = 0; j < o.segmentCount; j++)
                {
                    if (SegmentDistance(s.A(i), s.B(i), o.A(j), o.B(j)) <= reach) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sweeps a circle of radius r from origin along the unit direction dir up to max: the
        /// first distance at which it touches this shape, with the normal from the contact point
        /// towards the circle's centre. A circle that starts overlapping hits at 0 with the
        /// normal against dir.
        /// </summary>
        internal bool Cast(Vector2 origin, float r, Vector2 dir, float max, out float distance, out Vector2 normal, out Vector2 point)
        {
            distance = float.PositiveInfinity;
            normal = point = Vector2.zero;
            if (this.isEmpty) return false;
            float reach = r + this.radius;
            Vector2 nearest = this.Nearest(origin);
            if (this.Contains(origin) || (nearest - origin).magnitude <= reach)
            {
                distance = 0f;
                normal = -dir;
                point = nearest;
                return true;
            }
            if (dir == Vector2.zero) return false;
            foreach (Vector2 v in this.points)
            {
                Vector2 m = origin - v;
                float b = Vector2.Dot(m, dir), discriminant = b * b - (m.sqrMagnitude - reach * reach);
                float t = -b - Mathf.Sqrt(Mathf.Max(discriminant, 0f));
                if (discriminant < 0f || t < 0f || t >= distance) continue;
                distance = t;
                normal = (origin + dir * t - v) / reach;
                point = v + normal * this.radius;
            }
            for (int i = 0; i < this.segmentCount; i++)
            {
                Vector2 a = this.A(i), along = this.B(i) - a;
                float length = along.magnitude;
                if (length == 0f) continue;
                along /= length;
                Vector2 n = new Vector2(-along.y, along.x);
                if (Vector2.Dot(origin - a, n) < 0f) n = -n;
                float approach = -Vector2.Dot(dir, n);
                if (approach <= 0f) continue;
                float t = (Vector2.Dot(origin - a, n) - reach) / approach;
                float s = Vector2.Dot(origin + dir * t - a, along);
                if (t < 0f || t >= distance || s < 0f || s > length) continue;
                distance = t;
                normal = n;
                point = a + along * s + n * this.radius;
            }
            return distance <= max;
        }
    }
}
