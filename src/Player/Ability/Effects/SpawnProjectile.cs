/*
 * On impact, spawns new projectiles from this ability at the hit projectile's position and fires
 * each of them back opposite its pre-impact direction.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
    public class SpawnProjectile : PlayerAbilityEffect , IProjectileImpact
    {
        public PlayerAbilityProjectile projectileData;

        private async Task Spawn(Projectile projectile, Vector2 dir)
        {
            // Spawned projectiles are appended to the ability's list, and the return value is how
            // many were added.
            int count = ability.SpawnProjectiles(
                projectileData, projectile.transform.position);

            // Walks only the newly added tail of the list: with 2 existing and 3 spawned, the list
            // holds 5, so indices 4, 3 and 2.
            for (int i = ability.projectiles.Count - 1; i >= ability.projectiles.Count - count; i--)
            {
                var proj = ability.projectiles[i];
                proj.stepsRemaining = projectileData.baseSteps;
            
                // Negating the pre-impact direction sends the new projectiles back the way the
                // hitting one came.
                proj.Aim(-dir, ability);
                // Shots are queued on the avatar instead of awaited here.
                ability.targetAvatar.AddShootTask(proj.Shoot(ability.targetAvatar.entity, 1f));
            }
        }
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Spawn(projectile, impact.preImpactDir);
        }
    }
}
