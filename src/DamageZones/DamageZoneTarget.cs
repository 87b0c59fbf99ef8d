/*
 * Five damage zone targets; None is zero, the default.
 */
namespace BeastBreaker.DamageZones
{
    public enum DamageZoneTarget
    {
        None,
        AvatarsOnly,
        ProjectilesOnly,
        AvatarsAndProjectiles,
        AllEntities,
    }
}
