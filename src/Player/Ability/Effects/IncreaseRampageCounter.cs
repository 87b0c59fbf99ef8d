/*
 * Adds a fixed amount to the fight manager's flee resource on impact, on dealt damage, on
 * area-of-effect spawn or overlap and at the start of the ability. The number of entities hit does
 * not change the amount, and a single shot can raise several of these events.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class IncreaseRampageCounter : PlayerAbilityEffect, IProjectileImpact, IDealtDamage,
        IProjectileAoeOverlap,
        IProjectileAoeSpawn,
        IAbilityStart
    {
        /// <summary>
        /// The amount added per event. With 1, a cast whose projectile impacts and deals damage
        /// adds 3, counting the ability start.
        /// </summary>
        public int amount = 1;

        private async Task Increase()
        {
            FightManager.I.flee.Gain(amount);
        }
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Increase();
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await Increase();
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            await Increase();
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await Increase();
        }

        public async Task OnAbilityStart()
        {
            await Increase();
        }
    }
}
