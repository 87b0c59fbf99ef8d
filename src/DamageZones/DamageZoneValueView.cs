/*
 * UI tile that displays one damage-zone value and shows a detail popup while the pointer is over
 * it. SetValue fills the icon, the tinted pattern background and the magnitude from the value's
 * definition. Hovering creates the popup the first time, parents it to the nearest Canvas and
 * reuses it afterwards, summoning it on enter and dismissing it on exit. On destroy, the tile
 * releases the magnitude view and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


using Vo;
using BeastBreaker;
using UnityEngine.EventSystems;
using BeastBreaker.Resources;
using BeastBreaker.Beasts;
using BeastBreaker.UI;




namespace BeastBreaker.DamageZones
{
    public class DamageZoneValueView : VoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {


        // COMPONENTS ( INTERNAL )
        #region Serialized

        [RequireReference]
        public Image icon = null;
        [RequireReference]
        public Image background = null;

        [RequireReference]
        public ResourceView magnitudeView = null;

        [Header("Popup")]
        [RequireReference]
        public DamageZoneDetailView popupPrefab = null;

        [RequireReference]
        public Transform hoverAttachPoint = null;
        public HoverPopup.AttachDirection hoverAttachDirection;

        #endregion

        #region Internal

        /// <summary>
        /// Stays null until SetValue runs, and SpawnPopup and ClearValue do nothing while it is
        /// null.
        /// </summary>
        public DamageZoneValue value { get; private set; } = null;
        /// <summary>
        /// Created on the first hover and then kept for reuse. It is destroyed only in OnDestroy.
        /// </summary>
        DamageZoneDetailView popup = null;

        /// <summary>
        /// The parent Canvas is looked up on every access, which happens only when the popup is
        /// first created.
        /// </summary>
        Canvas canvas => GetComponentInParent<Canvas>();

        #endregion

        // LOGIC ( INTERNAL )

        #region Sys

        void Awake() { }

        void OnDestroy()
        {
            ClearValue();
            // The popup is parented to the canvas, not to this tile, so destroying the tile would
            // leave the popup behind unless it is destroyed here.
            if (popup != null) Destroy(popup.gameObject);
        }

        #endregion


        #region PublicMethods

        public void SetValue(DamageZoneValue value)
        {
            // A value that was shown before has its magnitude view cleared before the new value
            // replaces it.
            if (this.value != null) ClearValue();

            this.value = value;

            icon.sprite = value.def.icon;
            magnitudeView.SetResource(value.magnitude);
            // The definition's uiTiling scales the Image's pixels-per-unit, which changes how
            // densely the pattern sprite is drawn.
            background.pixelsPerUnitMultiplier = value.def.uiTiling;
            background.color = value.def.color.Alpha(.75f);
            background.sprite = value.def.pattern;
            // Definitions without a magnitude hide the number, although SetResource above has
            // still been called on it.
            magnitudeView.gameObject.SetActive(value.def.hasMagnitude);
            gameObject.name = value.def.name;

        }

        public void ClearValue()
        {

            // Does nothing before the first SetValue call.
            if (value == null) return;
            magnitudeView.ClearResource();

        }

        #endregion




        // POINTERENTER

        #region Pointer

        public void OnPointerEnter(PointerEventData pointerData)
        {
            SpawnPopup();
        }

        public void OnPointerExit(PointerEventData pointerData)
        {
            DestroyPopup();
        }

        #endregion

        #region Popup

        void SpawnPopup()
        {
            // Hovering before any value is set creates no popup.
            if (value == null) return;


            // The popup is created on first hover only; later hovers resummon the same instance
            // with the current value.
            if (popup == null)
            {
               
                popup = Instantiate(popupPrefab);

                // Parenting to the canvas and resetting the scale places the popup in canvas space
                // at unit scale, whatever the prefab's own transform was.
                popup.transform.SetParent(canvas.transform);
                popup.transform.localScale = Vector3.one;
                popup.hoverPopup.attachDirection = hoverAttachDirection;
                popup.hoverPopup.AttachTo(hoverAttachPoint);


            }

            // Refreshed on every hover, so a reused popup always shows the tile's current value.
            popup.SetValue(value);

            popup.hoverPopup.Summon();

        }

        void DestroyPopup()
        {
            // Leaving the tile before any popup exists does nothing. The popup is dismissed rather
            // than destroyed, so the next hover can summon it again.
            if (popup == null) return;

            popup.hoverPopup.Dismiss();
        }

        #endregion

    }
}
