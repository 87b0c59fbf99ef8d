/*
 * Drops loot pickups at each projectile impact point, passing the count, angle and distance ranges
 * on to the pickup dropper.
 */
using System.Threading.Tasks;
using BeastBreaker.Pickups;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;
using Vo;

namespace BeastBreaker.Player.Ability.Effects
{
    public class ScavengeEffect : PlayerAbilityEffect , IProjectileImpact
    {
        public GameObject lootPrefab;

        /// <summary>
        /// Defaults give exactly one pickup, thrown at any angle in a full circle and landing 100
        /// to 200 units away.
        /// </summary>
        public IntRange amount = new(1, 1);
        public FloatRange angleRandomize = new(0, 360);
        public FloatRange scatterDistance = new(100, 200);

        private async Task SpawnLoot(Vector2 position)
        {
            PickupDropper.SpawnPickups(lootPrefab, position,
                amount, angleRandomize, scatterDistance);
        }
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await SpawnLoot(impact.pos);
        }
    }
}
