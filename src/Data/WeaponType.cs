/*
 * Weapon kinds; member order fixes each one's underlying integer value.
 */
namespace BeastBreaker.Data
{
    public enum WeaponType
    {
        Sword,
        Bow,
        Hammer,
        Dagger,
        Spellbook,
    }
}
