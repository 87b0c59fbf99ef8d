/*
 * Deals damage equal to the hammer ability's current combo on impact and on both area-of-effect
 * events. No strength or base amount is added.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class HammerComboDamageEffect : PlayerAbilityEffect, IProjectileImpact, IProjectileAoeOverlap,
        IProjectileAoeSpawn
    {
        /// <summary>
        /// Read again on every use, so each hook sees the combo as it stands then. The value is
        /// cast to int, and it only works when the ability can be viewed as a HammerAbility.
        /// </summary>
        private int damage => (int) ability.As<HammerAbility>().combo;

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await DealDamage(damage, projectile, impact, impact.hitEntities);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await DealDamage(damage, projectile, null, hitEntities);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await DealDamage(damage, projectile, null, aoe.entities);
        }
    }
}
