/*
 * Gathers the tiles hit by a projectile, along with every tile adjacent to them from the beast's
 * adjacency matrix, and damages each living entity on those tiles one at a time. The hit amount
 * comes from GetVariable("damage"), which adds the avatar's strength to either a fixed base or a
 * base plus the hammer combo. OnProjectileImpact is the only hook, and it defers to the private
 * Damage routine.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityAsync;

namespace BeastBreaker.Player.Ability.Effects
{
    public class DamageAdjacentTilesEffect : PlayerAbilityEffect, IProjectileImpact
    {
        /// <summary>
        /// Selects how GetVariable builds the base amount before the avatar's strength is added.
        /// </summary>
        public enum DamageType
        {
            Fixed,
            HammerCombo
        }

        public DamageType damageType = DamageType.Fixed;
        public int baseDamage = 1;
        /// <summary>
        /// The pause in seconds after each damaged entity, so hits land one after another rather
        /// than all at once.
        /// </summary>
        public float pauseBetweenHits = 0.1f;

        private async Task Damage(Projectile projectile, ImpactRecord impact)
        {
            // Damage is computed once, before any hit, so combo or strength changes caused by
            // these hits do not alter the rest of the sweep.
            int damage = (int) GetVariable("damage");
            TileAdjacencyMatrix matrix = FightManager.I.beast.GetComponent<TileAdjacencyMatrix>();

            var targetTiles = new List<Tile>();
            foreach (Entity entity in impact.hitEntities)
            {
                var tile = entity.GetComponent<Tile>();
                if (tile != null) targetTiles.Add(tile);
            }

            if (targetTiles.Count > 0)
            {
                // A set, so a tile that is both hit and adjacent to another hit tile, or adjacent
                // to two hit tiles, is damaged only once. Hit tiles are added as well as their
                // neighbours. Hits follow the set's enumeration order, which is not a defined
                // order.
                var adjacentTilesToDamage = new HashSet<Tile>();
                foreach (Tile tile in targetTiles)
                {
                    adjacentTilesToDamage.Add(tile);
                    List<Tile> adjacentTiles = matrix.GetAdjacentTiles(tile);
                    foreach (Tile adjacent in adjacentTiles)
                    {
                        adjacentTilesToDamage.Add(adjacent);
                    }
                }

                foreach (Tile tile in adjacentTilesToDamage)
                {
                    var entity = tile.GetComponent<Entity>();
                    // Tiles with no entity, or with a dead one, are skipped without any pause.
                    if (entity != null && entity.isAlive)
                    {
                        // Each hit is awaited and then followed by the pause, including after the
                        // last hit.
                        await DealDamage(damage, projectile, impact, entity);
                        await Await.Seconds(pauseBetweenHits).ConfigureAwait(this);
                    }
                }
            }
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Damage(projectile, impact);
        }

        /// <summary>
        /// Example with HammerCombo: baseDamage 1, a combo that casts to 2 and strength 3 give a
        /// first argument of 6, while the second argument stays at baseDamage 1.
        /// </summary>
        public override Variable GetVariable(string variableName)
        {
            var damage = damageType == DamageType.Fixed
                ? baseDamage
                : baseDamage + (int) (ability.As<HammerAbility>().combo);

            switch (variableName)
            {
                case "damage":
                {
                    return new Variable(damage + ability.targetAvatar.strength.value, baseDamage);
                }

                default:
                    return base.GetVariable(variableName);
            }
        }
    }
}
