/*
 * Gives a spawned trigon area its corner points. The target avatar's position comes first, then
 * each of the ability's projectiles in list order, so two projectiles give three points.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Battle;
using BeastBreaker.Player.Ability.Events;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
    public class SetupTrigonEffect : PlayerAbilityEffect, IProjectileAoeSpawn
    {
        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            // With fewer than two projectiles there would be fewer than three points, so the area
            // is left without points.
            if (ability.projectiles.Count < 2)
            {
                Debug.LogError("Unable to setup trigon because there are less than 2 projectiles");
                return;
            }
            
            var trigon = aoe.GetComponent<TrigonAreaOfEffect>();

            var points = new List<Vector3>
            {
                ability.targetAvatar.transform.position
            };

            foreach (var abilityProjectile in ability.projectiles)
            {
                points.Add(abilityProjectile.transform.position);
            }
            
            trigon.SetPoints(points);
        }
    }
}
