/*
 * Builds a regular polygon with one vertex every 360 / sides degrees at radius from the origin, so
 * 6 sides gives 60-degree steps. The shape is valid only while radius exceeds mortarSize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Tiles
{
    public class TileShape_Polygon : TileShape
    {
        [Range(3, 12)]
        public int sides = 6;
        public float radius = 50f;

        private const float kCircleResolution = 60f;

        public override bool isValid => radius > mortarSize;

        public override List<Vector2> GetLocalPath()
        {
            var points = new List<Vector2>();

            var step = 360f / sides;
            for (var i = 0; i < sides; ++i)
                points.Add(VoHelp2D.GetVector(step * i, radius));

            return points;
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            Gizmos.color = Color.clear;
            Gizmos.DrawSphere(transform.position, radius);
        }
    }
}
