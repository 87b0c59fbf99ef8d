/*
 * Builds an outline from 60 points at 6-degree steps around radius. Indices 0 to 30 are shifted by
 * length along local up, and the other 29 stay around the origin, giving two arcs joined by
 * straight edges.
 */
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Tiles
{
    public class TileShape_Line : TileShape
    {
        public float radius = 100f;
        public float length = 500f;

        private const float kCircleResolution = 60f;

        public override bool isValid => radius > mortarSize;

        public override List<Vector2> GetLocalPath()
        {
            var points = new List<Vector2>();

            var step = 360f / kCircleResolution;
            for (var i = 0; i < kCircleResolution; ++i)
            {
                var p = i <= kCircleResolution / 2 ? Vector2.up * length : Vector2.zero;
                points.Add(p + VoHelp2D.GetVector(step * i, radius));
            }

            return points;
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
        }
    }
}
