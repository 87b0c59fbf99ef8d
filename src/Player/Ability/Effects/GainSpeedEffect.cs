/*
 * Speeds up the projectile that raised the event by speedIncrease on each step, impact, dealt
 * damage and area-of-effect spawn or overlap. Gains add up over a projectile's life: with 1, a
 * projectile that takes 5 steps has gained 5 speed before it lands.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class GainSpeedEffect : PlayerAbilityEffect,
        IProjectileTakeStep,
        IProjectileImpact,
        IDealtDamage,
        IProjectileAoeSpawn,
        IProjectileAoeOverlap
    {
        public int speedIncrease = 1;

        private void Gain(Projectile projectile)
        {
            // The change is made to the projectile itself, not to the avatar, so it only affects
            // that shot.
            projectile.speed.Gain(speedIncrease);
        }

        public async Task OnProjectileTakeStep(Projectile projectile, int stepCount, MovePath path)
        {
            Gain(projectile);
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Gain(projectile);
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Gain(projectile);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Gain(projectile);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Gain(projectile);
        }
    }
}
