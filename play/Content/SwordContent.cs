/*
 * Builds the sword and shield's four abilities, each moving the avatar itself for a set number of
 * steps, and stores them as one Equipment asset. Costs are 0 for Slash and Shield Bash, 10 for
 * Blood Rush and 20 for Execute. Every effect is attached to its ability's start or impact event.
 * It reads AvatarContent.shake, so the avatar content has to exist first.
 */
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.Ability.Conditions;
using BeastBreaker.Player.Ability.Effects;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Player.StatusEffects;
using UnityEngine;
using static Play.ItemContent;
using CompareOp = BeastBreaker.Player.Ability.PlayerAbilityEffectCondition.CompareOp;

namespace Play
{
    /// <summary>
    /// The sword and shield: the avatar itself runs into the beast; each ability spends one of the
    /// turn's actions and its charge cost.
    /// </summary>
    public static class SwordContent
    {
        public static Equipment[] equipment;

        public static void Build()
        {
            const AbilityMovementType run = AbilityMovementType.Player;
            var slash = Ability<SwordShieldAbility>("Slash", "Run 5 steps: 1 damage and 5 charge per hit.", 0, run, Shot(null, 5, true));
            GameObject impact = On<ProjectileImpactEvent>(slash);
            Do<DamageEffect>(impact);
            Do<GainChargeEffect>(impact, g => g.amount = 5);
            Do<PlaySoundEffect>(impact, s => s.eventPath = "event:/Sword/Slash");
            Do<ApplyEssenceEffect>(impact);

            var bash = Ability<SwordShieldAbility>("Shield Bash", "Gain 2 block, run 3 steps: while you hold block, a hit spends 1 of it for 2 damage. A wall gives +1 action.", 0, run, Shot(null, 3, true));
            Do<GainBlockEffect>(On<AbilityStartEvent>(bash), g => g.amount = 2);
            impact = On<ProjectileImpactEvent>(bash);
            // BlockAmountCondition needs its comparison set, so it is added to the effect's object
            // after Do returns rather than passed as a bare condition type.
            Do<DamageEffect>(impact, d => d.baseDamage = 2).gameObject.Add<BlockAmountCondition>(c => c.comparison = CompareOp.Greater);
            Do<ConsumeBlockEffect>(impact);
            // Extra actions come only when the impact is on the arena. The other impact effects
            // here have no condition.
            Do<GainActionsEffect>(impact, null, typeof(ImpactArenaCondition));
            Do<ShakeEffect>(impact, s => s.shake = AvatarContent.shake);
            Do<FreezeFrameEffect>(impact);

            var rush = Ability<SwordShieldAbility>("Blood Rush", "Lose 1 health (block does not stop it) for +2 strength during this run of 6 steps: 1 damage per hit.", 10, run, Shot(null, 6, true));
            rush.abilityData.impactDescription = "+2 |S:Strength| per hit";
            GameObject start = On<AbilityStartEvent>(rush);
            Do<LoseHealthEffect>(start, l => l.ignoreBlock = true);
            // A temporary strength status applied at the start with value 2, which gives the run
            // its +2 strength. Play.Build is spelled out because Build here names this class's own
            // method.
            var rushStrength = Play.Build.Prefab("RushStrength").Add<IncreaseStrengthStatus>(s => { s.displayName = "Blood Rush"; s.isTemporary = true; });
            Do<ApplyPlayerStatusEffect>(start, a => { a.statusEffectPrefab = rushStrength; a.value = 2; });
            Do<DamageEffect>(On<ProjectileImpactEvent>(rush));

            var execute = Ability<SwordShieldAbility>("Execute", "Heal 1, run 4 steps: a hit takes half the part's health; after 2 steps it also builds 2 stun.", 20, run, Shot(null, 4, true));
            execute.abilityData.impactDescription = "Hits as a |P:Slash| does";
            Do<GainHealthEffect>(On<AbilityStartEvent>(execute));
            impact = On<ProjectileImpactEvent>(execute);
            Do<DamageByHealthPercentEffect>(impact);
            // The stun buildup sits on its own child, gated by StepsTakenCondition at 2 or more
            // steps, so only hits from the second step on build stun.
            Do<BuildupConditionEffect>(impact, b => { b.conditionType = BeastConditionType.Stun; b.buildupAmountFixed = 2; })
                .gameObject.Add<StepsTakenCondition>(c => { c.comparison = CompareOp.GreaterOrEqual; c.threshold = 2; });

            equipment = new[] { Equipment(WeaponType.Sword, slash, bash, rush, execute) };
        }
    }
}
