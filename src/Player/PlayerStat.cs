/*
 * Keeps an integer stat as a fixed base plus a list of modifiers whose values are added on top.
 */
using System.Collections.Generic;
using System.Linq;

namespace BeastBreaker.Player
{
    public class PlayerStat
    {
        public int baseValue { get; }
        /// <summary>
        /// Summed on every read, so base 10 with modifiers of 3 and -2 yields 11, and an empty list
        /// yields the base.
        /// </summary>
        public int value => baseValue + modifiers.Sum(modifier => modifier.value);
        private List<PlayerStatModifier> modifiers;

        public PlayerStat(int baseValue)
        {
            this.baseValue = baseValue;
            modifiers = new List<PlayerStatModifier>();
        }

        public void AddModifier(PlayerStatModifier modifier)
        {
            modifiers.Add(modifier);
        }

        public void RemoveModifier(PlayerStatModifier modifier)
        {
            modifiers.Remove(modifier);
        }
    }
}
