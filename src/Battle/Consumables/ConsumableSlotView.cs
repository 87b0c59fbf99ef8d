/*
 * One UI slot for a consumable: it shows the icon and a uses counter, and turns button clicks and
 * pointer enter and exit into events that carry the stored consumable. SetConsumable must run
 * first, since every event passes whatever consumable the slot holds.
 */
using System;
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BeastBreaker.Battle.Consumables
{
    public class ConsumableSlotView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Consumable consumable { get; private set; }
        
        public event Action<Consumable> onClicked;
        public event Action<Consumable> onPointerEnter;
        public event Action<Consumable> onPointerExit;
        
        [SerializeField] private Image icon;
        [SerializeField] private ResourceView usesView;
        [SerializeField] private Button button;

        public void SetConsumable(Consumable consumable)
        {
            this.consumable = consumable;
            this.icon.sprite = consumable.data.icon;
            this.usesView.SetResource(consumable.uses);
            // Removing before adding keeps a single OnClick listener when a pooled slot is set
            // again; without it each reuse would add another listener and fire onClicked more than
            // once per click.
            this.button.onClick.RemoveListener(OnClick);
            this.button.onClick.AddListener(OnClick);
        }
        
        private void OnClick()
        {
            this.onClicked?.Invoke(this.consumable);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.onPointerEnter?.Invoke(this.consumable);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.onPointerExit?.Invoke(this.consumable);
        }
    }
}
