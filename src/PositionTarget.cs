/*
 * Draws an editor gizmo for a position: a wire circle of gizmoRadius, plus two lines meeting at
 * twice that radius along transform.up, which show which way the transform faces.
 */
using UnityEngine;

namespace BeastBreaker
{
    public class PositionTarget : MonoBehaviour
    {
        public Color gizmoColor = Color.red;
        public float gizmoRadius = 100;

        private void OnDrawGizmos()
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawWireSphere(transform.position, gizmoRadius);
            var top = transform.position + transform.up * gizmoRadius * 2;
            var left = transform.position - transform.right * gizmoRadius;
            var right = transform.position + transform.right * gizmoRadius;
            Gizmos.DrawLine(left, top);
            Gizmos.DrawLine(right, top);
        }
    }
}
