/*
 * Keeps a text label in step with one Resource: SetResource moves the subscription to that
 * resource's amount changes, and every change or swap rewrites the label.
 */
using TMPro;
using UnityEngine;

namespace BeastBreaker.Resources
{
    /// <summary>
    /// Shows a resource as "amount" or, with a maximum, "amount/max", and follows its changes.
    /// A null resource shows nothing.
    /// </summary>
    public class ResourceView : MonoBehaviour
    {
        public TMP_Text text;

        private Resource resource;

        public void SetResource(Resource resource)
        {
            // Unsubscribes from the previous resource first, so the view never listens to two
            // resources at once.
            this.ClearResource();
            this.resource = resource;
            if (resource != null) resource.onChangeAmount += this.OnChangeAmount;
            this.Refresh();
        }

        public void ClearResource()
        {
            if (this.resource != null) this.resource.onChangeAmount -= this.OnChangeAmount;
            this.resource = null;
            this.Refresh();
        }

        private void OnDestroy()
        {
            if (this.resource != null) this.resource.onChangeAmount -= this.OnChangeAmount;
        }

        private void OnChangeAmount(ResourceChangeRecord record) => this.Refresh();

        private void Refresh()
        {
            // A negative max means no maximum: amount 7 with max -1 shows "7", while max 10 shows
            // "7/10".
            if (this.resource == null) this.text.text = "";
            else this.text.text = this.resource.max < 0 ? this.resource.amount.ToString() : $"{this.resource.amount}/{this.resource.max}";
        }
    }
}
