/*
 * Heals the casting avatar's own entity by a flat healthGain when the ability starts and on each
 * projectile impact. The amount does not scale with how many entities the impact hit.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    /// <summary>
    /// Heals the casting avatar, not the entity that was hit.
    /// </summary>
    public class GainHealthEffect : PlayerAbilityEffect, IProjectileImpact, IAbilityStart
    {
        public int healthGain = 1;

        private async Task Heal(Entity target)
        {
            target.health.Gain(healthGain);
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Heal(ability.targetAvatar.entity);
        }

        public async Task OnAbilityStart()
        {
            await Heal(ability.targetAvatar.entity);
        }
    }
}
