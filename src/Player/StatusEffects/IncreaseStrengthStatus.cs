/*
 * Adds to the avatar's strength through a stat modifier built from the effect's value. Each change
 * to the value copies the new amount into the modifier, and removing the effect detaches the
 * modifier.
 */
using BeastBreaker.Resources;

namespace BeastBreaker.Player.StatusEffects
{
    public class IncreaseStrengthStatus : StatusEffect
    {
        private PlayerStatModifier modifier;

        protected override void StartListeners()
        {
            value.onChangeAmount += OnValueChanged;

            modifier = new PlayerStatModifier(value);
            avatar.strength.AddModifier(modifier);
        }

        protected override void StopListeners()
        {
            value.onChangeAmount -= OnValueChanged;
            avatar.strength.RemoveModifier(modifier);
        }

        private void OnValueChanged(ResourceChangeRecord record)
        {
            modifier.value = record.resultAmount;
        }
    }
}
