/*
 * Builds a freeform outline from editable pathPoints, whose x and y are local positions. A nonzero
 * z turns the edge to the next point into a cubic Bezier bent by that angle. GetLocalPath flattens
 * the path, writing one point for a straight corner and kBezierPoints for a curved one.
 * PathIndexToPointIndex maps a flattened index back to its control point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Tiles
{
    public class TileShape_Path : TileShape
    {
        public const int kBezierPoints = 20;
        public List<Vector3> pathPoints; // x, y, (angle offset)

        public override bool isValid => pathPoints != null && pathPoints.Count > 0;

        /// <summary>
        /// Unity calls this when the component is added or reset, seeding a 200 by 200 square
        /// around the origin.
        /// </summary>
        private void Reset()
        {
            pathPoints = new List<Vector3>();
            pathPoints.Add(new Vector3(-100f, -100f));
            pathPoints.Add(new Vector3(-100f, 100f));
            pathPoints.Add(new Vector3(100f, 100f));
            pathPoints.Add(new Vector3(100f, -100f));
        }

        public override List<Vector2> GetLocalPath()
        {
            var ret = new List<Vector2>();
            for (var i = 0; i < pathPoints.Count; ++i)
            {
                if (pathPoints[i].z != 0f)
                    ret.AddRange(GetBezierCurve(i));
                else
                    ret.Add(pathPoints[i]);
            }
            return ret;
        }

        public override Vector2 GetCenter()
        {
            return VoHelp2D.GetCenter(GetPath());
        }

        public void Recenter(Vector3 newGlobalCenter)
        {
            newGlobalCenter.z = 0f;
            // The offset is taken in local space and subtracted from every point before the
            // transform moves, so the outline stays where it was in world space.
            var offset = (Vector2)transform.InverseTransformPoint(newGlobalCenter);
            for (var i = 0; i < pathPoints.Count; ++i)
                pathPoints[i] -= (Vector3)offset;
            transform.position = newGlobalCenter;
        }

        /// <summary>
        /// Returns the start point plus samples at t = 0.05 to 0.95; the end point is left out
        /// because the next control point adds it. The handles lie half the chord length out,
        /// turned by +z from the chord at the start and by -z from the reversed chord at the end.
        /// </summary>
        public List<Vector2> GetBezierCurve(int index)
        {
            var points = new List<Vector2>();

            var thisPath = pathPoints[index];
            var nextPath = pathPoints[(index + 1).WrapCount(pathPoints.Count)];

            // local points
            var localPoint0 = new Vector2(thisPath.x, thisPath.y);
            var localPoint3 = new Vector2(nextPath.x, nextPath.y);

            // edge points
            points.Add(localPoint0);
            var vecToEdge = VoHelp2D.GetAngle((localPoint3 - localPoint0));
            var outAngle = VoHelp.WrapAngle(thisPath.z + vecToEdge);
            var inAngle = VoHelp.WrapAngle(-thisPath.z + (vecToEdge + 180f));

            // bezier points
            var length = (localPoint3 - localPoint0).magnitude;
            var localPoint1 = localPoint0 + VoHelp2D.GetVector(outAngle, length * .5f);
            var localPoint2 = localPoint3 + VoHelp2D.GetVector(inAngle, length * .5f);

            // The value 0.05 is 1 / kBezierPoints, so changing one requires changing the other.
            var step = 0.05f;
            for (var i = 1; i < kBezierPoints; ++i)
            {
                var t = i * step;
                points.Add(VoHelp2D.EvalBezier(t, localPoint0, localPoint1, localPoint2, localPoint3));
            }

            return points;
        }

        public int PathIndexToPointIndex(int pathIndex)
        {
            // Counts flattened points per control point. For z values [0, 15, 0], the running
            // totals are 1, 21 and 22, so index 0 maps to 0, 5 to 1 and 21 to 2. Larger indices
            // fall back to the last point.
            var i = 0;
            for (var j = 0; j < pathPoints.Count; ++j)
            {
                if (pathPoints[j].z != 0f)
                    i += kBezierPoints;
                else
                    ++i;

                if (pathIndex < i)
                    return j;
            }

            return pathPoints.Count - 1;
        }

        /// <summary>
        /// Gives the world-space length of the edge from pointIndex to the next point. It sums the
        /// sampled curve segments for a curved edge, or takes the single chord for a straight one.
        /// </summary>
        public float GetEdgeLength(int pointIndex)
        {
            var points = new List<Vector2>();
            var point = pathPoints[pointIndex];

            if (point.z == 0f)
            {
                points.Add(transform.TransformPoint(point));
            }
            else
            {
                points.AddRange(GetBezierCurve(pointIndex));

                for (var i = 0; i < points.Count; ++i)
                    points[i] = transform.TransformPoint(points[i]);
            }

            points.Add(transform.TransformPoint(pathPoints[(pointIndex + 1).WrapCount(pathPoints.Count)]));
            var sum = 0f;
            for (var i = 0; i < points.Count - 1; ++i)
                sum += (points[i] - points[i + 1]).magnitude;
            return sum;
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            var path = GetPath();
            if (path.Count == 0)
                return;

            Gizmos.color = Color.clear;
            Gizmos.DrawSphere(VoHelp2D.GetCenter(GetPath()), GetRadius() * .5f);
        }

        public float GetRadius()
        {
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            var list = GetLocalPath();
            foreach (var p in list)
            {
                min.x = Mathf.Min(min.x, p.x);
                min.y = Mathf.Min(min.y, p.y);
                max.x = Mathf.Max(max.x, p.x);
                max.y = Mathf.Max(max.y, p.y);
            }

            // Returns half the larger side of the local bounding box, so transform scale is not
            // applied.
            var maxRadius = Mathf.Max(max.x - min.x, max.y - min.y);
            return maxRadius*.5f;
        }
    }
}
