/*
 * Three movement types; Player is first, so the default is Player, not None.
 */
namespace BeastBreaker.Player.Ability
{
    public enum AbilityMovementType
    {
        Player,
        Projectile,
        None,
    }
}
