/*
 * Shows one avatar's current essence as a text label and opens the essence tooltip on hover. The
 * label only changes when the avatar raises onEssenceChanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace BeastBreaker.Battle.Essences
{
    public class EssenceView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private TMP_Text label;
        [SerializeField] private BeastBreaker.Battle.Consumables.EssenceTooltipView tooltipView;
        
        private Player.Avatar targetAvatar;
        
        private void Awake()
        {
            // Hidden at start so no tooltip shows before a hover.
            tooltipView.Hide();
        }
        
        public void SetAvatar(Player.Avatar avatar)
        {
            // Unsubscribing first stops an earlier avatar from still updating this label.
            if (targetAvatar != null)
                targetAvatar.onEssenceChanged -= OnEssenceChanged;
            
            targetAvatar = avatar;
            
            if (targetAvatar != null)
                targetAvatar.onEssenceChanged += OnEssenceChanged;
        }
        
        private void OnEssenceChanged(Essence essence)
        {
            // A null essence shows as "Essence: None".
            var essenceName = essence == null ? "None" : essence.displayName;
            label.text = $"Essence: {essenceName}";
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Needs SetAvatar to have run; the tooltip itself ignores a null essence.
            tooltipView.Show(targetAvatar.essence);
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            tooltipView.Hide();
        }
    }
}
