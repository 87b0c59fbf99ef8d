/*
 * Passes when any entity hit by the impact is a beast core; with no projectile or no impact record
 * it always passes.
 */
using System.Linq;

namespace BeastBreaker.Player.Ability.Conditions
{
    public class ImpactCoreCondition : PlayerAbilityEffectCondition
    {
        public override bool CheckCondition(CheckConditionData conditionData)
        {
            if (conditionData.projectile == null || conditionData.impact == null) return true;
            return conditionData.impact.hitEntities.Any(x=>x.isBeastCore);
        }
    }
}
