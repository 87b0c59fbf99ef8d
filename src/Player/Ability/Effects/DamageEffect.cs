/*
 * Deals a flat damage amount, baseDamage plus the casting avatar's strength, to whatever the
 * projectile hits directly or through an area of effect. Every hook reads the amount through
 * GetVariable("damage"), so the strength is the value at the time of the hit.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class DamageEffect : PlayerAbilityEffect, IProjectileImpact, IProjectileAoeOverlap, IProjectileAoeSpawn
    {
        public int baseDamage = 1;

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await DealDamage((int) GetVariable("damage"), projectile, impact, impact.hitEntities);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await DealDamage((int) GetVariable("damage"), projectile, null, hitEntities);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await DealDamage((int) GetVariable("damage"), projectile, null, aoe.entities);
        }

        public override Variable GetVariable(string variableName)
        {
            switch (variableName)
            {
                case "damage":
                    // Example: baseDamage 1 and strength 2 give a first argument of 3, and the
                    // second argument stays at 1.
                    return new Variable(baseDamage + ability.targetAvatar.strength.value, baseDamage);

                default:
                    return base.GetVariable(variableName);
            }
        }
    }
}
