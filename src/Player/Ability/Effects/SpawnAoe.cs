/*
 * Flashes an area prefab at the projectile's current position. On impact it faces the direction
 * the projectile had before it hit. At ability start it uses the avatar's own projectile and its
 * move direction. When the move ends it uses the projectile's move direction.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
    public class SpawnAoe : PlayerAbilityEffect, IProjectileImpact, IAbilityStart, IProjectileEndMove
    {
        public AreaOfEffect aoePrefab;

        private async Task FlashAoe(Projectile projectile, Vector2 dir) =>
            await projectile.FlashAoe(aoePrefab, projectile.transform.position, dir);
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await FlashAoe(projectile, impact.preImpactDir);
        }

        public async Task OnAbilityStart()
        {
            await FlashAoe(ability.targetAvatar.projectile, ability.targetAvatar.projectile.moveDir);
        }

        public async Task OnProjectileEndMove(Projectile projectile, MovePath path)
        {
            await FlashAoe(projectile, projectile.moveDir);
        }
    }
}
