/*
 * Ability effect condition that passes when the projectile has the configured tag, and passes by
 * default when there is no projectile.
 */
namespace BeastBreaker.Player.Ability.Conditions
{
  public class ProjectileTag : PlayerAbilityEffectCondition
  {
    [GameObjectTag]
    public string tag;

    public override bool CheckCondition(CheckConditionData conditionData)
    {
      if (conditionData.projectile == null)
        return true;

      return conditionData.projectile.CompareTag(this.tag);
    }
  }
}
