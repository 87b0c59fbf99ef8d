/*
 * Tooltip panel for an essence: Show activates it and fills name and description, a null essence
 * leaves it as it was, and Hide deactivates it.
 */
using BeastBreaker.Battle.Essences;
using TMPro;
using UnityEngine;

namespace BeastBreaker.Battle.Consumables
{
    public class EssenceTooltipView : MonoBehaviour
    {
        [SerializeField] private TMP_Text nameText;
        [SerializeField] private TMP_Text descriptionText;

        public void Show(Essence essence)
        {
            if (essence == null) return;
            gameObject.SetActive(true);
            nameText.text = essence.displayName;
            descriptionText.text = essence.description;
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
