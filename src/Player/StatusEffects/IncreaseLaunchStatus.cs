/*
 * Adds to the avatar's launch stat through a stat modifier built from the effect's value. Each
 * change to the value copies the new amount into the modifier, and removing the effect detaches
 * the modifier.
 */
using BeastBreaker.Resources;

namespace BeastBreaker.Player.StatusEffects
{
    public class IncreaseLaunchStatus : StatusEffect
    {
        private PlayerStatModifier modifier;

        protected override void StartListeners()
        {
            value.onChangeAmount += OnValueChanged;

            modifier = new PlayerStatModifier(value);
            avatar.launch.AddModifier(modifier);
        }

        protected override void StopListeners()
        {
            value.onChangeAmount -= OnValueChanged;
            avatar.launch.RemoveModifier(modifier);
        }

        private void OnValueChanged(ResourceChangeRecord record)
        {
            modifier.value = record.resultAmount;
        }
    }
}
