using BeastBreaker.Beasts;
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;

namespace BeastBreaker.UI
{
    /// <summary>
    /// Shows a beast's name, element, level, strength, defense and aggro.
    /// </summary>
    public class BeastStatsView : MonoBehaviour
    {
        public TMP_Text nameText;
        public TMP_Text elementText;
        public TMP_Text levelText;
        public TMP_Text strengthText;
        public TMP_Text defenseText;
        public TMP_Text aggroText;

        /// <summary>
        /// The stats whose changes are shown as they happen; null when the view shows a still copy.
        /// </summary>
        private BeastStats followed;

        /// <summary>
        /// With live set (in a fight, where effects raise and lower the stats) the view keeps up
        /// with every change of the stats until it is set again or destroyed; without it, it shows
        /// the values of this moment.
        /// </summary>
        public void SetBeastStats(string name, BeastStats stats, string element, bool live)
        {
            Unfollow();
            nameText.text = name;
            elementText.text = element;
            ShowStats(stats);
            if (!live) return;
            followed = stats;
            foreach (var stat in StatsOf(stats))
            {
                stat.onChangeAmount += OnStatChanged;
            }
        }

        private void OnDestroy()
        {
            Unfollow();
        }

        private void Unfollow()
        {
            if (followed == null) return;
            foreach (var stat in StatsOf(followed))
            {
                stat.onChangeAmount -= OnStatChanged;
            }
            followed = null;
        }

        private void OnStatChanged(ResourceChangeRecord record)
        {
            ShowStats(followed);
        }

        private void ShowStats(BeastStats stats)
        {
            levelText.text = "Level " + (int)stats.level;
            strengthText.text = "Strength " + (int)stats.strength;
            defenseText.text = "Defense " + (int)stats.defense;
            aggroText.text = "Aggro " + (int)stats.aggro;
        }

        private static Resource[] StatsOf(BeastStats stats)
        {
            return new[] { stats.level, stats.strength, stats.defense, stats.aggro };
        }
    }
}
