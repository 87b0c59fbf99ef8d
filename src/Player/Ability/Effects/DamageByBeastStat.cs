/*
 * Deals damage equal to a fixed modifier plus one of the beast's own stats plus the casting
 * avatar's strength. It reacts to a projectile impact, an overlap with an area of effect and the
 * spawn of an area of effect. Only the impact path passes an impact record, and the two area hooks
 * pass null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using BeastBreaker.Shared;

namespace BeastBreaker.Player.Ability.Effects
{
    public class DamageByBeastStat : PlayerAbilityEffect, IProjectileImpact, IProjectileAoeOverlap, IProjectileAoeSpawn
    {
        /// <summary>
        /// Picks which beast stat is read. A value outside the three handled cases adds nothing to
        /// modifier.
        /// </summary>
        public BeastStat stat;
        public int modifier;

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await DealDamage((int) GetVariable("damage"), projectile, impact, impact.hitEntities);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await DealDamage((int) GetVariable("damage"), projectile, null, hitEntities);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await DealDamage((int) GetVariable("damage"), projectile, null, aoe.entities);
        }

        public override Variable GetVariable(string variableName)
        {
            switch (variableName)
            {
                case "damage":
                    // Example: modifier 2, beast aggro 5 and avatar strength 1 give a first
                    // argument of 8 and a second of 7. The stat is cast to int before it is added.
                    var damage = modifier;
                    switch (stat)
                    {
                        case BeastStat.Strength:
                            damage += (int) FightManager.I.beast.stats.strength;
                            break;
                        case BeastStat.Defense:
                            damage += (int) FightManager.I.beast.stats.defense;
                            break;
                        case BeastStat.Aggro:
                            damage += (int) FightManager.I.beast.stats.aggro;
                            break;
                    }

                    return new Variable(damage + ability.targetAvatar.strength.value, damage);

                default:
                    return base.GetVariable(variableName);
            }
        }
    }
}
