/*
 * Six AttackTarget values; None is zero, so an unset field reads as None, not Default.
 */
namespace BeastBreaker
{
    public enum AttackTarget
    {
        None,
        Default,
        BeastCore,
        BeastScale,
        BeastBreakable,
        Avatar,
    }
}
