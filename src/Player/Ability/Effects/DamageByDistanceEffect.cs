/*
 * Deals damage that grows with how far the projectile has travelled, one point per stepsPerDamage
 * steps, on impact and on both area-of-effect events. Unlike the other damage effects here, it
 * does not add the avatar's strength.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class DamageByDistanceEffect : PlayerAbilityEffect, IProjectileImpact, IProjectileAoeOverlap, IProjectileAoeSpawn
    {
        /// <summary>
        /// The number of steps needed for each point of damage. With 3, a projectile that has moved
        /// 7 steps deals 2 damage, and one that has moved 0 to 2 steps deals 0.
        /// </summary>
        public int stepsPerDamage = 3;

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await DealDamage(CalcDamage(projectile), projectile, impact, impact.hitEntities);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await DealDamage(CalcDamage(projectile), projectile, null, hitEntities);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await DealDamage(CalcDamage(projectile), projectile, null, aoe.entities);
        }

        private int CalcDamage(Projectile projectile)
        {
            // The amount is floored, so partial progress toward the next point counts for nothing.
            return UnityEngine.Mathf.FloorToInt(projectile.stepsMoved / stepsPerDamage);
        }

        /// <summary>
        /// Exposes only the step divisor, not the damage, because the damage depends on a
        /// projectile that GetVariable does not receive.
        /// </summary>
        public override Variable GetVariable(string variableName)
        {
            switch (variableName)
            {
                case "stepsPerDamage":
                    return new Variable(stepsPerDamage, stepsPerDamage);
                default:
                    return base.GetVariable(variableName);
            }
        }
    }
}
