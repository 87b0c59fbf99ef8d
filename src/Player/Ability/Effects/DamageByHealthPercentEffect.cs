/*
 * Deals each hit entity a share of that entity's own current health, so each target gets a
 * different amount. It works from impacts and from both area-of-effect events, which feed Damage
 * with their own entity collections.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class DamageByHealthPercentEffect : PlayerAbilityEffect, IProjectileImpact, IProjectileAoeOverlap,
        IProjectileAoeSpawn
    {
        /// <summary>
        /// The fraction of current health dealt. With 0.5, a target at 7 health takes 3, and a
        /// target at 1 health takes 0.
        /// </summary>
        public float percent = 0.5f;

        private async Task Damage(Projectile projectile, ImpactRecord impact, IEnumerable<Entity> hits)
        {
            // Entities are damaged in sequence, and each one's health is read just before it is
            // hit.
            foreach (var hit in hits)
            {
                var damage = UnityEngine.Mathf.FloorToInt(hit.health.amount * percent);
                await DealDamage(damage, projectile, impact, hit);
            }
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Damage(projectile, impact, impact.hitEntities);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await Damage(projectile, null, hitEntities);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await Damage(projectile, null, aoe.entities);
        }

        public override Variable GetVariable(string variableName)
        {
            switch (variableName)
            {
                case "percent":
                    // Reports the fraction as a whole percentage floored, so 0.5 gives 50. Only
                    // one argument is passed here, unlike the other effects.
                    return new Variable(UnityEngine.Mathf.FloorToInt(percent * 100));
                default:
                    return base.GetVariable(variableName);
            }
        }
    }
}
