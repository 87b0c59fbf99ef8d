/*
 * Ability tied to a Consumable found on a parent object; it reports no weapon resource, and after
 * the base end handling runs the consumable loses one use.
 */
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Player.Ability;

namespace BeastBreaker.Player.Ability
{
	public class ConsumableAbility : PlayerAbility
	{
		private Consumable consumable;

		private void Awake()
		{
			consumable = GetComponentInParent<Consumable>();
		}

		protected override int GetWeaponResourceCount()
		{
			return 0;
		}

		protected override void OnAvatarAbilityEnd(PlayerAbility ability)
		{
			base.OnAvatarAbilityEnd(ability);

			consumable.uses.Lose(1);
		}
	}
}
