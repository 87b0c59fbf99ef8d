/*
 * Pairs a ConsumableData asset with a PlayerAbility, builds the uses counter from data.uses in
 * Awake, and turns the ability's projectile step count into a short range label.
 */
using BeastBreaker.Data;
using BeastBreaker.Player.Ability;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Battle.Consumables
{
    public class Consumable : MonoBehaviour
    {
        public ConsumableData data;
        public PlayerAbility ability;
        
        public Resource uses { get; private set; }
        
        private async void Awake()
        {
            uses = new Resource(data.uses, data.uses, false);
        }

        public string GetRangeTooltip()
        {
            // Gives "Instant" when baseSteps is 0 or the movement type is None; otherwise
            // baseSteps 4 gives "4 steps".
            return ability.projectileData.baseSteps == 0 || 
                   ability.movementType == AbilityMovementType.None ? "Instant" : $"{ability.projectileData.baseSteps} steps";
        }
    }
}
