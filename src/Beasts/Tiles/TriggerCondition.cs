/*
 * Five trigger conditions; None is zero, the default value.
 */
namespace BeastBreaker.Beasts.Tiles
{
    public enum TriggerCondition
    {
        None,
        OnImpact,
        OnAttack,
        OnDamage,
        OnDeath,
    }
}
