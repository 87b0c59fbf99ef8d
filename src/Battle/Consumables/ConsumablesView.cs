/*
 * Keeps one pooled slot view per consumable held by an avatar. SetAvatar subscribes to the
 * avatar's add and remove events; each added consumable spawns a slot wired to the tooltip and to
 * onConsumableClicked, and removal unwires and despawns it. The slots list is the only link from a
 * consumable back to its slot.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Battle.Consumables
{
    public class ConsumablesView : MonoBehaviour
    {
        [SerializeField] private PrefabPool slotPool;
        [SerializeField] private ConsumableTooltipView tooltipView;
        
        private Player.Avatar avatar;

        private List<ConsumableSlotView> slots = new();
        
        public event Action<Consumable> onConsumableClicked;

        public void SetAvatar(Player.Avatar avatar)
        {
            this.avatar = avatar;
            avatar.onConsumableAdded += OnConsumableAdded;
            avatar.onConsumableRemoved += OnConsumableRemoved;

            // The tooltip starts hidden and only shows while a slot is hovered.
            tooltipView.Hide();
        }

        /// <summary>
        /// Relies on SetAvatar having run; otherwise avatar is null here.
        /// </summary>
        private void OnDestroy()
        {
            avatar.onConsumableAdded -= OnConsumableAdded;
            avatar.onConsumableRemoved -= OnConsumableRemoved;
        }

        private async Task OnConsumableAdded(Consumable consumable)
        {
            var slot = this.slotPool.Spawn<ConsumableSlotView>();
            
            slot.SetConsumable(consumable);
            slot.onClicked += OnSlotClicked;
            slot.onPointerEnter += OnSlotPointerEnter;
            slot.onPointerExit += OnSlotPointerExit;
            this.slots.Add(slot);
        }

        private void OnSlotPointerEnter(Consumable consumable)
        {
            tooltipView.Show(consumable);
        }

        private void OnSlotPointerExit(Consumable consumable)
        {
            tooltipView.Hide();
        }

        private async Task OnConsumableRemoved(Consumable consumable)
        {
            // FindIndex matches by reference and returns -1 when no slot holds the consumable, and
            // indexing the list with -1 throws.
            var index = this.slots.FindIndex(x => x.consumable == consumable);
            // Handlers come off before despawning so a reused pooled slot does not keep forwarding
            // events to this view.
            this.slots[index].onClicked -= OnSlotClicked;
            this.slots[index].onPointerEnter -= OnSlotPointerEnter;
            this.slots[index].onPointerExit -= OnSlotPointerExit;
            this.slotPool.Despawn<ConsumableSlotView>(this.slots[index]);
            this.slots.RemoveAt(index);
        }
        
        private void OnSlotClicked(Consumable consumable)
        {
            this.onConsumableClicked?.Invoke(consumable);
        }
    }
}
