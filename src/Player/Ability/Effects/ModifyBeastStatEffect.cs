/*
 * Changes one of the beast's stats, strength, defense or aggro, whenever a wide range of ability
 * events fires: impact, dealt damage, area-of-effect spawn and overlap, every projectile step, and
 * the start and end of the ability. Each event calls Modify, which picks the stat resource, and
 * ApplyModification then either adds amount or scales by multiplier and floors. Since steps fire
 * repeatedly, one cast can apply the change many times.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using BeastBreaker.Resources;
using BeastBreaker.Shared;

namespace BeastBreaker.Player.Ability.Effects
{
    public class ModifyBeastStatEffect : PlayerAbilityEffect,
        IProjectileImpact,
        IDealtDamage,
        IProjectileAoeSpawn,
        IProjectileAoeOverlap,
        IProjectileTakeStep,
        IAbilityStart,
        IAbilityEnd
    {
        /// <summary>
        /// A stat outside the three handled cases is left unchanged.
        /// </summary>
        public BeastStat stat;
        public ModifyMode mode;

        /// <summary>
        /// Used only when mode is Fixed. It is added to the stat on each event, so with 1 and a
        /// projectile that takes 4 steps, the stat rises by 4 from the steps alone.
        /// </summary>
        [ShowIfEnum("mode", "Fixed")] public int amount = 1;

        /// <summary>
        /// Used only when mode is Multiplier. It is limited to 0 to 1, so repeated events only keep
        /// the stat level or lower it.
        /// </summary>
        [ShowIfEnum("mode", "Multiplier")]
        [UnityEngine.Range(0, 1)]
        public float multiplier = 1f;

        public enum ModifyMode
        {
            Fixed,
            Multiplier
        }

        private void Modify()
        {
            var beastStats = FightManager.I.beast.stats;
            switch (stat)
            {
                case BeastStat.Strength:
                    ApplyModification(beastStats.strength);
                    break;

                case BeastStat.Defense:
                    ApplyModification(beastStats.defense);
                    break;

                case BeastStat.Aggro:
                    ApplyModification(beastStats.aggro);
                    break;
            }
        }

        private void ApplyModification(Resource beastStat)
        {
            switch (mode)
            {
                case ModifyMode.Fixed:
                    // The new amount is set through SetAmount, not added directly, so the resource
                    // receives the absolute value.
                    beastStat.SetAmount(beastStat.amount + amount);
                    break;
                case ModifyMode.Multiplier:
                    // Floors after scaling, so the result shrinks each time: starting at 8 with
                    // 0.5, three events give 4, then 2, then 1, and a stat at 1 drops to 0.
                    beastStat.SetAmount(UnityEngine.Mathf.FloorToInt(beastStat.amount * multiplier));
                    break;
            }
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Modify();
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Modify();
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Modify();
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Modify();
        }

        public async Task OnProjectileTakeStep(Projectile projectile, int stepCount, MovePath path)
        {
            Modify();
        }

        public async Task OnAbilityStart()
        {
            Modify();
        }

        public async Task OnAbilityEnd()
        {
            Modify();
        }
    }
}
