/*
 * Each time the avatar's entity takes damage, the avatar gains block equal to the damage actually
 * applied and spends one stack, and the effect removes itself once no stacks remain.
 */
using BeastBreaker.Records;
using System.Threading.Tasks;

namespace BeastBreaker.Player.StatusEffects
{
    public class HardenedStatus : StatusEffect
    {
        protected override void StartListeners()
        {
            avatar.entity.onDamaged += OnDamaged;
        }

        protected override void StopListeners()
        {
            avatar.entity.onDamaged -= OnDamaged;
        }

        private async Task OnDamaged(DamageRecord record)
        {
            avatar.entity.block.Gain(record.damageApplied);
            PlayActivateSound();

            value.Lose(1);
            if (value.isEmpty)
                avatar.RemoveStatusEffect(this);
        }
    }
}
