using UnityEngine;

namespace BeastBreaker.UI
{
    /// <summary>
    /// A popup placed beside an anchor: AttachTo sets the anchor, Summon shows the popup next to
    /// it and Dismiss hides it, so one instance can be shown again and again.
    /// </summary>
    public class HoverPopup : MonoBehaviour
    {
        public enum AttachDirection
        {
            Right,
            Left,
            Top,
            Bottom,
        }

        public AttachDirection attachDirection;

        private Transform anchor;

        public void AttachTo(Transform anchor)
        {
            this.anchor = anchor;
            this.Place();
        }

        public void Summon()
        {
            this.Place();
            this.gameObject.SetActive(true);
        }

        public void Dismiss()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves the popup so that its edge facing the anchor touches it, centred on it along the
        /// other axis.
        /// </summary>
        private void Place()
        {
            if (this.anchor == null) return;
            Rect rect = this.transform is RectTransform rectTransform ? rectTransform.rect : default;
            Vector3 scale = this.transform.lossyScale;
            Vector3 offset;
            switch (this.attachDirection)
            {
                case AttachDirection.Right: offset = new Vector3(-rect.xMin * scale.x, -rect.center.y * scale.y); break;
                case AttachDirection.Left: offset = new Vector3(-rect.xMax * scale.x, -rect.center.y * scale.y); break;
                case AttachDirection.Top: offset = new Vector3(-rect.center.x * scale.x, -rect.yMin * scale.y); break;
                default: offset = new Vector3(-rect.center.x * scale.x, -rect.yMax * scale.y); break;
            }
            this.transform.position = this.anchor.position + offset;
        }
    }
}
