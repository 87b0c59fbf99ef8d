using UnityEngine;

namespace BeastBreaker
{
    /// <summary>
    /// Runs in the editor only and rewrites collider points each frame.
    /// </summary>
    [ExecuteInEditMode]
    public class PolygonSnapper : MonoBehaviour
    {
        public int snapIncrement = 100;

        private void Update()
        {
            if (Application.isPlaying) return;

            var polies = GetComponents<PolygonCollider2D>();
            foreach (var poly in polies)
            {
                Vector2[] points = new Vector2[poly.points.Length];
                for (int i = 0; i < poly.points.Length; i++)
                {
                    // Rounds each point to the nearest multiple; at 100, (149, -51) becomes (100,
                    // -100).
                    points[i] = new Vector2(
                        Mathf.Round(poly.points[i].x / this.snapIncrement) * this.snapIncrement,
                        Mathf.Round(poly.points[i].y / this.snapIncrement) * this.snapIncrement);
                }
                // Only path 0 is written, so a polygon with more paths has them all flattened into
                // the first.
                poly.SetPath(0, points);
            }

            var edges = GetComponents<EdgeCollider2D>();
            foreach (var edge in edges)
            {
                Vector2[] points = new Vector2[edge.points.Length];
                for (int i = 0; i < edge.points.Length; i++)
                {
                    points[i] = new Vector2(
                        Mathf.Round(edge.points[i].x / this.snapIncrement) * this.snapIncrement,
                        Mathf.Round(edge.points[i].y / this.snapIncrement) * this.snapIncrement);
                }
                edge.points = points;
            }
        }
    }
}
