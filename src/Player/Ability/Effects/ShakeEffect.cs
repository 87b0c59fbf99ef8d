/*
 * Shakes the world camera each time the projectile ends its move, deals damage, impacts, spawns an
 * area or overlaps one. It passes the same shake definition and magnitude on every event, so an
 * ability that fires several of these events shakes once for each.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;
using Vo;

namespace BeastBreaker.Player.Ability.Effects
{
    public class ShakeEffect : PlayerAbilityEffect, IProjectileEndMove, IDealtDamage, IProjectileImpact, IProjectileAoeSpawn, IProjectileAoeOverlap
    {
        public ShakeDefinition shake;
        /// <summary>
        /// Passed to the shaker alongside the definition.
        /// </summary>
        public float magnitude = 1f;

        private void Shake() => 
            WorldCamera.I.shaker.Shake(shake, magnitude);
        
        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Shake();
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Shake();
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Shake();
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Shake();
        }

        public async Task OnProjectileEndMove(Projectile projectile, MovePath path)
        {
            Shake();
        }
    }
}
