// Stand-in for UnityEngine's RectTransform, RectTransformUtility, Canvas and CanvasGroup: a UI
// element's rect from its parent's rect, anchors, size and pivot; screen points onto that rect.
// On a screen-space overlay canvas (no camera) world units are screen pixels.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField] public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField] public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        [field: SerializeField] public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>In local space, around the pivot: the anchors' share of the parent's rect plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = this.parent is RectTransform parentRect ? parentRect.rect.size : Vector2.zero;
                Vector2 size = Vector2.Scale(parentSize, this.anchorMax - this.anchorMin) + this.sizeDelta;
                return new Rect(-this.pivot.x * size.x, -this.pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        /// <summary>
        /// Where the ray through screenPoint (from cam, or straight into an overlay canvas when cam
        /// is null) meets the rect's plane, in the rect's local space; false if it runs along it.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.transform.position;
            Vector3 direction = cam == null ? Vector3.forward : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - origin;
            Vector3 normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(direction, normal);
            localPoint = Vector2.zero;
            if (Mathf.Abs(along) < 1e-6f) return false;
            localPoint = rect.InverseTransformPoint(origin + direction * (Vector3.Dot(rect.position - origin, normal) / along));
            return true;
        }
    }

    public class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
        [field: SerializeField] public bool interactable { get; set; } = true;

        /// <summary>Whether every enabled group on gameObject and above it lets the pointer reach it and interact.</summary>
        internal static bool Allow(GameObject gameObject, bool forInteraction)
        {
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !(forInteraction ? group.interactable : group.blocksRaycasts)) return false;
                }
            }
            return true;
        }
    }
}
