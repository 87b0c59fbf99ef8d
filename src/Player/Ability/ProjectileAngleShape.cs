/*
 * Three angle shapes; None is zero, the default.
 */
namespace BeastBreaker.Player.Ability
{
    public enum ProjectileAngleShape
    {
        None,
        Cone,
        Circle,
    }
}
