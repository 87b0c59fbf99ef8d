/*
 * Passes when the target avatar's block, truncated to an int, compares to threshold by the chosen
 * operator; with no projectile in the check data it always passes.
 */
using BeastBreaker.Arenas;

namespace BeastBreaker.Player.Ability.Conditions
{
    public class BlockAmountCondition : PlayerAbilityEffectCondition
    {
        public CompareOp comparison;
        public int threshold;

        public override bool CheckCondition(CheckConditionData conditionData)
        {
            if (conditionData.projectile == null) return true;
            
            return Compare(comparison, (int) conditionData.ability.targetAvatar.entity.block, threshold);
        }
    }
}
