/*
 * Briefly freezes the world on impact, on dealt damage and on area-of-effect spawn or overlap.
 * Each of these events calls World.Freeze on its own, so one shot that raises several of them
 * triggers several freezes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using Vo;

namespace BeastBreaker.Player.Ability.Effects
{
    public class FreezeFrameEffect : PlayerAbilityEffect,
        IDealtDamage,
        IProjectileImpact,
        IProjectileAoeOverlap,
        IProjectileAoeSpawn
    {
        /// <summary>
        /// The freeze length in seconds.
        /// </summary>
        public float duration = 0.1f;

        private void Freeze()
        {
            // A zero or negative duration turns the effect off, and World.Freeze is not called.
            if (duration <= 0f) return;

            World.Freeze(duration);
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Freeze();
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Freeze();
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Freeze();
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Freeze();
        }
    }
}
