// Stand-in for UnityEngine.Physics2D's queries, ContactFilter2D and RaycastHit2D: circle casts and
// overlap tests computed against the live 2D colliders, honouring layer masks and skipping
// disabled colliders and inactive objects. Transforms are read at query time, so they are always
// in sync.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Vector2 centroid;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public float fraction;
        public Collider2D collider;

        public Transform transform => this.collider != null ? this.collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>
    /// This filter honours only the layer mask, unlike Unity's ContactFilter2D, which can also
    /// filter by triggers, depth and normal angle.
    /// </summary>
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            this.useLayerMask = true;
        }

        internal int mask => this.useLayerMask ? this.layerMask.value : Physics2D.AllLayers;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every query here defaults to this mask, which covers all layers, so colliders on the
        /// Ignore Raycast layer are found. Unity's casts and overlap queries instead default to
        /// Physics2D.DefaultRaycastLayers, which leaves that layer out.
        /// </summary>
        public const int AllLayers = -1;

        public static bool autoSimulation { get; set; } = true;

        /// <summary>Nothing to push: queries read the transforms as they are.</summary>
        public static void SyncTransforms()
        {
        }

        private static IEnumerable<Collider2D> Live(int layerMask)
        {
            Collider2D.all.RemoveAll(c => c.isDestroyed);
            return Collider2D.all.Where(c => c.isLive && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }

        private static List<Collider2D> Overlapping(Shape2D shape, int layerMask, Collider2D except = null)
        {
            return Live(layerMask).Where(c => c != except && Shape2D.Overlap(c.WorldShape(), shape)).OrderBy(c => c.transform.position.z).ToList();
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            int count = Mathf.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        /// <summary>Every collider the swept circle meets, nearest first.</summary>
        private static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Live(layerMask))
            {
                if (!collider.WorldShape().Cast(origin, radius, dir, distance, out float at, out Vector2 normal, out Vector2 point)) continue;
                hits.Add(new RaycastHit2D
                {
                    centroid = origin + dir * at,
                    point = point,
                    normal = normal,
                    distance = at,
                    fraction = float.IsInfinity(distance) || distance == 0f ? 0f : at / distance,
                    collider = collider,
                });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            return Cast(origin, radius, direction, distance, layerMask).FirstOrDefault();
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return Fill(Cast(origin, radius, direction, distance, contactFilter.mask), results);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllLayers)
        {
            return Overlapping(new Shape2D(new[] { point }, false, radius), layerMask).FirstOrDefault();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = AllLayers)
        {
            return Fill(Overlapping(new Shape2D(new[] { point }, false, radius), layerMask), results);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers)
        {
            return OverlapPointAll(point, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = AllLayers)
        {
            return Overlapping(new Shape2D(new[] { point }, false, 0f), layerMask).ToArray();
        }

        /// <summary>The other colliders that overlap collider; none when it is disabled or inactive.</summary>
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (!collider.isLive) return 0;
            return Fill(Overlapping(collider.WorldShape(), contactFilter.mask, collider), results);
        }
    }
}
