/*
 * Passes when the projectile's move path has bounced a number of times that compares to threshold
 * by the chosen operator; with no projectile it always passes.
 */
using BeastBreaker.Arenas;

namespace BeastBreaker.Player.Ability.Conditions
{
    public class BounceCountCondition : PlayerAbilityEffectCondition
    {
        public CompareOp comparison;
        public int threshold;

        public override bool CheckCondition(CheckConditionData conditionData)
        {
            if (conditionData.projectile == null) return true;
            
            return Compare(comparison, conditionData.projectile.movePath.bounceCount, threshold);
        }
    }
}
