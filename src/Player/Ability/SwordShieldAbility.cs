/*
 * Sword-and-shield ability whose weapon resource count is the avatar's action count.
 */
namespace BeastBreaker.Player.Ability
{
	public class SwordShieldAbility : PlayerAbility
	{
		protected override int GetWeaponResourceCount()
		{
			return (int) targetAvatar.actions;
		}
	}
}
