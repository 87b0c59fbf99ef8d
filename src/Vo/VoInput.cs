using UnityEngine;
using UnityEngine.UI;

namespace Vo
{
    /// <summary>
    /// Pointer tests in screen pixels (origin at the bottom left).
    /// </summary>
    public static class VoInput
    {
        /// <summary>
        /// Whether the point lies on a UI element that takes the pointer: an active, enabled
        /// Graphic with raycastTarget set, under an active Canvas (an overlay canvas, where world
        /// units are pixels), with no CanvasGroup above it that lets rays through.
        /// </summary>
        public static bool IsOverlappingCanvas(Vector2 screenPoint)
        {
            foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || !BlocksRaycasts(graphic.transform)) continue;
                Canvas canvas = graphic.GetComponentInParent<Canvas>();
                if (canvas == null || !canvas.isActiveAndEnabled) continue;
                if (graphic.transform is RectTransform rect && RectTransformUtility.RectangleContainsScreenPoint(rect, screenPoint, null)) return true;
            }
            return false;
        }

        private static bool BlocksRaycasts(Transform transform)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts) return false;
                }
            }
            return true;
        }

        public static bool IsOnScreen(Vector2 screenPoint)
        {
            return screenPoint.x >= 0f && screenPoint.y >= 0f && screenPoint.x <= Screen.width && screenPoint.y <= Screen.height;
        }
    }
}
