/*
 * Tiles the soft outline with regular hexagons using the same flood fill as the circle pattern. It
 * starts at the origin, emits a hexagon for each center and queues contained neighbor centers not
 * already seen, for up to 500 iterations. Contained neighbor centers are stored for gizmo drawing.
 */
using ClipperLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.ScalePattern
{
    public class ScalePattern_Hex : ScalePattern
    {
        bool IsContained(Vector2 position, List<Vector2> outline)
        {
            return VoHelp2D.IsPointInPolygon(position, outline);
        }

        /// <summary>
        /// Places six corners at radius from origin, starting at angle and turning 60 degrees each
        /// time; angle is a value parameter, so advancing it leaves the caller's value unchanged.
        /// </summary>
        public List<Vector2> GenerateHexagon(Vector2 origin, float angle, float radius)
        {
            var points = new List<Vector2>();

            for (int i = 0; i < 6; i++)
            {
                points.Add(origin + VoHelp2D.GetVector(angle, radius));
                angle += 60;
            }

            return points;
        }

        private List<HashVector> debugPoints = new List<HashVector>();

        public override List<List<Vector2>> GenerateOutlines(ScalePatternGenerator generator)
        {
            // Generate Point
            Vector2 origin = generator.origin;

            // Get Constraint
            List<Vector2> constraintPoints = new List<Vector2>(generator.softOutline.points);
            // Instantiate Arrays
            float hexRadius = generator.hexRadius;
            HashSet<HashVector> checkedPoints = new HashSet<HashVector>();
            HashSet<HashVector> toCheckPoints = new HashSet<HashVector>();
            // The origin is queued without a containment test, so a hexagon is always produced
            // there.
            toCheckPoints.Add(new HashVector(origin, 1f));
            // sqrt(3r²) equals r√3, which is twice the hexagon's apothem and so the distance
            // between centers of hexagons that share an edge; radius 50 gives about 86.6.
            float step = Mathf.Sqrt(hexRadius * hexRadius + hexRadius * hexRadius + hexRadius * hexRadius);

            int maxIter = 500;
            int it = 0;

            List<List<Vector2>> hexagons = new List<List<Vector2>>();
            while (toCheckPoints.Count > 0 && it < maxIter)
            {
                // Get First
                var first = toCheckPoints.First();

                hexagons.Add(GenerateHexagon(first.vector, generator.angle, hexRadius));

                // Generate new points
                float ang = generator.angle + 30;
                for (int i = 0; i < 6; i++)
                {
                    var adj = new HashVector(first.vector + VoHelp2D.GetVector(ang, step), 1f);
                    ang += 60;
                    if (IsContained(adj.vector, constraintPoints))
                    {
                        debugPoints.Add(adj);
                        if (!checkedPoints.Contains(adj) && !toCheckPoints.Contains(adj))
                            toCheckPoints.Add(adj);
                    }
                }

                checkedPoints.Add(first);
                toCheckPoints.Remove(first);
                it++;
            }

            if (it >= maxIter)
                Debug.LogError("Infinite loop!");

            return hexagons;
        }

        public override void OnDrawGizmos(Transform transform)
        {
            if (debugPoints == null)
                return;

            float radius = 8;
            Gizmos.color = Color.yellow;
            foreach (var point in debugPoints)
            {
                Gizmos.DrawWireSphere(transform.TransformPoint(point.vector), radius);
                radius += 0.01f;
            }
        }
    }
}
