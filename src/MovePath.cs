/*
 * Records a moving object's path as a polyline: a start point and direction, impact points in the
 * order they are added, and an end point set by Complete. AddImpact numbers every impact and
 * numbers bounces separately. GetTotalDist and GetPoint measure along the segments from start
 * through the impacts to end, so both give meaningful results only once Complete has set the end.
 */
using System.Collections.Generic;
using BeastBreaker.Records;
using UnityEngine;
using Vo;

namespace BeastBreaker
{
    public class MovePath
    {
        public Vector2 start { get; private set; }
        public Vector2 startDir { get; private set; }
        public Vector2 end { get; private set; }
        public Vector2 endDir { get; private set; }
        public List<ImpactRecord> impacts { get; private set; }
        public bool isCompleted { get; private set; }
        public int bounceCount { get; private set; }

        public MovePath(Vector2 startPos, Vector2 startDirection)
        {
            start = startPos;
            startDir = startDirection;

            impacts = new List<ImpactRecord>();
            bounceCount = 0;
            isCompleted = false;
        }

        public void Complete(Vector2 endPos, Vector2 endDirection)
        {
            end = endPos;
            endDir = endDirection;
            isCompleted = true;
        }

        public void AddImpact(ImpactRecord impact)
        {
            // Impacts added as bounce, hit, bounce get index 0, 1, 2 and bounceIndex 0, -1, 1, and
            // bounceCount ends at 2.
            impact.index = impacts.Count;
            impacts.Add(impact);

            if (impact.isBounce)
            {
                impact.bounceIndex = bounceCount;
                bounceCount++;
            }
            else
            {
                impact.bounceIndex = -1;
            }
        }

        public float GetTotalDist()
        {
            // Sums the segment lengths from start through each impact to end; with no impacts it
            // is just the distance from start to end.
            float dist = 0;
            Vector2 prev = start;
            foreach (ImpactRecord impact in impacts)
            {
                dist += (impact.pos - prev).magnitude;
                prev = impact.pos;
            }
            dist += (end - prev).magnitude;
            return dist;
        }

        /// <summary>
        /// Walks segments subtracting their lengths; a distance past the end gives end and endDir.
        /// A zero-length segment gives its own end point.
        /// </summary>
        public Vector2 GetPoint(float atDist, out Vector2 dir)
        {
            // Example: start (0,0), one impact at (3,4), end (3,10) gives segments of 5 and 6. An
            // atDist of 7 passes the first segment with t = 2 left over, which is 1/3 of the last
            // segment, so the point is (3,6) and dir is (0,1). A negative atDist clamps percent to
            // 0 and returns start.
            float t = atDist;
            Vector2 prev = start;
            foreach (ImpactRecord impact in impacts)
            {
                float segDist = (impact.pos - prev).magnitude;
                if (t <= segDist)
                {
                    float percent = segDist > 0 ? Mathf.Clamp01(t / segDist) : 1f;
                    dir = (impact.pos - prev).normalized;
                    return Vector2.Lerp(prev, impact.pos, percent);
                }
                else
                {
                    prev = impact.pos;
                    t -= segDist;
                }
            }
            float endSegDist = (end - prev).magnitude;
            if (t <= endSegDist)
            {
                float percent = endSegDist > 0 ? Mathf.Clamp01(t / endSegDist) : 1f;
                dir = (end - prev).normalized;
                return Vector2.Lerp(prev, end, percent);
            }
            else
            {
                dir = endDir;
                return end;
            }
        }
    }
}
