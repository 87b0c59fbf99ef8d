/*
 * Essence that, once per ability use, spawns an area prefab at the projectile, aimed along its
 * move direction, and damages each entity the area reports, crediting the avatar's entity.
 * didExplode blocks later Apply calls until OnAbilityStart clears it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using UnityEngine;

namespace BeastBreaker.Battle.Essences
{
    public class ExplosiveEssence : Essence
    {
        [SerializeField] private AreaOfEffect aoePrefab;
        [SerializeField] private int damage;
        
        private bool didExplode = false;

        public override async Task Apply(Projectile projectile, Entity entity)
        {
            if (didExplode) return;
            didExplode = true;

            var aoe = Instantiate(aoePrefab);
            aoe.transform.position = projectile.transform.position;
            aoe.transform.up = projectile.moveDir;
            // Subscribed before FlashAndDie is awaited, so overlaps reported during the flash
            // reach OnAoeOverlap.
            aoe.onAddEntities += OnAoeOverlap;
            
            await aoe.FlashAndDie().ConfigureAwait(this);
        }

        private void OnAoeOverlap(List<Entity> hitEntities)
        {
            foreach (var entity in hitEntities)
            {
                entity.Damage(damage, this.avatar.entity);
            }
        }

        protected override Task OnAbilityStart(PlayerAbility ability)
        {
            didExplode = false;
            return base.OnAbilityStart(ability);
        }
    }
}
