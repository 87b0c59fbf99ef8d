/*
 * Passes when the impact hit the arena; with no projectile or no impact record it always passes.
 */
namespace BeastBreaker.Player.Ability.Conditions
{
    public class ImpactArenaCondition : PlayerAbilityEffectCondition
    {
        public override bool CheckCondition(CheckConditionData conditionData)
        {
            if (conditionData.projectile == null || conditionData.impact == null) return true;
            return conditionData.impact.didHitArena;
        }
    }
}
