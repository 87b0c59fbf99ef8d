/*
 * Passes when the impact could do no damage and did not hit the arena; with no projectile or
 * impact it always passes.
 */
namespace BeastBreaker.Player.Ability.Conditions
{
    public class ImpactNonDamageableCondition : PlayerAbilityEffectCondition
    {
        public override bool CheckCondition(CheckConditionData conditionData)
        {
            if (conditionData.projectile == null || conditionData.impact == null) return true;
            return !conditionData.impact.canDoDamage && !conditionData.impact.didHitArena;
        }
    }
}
