/*
 * Cancels one randomly chosen active beast attack whenever a projectile impacts or an area of
 * effect spawns or overlaps. The projectile and the entities hit play no part in this. Each event
 * cancels at most one attack.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using Vo;

namespace BeastBreaker.Player.Ability.Effects
{
    public class DistractBeastEffect : PlayerAbilityEffect, IProjectileImpact, IProjectileAoeOverlap, IProjectileAoeSpawn
    {
        private async Task Distract()
        {
            // Only active attacks are candidates, and the array is built fresh on each call, so an
            // attack cancelled earlier is not picked again if it is no longer active.
            var attacks = FightManager.I.beast.GetAllAttacks().Where(x => x.isActive).ToArray();

            // With no active attack, the event does nothing.
            if (attacks.Length == 0) return;

            var randomAttack = attacks.PickRandom();

            randomAttack.Cancel();
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Distract();
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await Distract();
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await Distract();
        }
    }
}
