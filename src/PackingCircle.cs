/*
 * Resolves overlaps between circles. GetPushedCircleCenter moves another circle straight out from
 * this one until the two just touch. GetValidPosition repeatedly applies the largest such push
 * from a list of circles to this circle's center, until no push moves it noticeably or 100 passes
 * have run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker
{
    public class PackingCircle : MonoBehaviour
    {
        public const int PackingLayer = (int)GameLayer.PackingGuide;
        public float radius = 1000;

        public Vector2 center => transform.position;

        public Vector2 GetPushedCircleCenter(Vector2 otherCenter, float otherRadius)
        {
            // Squared distances avoid a square root in the overlap test. Example: radii 100 and 50
            // with centers 120 apart overlap (14400 < 22500), so the other center moves along the
            // same heading to 150 from this center.
            float sumRadSq = (radius + otherRadius) * (radius + otherRadius);
            float distSq = (center - otherCenter).sqrMagnitude;

            if (distSq >= sumRadSq) return otherCenter;

            float angle = Vo.VoHelp2D.GetAngle(otherCenter - center);
            return center + Vo.VoHelp2D.GetVector(angle, Mathf.Sqrt(sumRadSq));
        }

        public Vector3 GetValidPosition(Transform baseTransform, List<PackingCircle> otherCircles)
        {
            Vector2 newPos = this.center;
            Vector2 primaryDir = Vector2.zero;
            int safety = 0;

            bool moved;
            do
            {
                moved = false;
                float maxMove = 0;
                Vector2 bestMove = Vector2.zero;
                Vector2 bestMoveCircleCenter = Vector2.zero;

                // Pick the push that moves this circle the farthest
                foreach (PackingCircle otherCircle in otherCircles)
                {
                    Vector2 pushPos = otherCircle.GetPushedCircleCenter(newPos, this.radius);
                    float moveDist = (pushPos - newPos).sqrMagnitude;
                    // The 0.01 squared-distance threshold ignores pushes shorter than 0.1 units,
                    // which lets the loop stop.
                    if (moveDist > maxMove && moveDist > 0.01f)
                    {
                        Vector2 dirPushed = (pushPos - newPos).normalized;

                        maxMove = moveDist;
                        bestMove = pushPos;
                        bestMoveCircleCenter = otherCircle.center;
                        moved = true;

                        if (primaryDir == Vector2.zero)
                            primaryDir = dirPushed;

                        Debug.Log($"Moved by {otherCircle.center} / {moveDist}", otherCircle);
                    }
                }

                // Only the single largest push is applied in each pass, and every circle is then
                // tested again from the new position.
                if (moved)
                {
                    Debug.Log(bestMoveCircleCenter);
                    Debug.DrawLine(newPos, bestMoveCircleCenter, Color.black, 10);
                    Debug.DrawLine(newPos, bestMove, Color.red, 10);
                    newPos = bestMove;
                }
                safety++;
            } while (moved && safety < 100);

            if (safety >= 100)
                Debug.LogWarning("PackingCircle safety triggered!", this);
                
            // The Vector2 result is returned as a Vector3 with z = 0.
            return newPos;
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
