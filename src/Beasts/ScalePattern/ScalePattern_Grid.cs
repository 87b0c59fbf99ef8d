/*
 * Covers the soft outline with a grid of rotated rectangular cells. GenerateOutlines flood-fills
 * from a start corner derived from the origin, turning each queued corner into a four-point tile.
 * Tiles that touch the outline are kept and their four edge neighbors are queued. Hashed sets of
 * visited and pending corners stop revisits, and newly queued corners are stored for gizmo
 * drawing.
 */
using ClipperLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.ScalePattern
{
    public class ScalePattern_Grid : ScalePattern
    {
        /// <summary>
        /// Used both as the length of the direction vectors and as the HashVector scale.
        /// </summary>
        const float kHashScale = 1;

        bool IsContained(Vector2 position, List<Vector2> outline)
        {
            return VoHelp2D.IsPointInPolygon(position, outline);
        }

        List<HashVector> debugPoints;
        public override List<List<Vector2>> GenerateOutlines(ScalePatternGenerator generator)
        {
            // Generate Point
            Vector2 origin = generator.origin;

            // Get Constraint
            List<Vector2> constraintPoints = new List<Vector2>(generator.softOutline.points);
            // Instantiate Arrays
            float gridWidth = generator.gridCellWidth;
            float gridHeight = generator.gridCellHeight;
            // Unit-length axes, one along angle and one perpendicular to it; cell edges are these
            // axes scaled by width and height.
            Vector2 vectorInc = VoHelp2D.GetVector(generator.angle, kHashScale);
            Vector2 vectorSide = VoHelp2D.GetVector(generator.angle + 90, kHashScale);

            // If the origin is not contained, that's a problem
            if (!IsContained(origin, constraintPoints))
            {
                Debug.LogError(string.Format("Origin ({0}) is not contained in outline", origin));
                return new List<List<Vector2>>();
            }

            Vector2 start = origin;
            // By default the start corner moves back half a cell on both axes so the origin lands
            // at the first cell's center; with gridAlignToCorner set, the origin is the corner
            // itself. For width 100 and height 60, the start is the origin minus 50 along the
            // width axis and 30 along the side axis.
            if (!generator.gridAlignToCorner)
                start -= vectorInc * gridWidth * 0.5f + vectorSide * gridHeight * 0.5f;
            HashSet<HashVector> checkedPoints = new HashSet<HashVector>();
            HashSet<HashVector> toCheckPoints = new HashSet<HashVector>();
            toCheckPoints.Add(new HashVector(start, kHashScale));

            int maxIter = 500;
            int it = 0;

            List<List<Vector2>> tileOutlines = new List<List<Vector2>>();
            // Reset on every call so gizmos show only the latest fill.
            debugPoints = new List<HashVector>();
            while (toCheckPoints.Count > 0 && it < maxIter)
            {
                // Get First
                var first = toCheckPoints.First();

                // Generate Current Tile
                Vector2[] tile = new Vector2[]
                    {
                        first.vector,
                        first.vector + vectorInc * gridWidth,
                        first.vector + vectorInc * gridWidth + vectorSide * gridHeight,
                        first.vector + vectorSide * gridHeight
                    };

                // A tile is kept if any of its four corners lies inside the outline, so edge tiles
                // can overhang and are left to the generator's later clipping and area filtering.
                int numContained = 0;
                foreach (var subVert in tile)
                {
                    if (IsContained(subVert, constraintPoints))
                        numContained++;
                }
                // Only kept tiles spread further, so the fill stops one tile beyond the outline.
                // Rejected corners are still marked checked, so they are never queued again.
                if (numContained > 0)
                {

                    tileOutlines.Add(new List<Vector2>(tile));
                    // Generate New Tiles
                    Vector2[] potential = new Vector2[]
                        {
                            tile[0] + vectorSide * gridHeight,
                            tile[0] + vectorInc * gridWidth,
                            tile[0] - vectorSide * gridHeight,
                            tile[0] - vectorInc * gridWidth,
                        };
                    // The neighbor corners are the first corner shifted one cell along each axis
                    // in both directions.
                    foreach (var newVert in potential)
                    {
                        HashVector newHashVector = new HashVector(newVert, kHashScale);
                        if (!checkedPoints.Contains(newHashVector)
                            && !toCheckPoints.Contains(newHashVector))
                        {
                            debugPoints.Add(newHashVector);
                            toCheckPoints.Add(newHashVector);
                        }
                    }
                }

                checkedPoints.Add(first);
                toCheckPoints.Remove(first);
                it++;
            }


            if (it >= maxIter)
                Debug.LogError("Infinite loop!");

            return tileOutlines;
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
