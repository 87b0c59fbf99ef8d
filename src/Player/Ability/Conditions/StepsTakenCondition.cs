/*
 * Ability effect condition that compares how many steps the projectile has moved against a
 * threshold using the chosen operator. It passes when there is no projectile.
 */
namespace BeastBreaker.Player.Ability.Conditions
{
  public class StepsTakenCondition : PlayerAbilityEffectCondition
  {
    public PlayerAbilityEffectCondition.CompareOp comparison;
    public int threshold;

    public override bool CheckCondition(CheckConditionData conditionData)
    {
      if (conditionData.projectile == null)
        return true;

      return Compare(this.comparison, conditionData.projectile.stepsMoved, this.threshold);
    }
  }
}
