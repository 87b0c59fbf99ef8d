/*
 * Bow ability whose ammo cost is either a fixed inspector value or all of the avatar's current
 * ammo, and whose weapon resource count is read from the avatar's ammo.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Player.Ability
{
	public class BowAbility : PlayerAbility
	{
		[Header("Bow")]
		public AmmoCostType ammoCostType = AmmoCostType.Fixed;
		[ShowIfEnum("ammoCostType", new[] { "Fixed" })]
		public int baseAmmoCost;

		public enum AmmoCostType
		{
			Fixed,
			All
		}

		public int ammoCost => GetAmmoCost();

		public int GetAmmoCost()
		{
			switch (ammoCostType)
			{
				case AmmoCostType.Fixed:
					return baseAmmoCost;
				case AmmoCostType.All:
					// Spends all ammo but never reports a cost below 1; e.g. 0 ammo still costs 1,
					// and 7 ammo costs 7.
					return Math.Max(1, (int) targetAvatar.ammo);
			}

			return 0;
		}

		protected override int GetWeaponResourceCount()
		{
			return (int) targetAvatar.ammo;
		}
	}
}
