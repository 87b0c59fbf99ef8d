// Stand-in for UnityEngine.UI: graphics as data holders, and selectables whose interaction their
// CanvasGroups can switch off; a Button's onClick runs when the EventSystem clicks it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public float pixelsPerUnitMultiplier { get; set; } = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;

        /// <summary>Interactable, and no enabled CanvasGroup on it or above it turns interaction off.</summary>
        public bool IsInteractable() => this.interactable && CanvasGroup.Allow(this.gameObject, true);

        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
    }

    public class Button : Selectable
    {
        [field: SerializeField] public UnityEvent onClick { get; set; } = new UnityEvent();
    }
}
