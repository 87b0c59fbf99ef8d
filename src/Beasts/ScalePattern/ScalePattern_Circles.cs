/*
 * Fills the soft outline with equal circles packed in a hexagonal arrangement. Starting at the
 * generator's origin, GenerateOutlines runs a flood fill in which each processed center emits a
 * polygonal circle and queues its six neighbors that fall inside the soft outline. Visited and
 * pending sets prevent repeats, and accepted neighbor centers are recorded for gizmo drawing.
 */
using ClipperLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.ScalePattern
{
    public class ScalePattern_Circles : ScalePattern
    {
        bool IsContained(Vector2 position, List<Vector2> outline)
        {
            return VoHelp2D.IsPointInPolygon(position, outline);
        }

        /// <summary>
        /// Approximates a circle with points spaced 360/resolution degrees apart, so resolution 30
        /// gives 30 points every 12 degrees. The loop compares an int with the float, so a
        /// fractional resolution such as 7.5 yields 8 points.
        /// </summary>
        public List<Vector2> GenerateCircle(Vector2 origin, float radius, float resolution)
        {
            var points = new List<Vector2>();

            float ang = 0;
            float delta = 360 / resolution;
            for (int i = 0; i < resolution; i++) 
            {
                points.Add(origin + VoHelp2D.GetVector(ang, radius));
                ang += delta;
            }

            return points;
        }

        List<HashVector> debugPoints = new List<HashVector>();

        public override List<List<Vector2>> GenerateOutlines(ScalePatternGenerator generator)
        {
            // Generate Point
            Vector2 origin = generator.origin;

            // Get Constraint
            List<Vector2> constraintPoints = new List<Vector2>(generator.softOutline.points);
            // Instantiate Arrays
            float circleRadius = generator.circleRadius;
            HashSet<HashVector> checkedPoints = new HashSet<HashVector>();
            HashSet<HashVector> toCheckPoints = new HashSet<HashVector>();
            // The origin is queued without a containment test, so at least one circle is always
            // produced, even when the origin lies outside the outline.
            toCheckPoints.Add(new HashVector(origin, 1f));
            // Neighbor centers are one diameter apart so adjacent circles touch; radius 50 gives a
            // step of 100.
            float step = circleRadius * 2;

            // Caps the fill at 500 circles; reaching the cap logs an error, and whatever was built
            // so far is still returned.
            int maxIter = 500;
            int it = 0;

            List<List<Vector2>> circles = new List<List<Vector2>>();
            while (toCheckPoints.Count > 0 && it < maxIter)
            {
                var first = toCheckPoints.First();
                circles.Add(GenerateCircle(first.vector, circleRadius, generator.circleResolution));

                // Generate new points
                float ang = generator.angle+ 30;
                // Six directions 60 degrees apart, starting at angle + 30, give the neighbors of a
                // hexagonal packing.
                for (int i = 0; i < 6; i++)
                {
                    var adj = new HashVector(first.vector + VoHelp2D.GetVector(ang, step), 1f);
                    ang += 60;
                    if (IsContained(adj.vector, constraintPoints))
                    {
                        // Every contained neighbor is recorded, including ones already seen, so
                        // debugPoints can hold repeated positions.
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

            return circles;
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
