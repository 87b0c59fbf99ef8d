/*
 * On impact with a beast tile, damages adjacent tiles one at a time, one point each, with a sound
 * and a pause per tile. It stops after maxDamage tiles.
 */
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Battle;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Pickups;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityAsync;
using UnityEngine;
using Vo;

namespace BeastBreaker.Player.Ability.Effects
{
    public class ShatterEffect : PlayerAbilityEffect, IProjectileImpact
    {
        [FMODUnity.EventRef]
        public string shatterSound;
        
        private const int DamagePerTile = 1;

        /// <summary>
        /// Caps the number of tiles hit; with 5 and a pause of 0.1 s, at most 5 tiles take 1 damage
        /// each over about 0.5 s.
        /// </summary>
        public int maxDamage = 5;
        public float pauseBetweenHits = 0.1f;
        
        [Tooltip("If you want this to affect other tiles like cores, turn this off")]
        public bool onlyScales = true;
        
        private async Task Damage(Projectile projectile, ImpactRecord impact)
        {
            // Only the first hit entity counts; if it has no Tile the result is null even when
            // later entities have one.
            var tile = impact.hitEntities.Select(x => x.GetComponent<Tile>())
                .FirstOrDefault();

            if (tile == null) return;
            // With onlyScales on, an impact on a non-scale tile such as a core does nothing.
            if (onlyScales && tile.GetComponent<BeastScale>() == null) return;

            int remainingDamage = maxDamage;

            // The search is given maxDamage and the non-scale filter as well, so its size and
            // filtering happen before the loop.
            foreach (var adjacentTile in BeastUtil.GetAdjacentTiles(FightManager.I.beast, tile, maxDamage, FilterNonScales))
            {
                FMODUnity.RuntimeManager.PlayOneShot(shatterSound);
                
                await DealDamage(DamagePerTile, projectile, impact, adjacentTile.GetComponent<Entity>());

                await Await.Seconds(pauseBetweenHits).ConfigureAwait(this);
                
                // The counter ends the loop early when the search returns more tiles than
                // maxDamage.
                remainingDamage--;
                if (remainingDamage <= 0) break;
            }
        }

        /// <summary>
        /// Only returns true when onlyScales is on and the tile has no BeastScale; with it off, no
        /// tile is filtered.
        /// </summary>
        private bool FilterNonScales(Tile tile) => onlyScales && tile.GetComponent<BeastScale>() == null;
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Damage(projectile, impact);
        }

        public override Variable GetVariable(string variableName)
        {
            switch (variableName)
            {
                case "maxDamage":
                    // Shows maxDamage as both values of the variable; other names fall back to the
                    // base effect.
                    return new Variable(maxDamage, maxDamage);
                default:
                    return base.GetVariable(variableName);
            }
        }
    }
}
