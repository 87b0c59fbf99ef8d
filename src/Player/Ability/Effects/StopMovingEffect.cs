/*
 * Stops the projectile when it impacts, deals damage, spawns an area or overlaps one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class StopMovingEffect : PlayerAbilityEffect, IDealtDamage, IProjectileImpact,
        IProjectileAoeOverlap, IProjectileAoeSpawn
    {
        private async Task Stop(Projectile projectile)
        {
            // All four events share this stop call; changing it changes every event.
            projectile.Stop();
        }
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Stop(projectile);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Stop(projectile);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Stop(projectile);
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Stop(projectile);
        }
    }
}
