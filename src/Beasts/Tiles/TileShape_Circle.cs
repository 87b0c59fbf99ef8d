/*
 * Builds a circle or wedge outline of radius, optionally stretched along one axis. A
 * CircleCollider2D is used only when the shape is a full, unstretched circle.
 */
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Tiles
{
    public class TileShape_Circle : TileShape
    {
        public float radius = 500f;

        [Range(0, 360)]
        public int degrees = 360;

        public float stretch = 0f;

        private const float kCircleResolution = 60f;

        public override bool isValid => radius > mortarSize;

        public override List<Vector2> GetLocalPath()
        {
            var points = new List<Vector2>();

            // Positive stretch widens x by 1 + stretch, and negative stretch widens y by 1 +
            // |stretch|. For example, stretch 0.5 with radius 500 reaches x = 750.
            var positiveStretch = stretch > 0f ? stretch : 0f;
            var negativeStretch = stretch < 0f ? -stretch : 0f;

            var step = 360f / kCircleResolution; // we want 60 iterations (this is the size of one step in degrees)
            for (var i = 0; i < kCircleResolution; ++i)
            {
                var currDeg = i * step;

                // Stops at the first 6-degree step past degrees and adds the centre to close a
                // wedge: degrees 90 keeps steps 0 to 90 (sixteen points) plus the centre. The i >
                // 1 guard keeps at least two arc points, so degrees 0 still yields three.
                if (currDeg > degrees && i > 1)
                {
                    points.Add(Vector2.zero);
                    break;
                }

                var rad = currDeg * Mathf.Deg2Rad;
                var pnt = new Vector2(Mathf.Cos(rad) * radius * (1 + positiveStretch), Mathf.Sin(rad) * radius * (1 + negativeStretch));

                points.Add(pnt);
            }

            return points;
        }

        public override Collider2D CreateCollider()
        {
            if (stretch == 0f && degrees == 360)
            {
                var collider = gameObject.AddComponent<CircleCollider2D>();
                collider.radius = radius + (mortarSize * 0.5f);
                return collider;
            }

            else
            {
                return base.CreateCollider();
            }
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            Gizmos.color = Color.clear;
            Gizmos.DrawSphere(transform.position, radius);
        }
    }
}
