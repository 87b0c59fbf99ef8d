/*
 * Four repeat modes; None is zero, so unset means None.
 */
namespace BeastBreaker.Player.Ability
{
    public enum ProjectileRepeatMode
    {
        None,
        Fixed,
        Actions,
        WeaponResource,
    }
}
