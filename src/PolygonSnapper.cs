/*
 * Runs only outside play mode, on every editor update. It snaps every point of each
 * PolygonCollider2D path and each EdgeCollider2D on this GameObject to the nearest multiple of
 * snapIncrement, in the collider's local coordinates.
 */
using UnityEngine;

namespace BeastBreaker
{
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
                // Each path is snapped and written back in its own place.
                for (int p = 0; p < poly.pathCount; p++)
                {
                    Vector2[] path = poly.GetPath(p);
                    Vector2[] points = new Vector2[path.Length];
                    for (int i = 0; i < path.Length; i++)
                    {
                        // Mathf.Round sends halves to the even integer. With an increment of 100,
                        // 149 becomes 100, 151 becomes 200, 150 becomes 200 and 250 becomes 200.
                        points[i] = new Vector2(
                            Mathf.Round(path[i].x / this.snapIncrement) * this.snapIncrement,
                            Mathf.Round(path[i].y / this.snapIncrement) * this.snapIncrement);
                    }
                    poly.SetPath(p, points);
                }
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
                // The snapped points go into a new array that is assigned back to the collider as
                // a whole.
                edge.points = points;
            }
        }
    }
}
