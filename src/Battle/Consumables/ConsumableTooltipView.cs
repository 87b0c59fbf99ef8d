/*
 * Tooltip panel that activates itself and fills name, range and effect text from a consumable; the
 * range comes from Consumable.GetRangeTooltip, so it reads "Instant" or "N steps".
 */
using TMPro;
using UnityEngine;

namespace BeastBreaker.Battle.Consumables
{
    public class ConsumableTooltipView : MonoBehaviour
    {
        [SerializeField] private TMP_Text nameText;
        [SerializeField] private TMP_Text rangeText;
        [SerializeField] private TMP_Text effectText;

        public void Show(Consumable consumable)
        {
            gameObject.SetActive(true);
            nameText.text = consumable.data.displayName;
            rangeText.text = consumable.GetRangeTooltip();
            effectText.text = consumable.data.effectDescription;
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
