/*
 * Spawns a particle prefab on damage, impact, area spawn, area overlap and ability start.
 * Impact-based events place it at the impact point, turned to the surface normal angle. The other
 * events use the projectile's or avatar's position with an angle of 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;
using Vo;

namespace BeastBreaker.Player.Ability.Effects
{
    public class SpawnParticlesEffect : PlayerAbilityEffect, IDealtDamage, IProjectileImpact, IProjectileAoeSpawn, IProjectileAoeOverlap, IAbilityStart
    {
        public GameObject particles;
        
        private void Spawn(Vector3 position, float normalAngle)
        {
            // The 2D angle becomes a rotation through the helper, so angle 0 gives the prefab's
            // unrotated facing.
            Object.Instantiate(particles, position, VoHelp2D.GetQuaternion(normalAngle));
        }
        
        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Spawn(impact.pos, impact.normalAngle);
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Spawn(impact.pos, impact.normalAngle);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Spawn(projectile.transform.position, 0);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Spawn(projectile.transform.position, 0);
        }

        public async Task OnAbilityStart()
        {
            Spawn(ability.targetAvatar.transform.position, 0);
        }
    }
}
