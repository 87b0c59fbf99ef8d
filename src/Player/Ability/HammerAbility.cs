/*
 * Hammer ability that keeps a combo resource, recreated on Initialize, and turns it into extra
 * movement steps; it also exposes combo and extra steps as named variables and reads the avatar's
 * actions as its weapon resource.
 */
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Player.Ability
{
	public class HammerAbility : PlayerAbility
	{
		[Header("Hammer")]
		[Tooltip("Gives X extra steps to move range per Inertia")]
		public int extraStepsMultiplier;

		public Resource combo { get; set; }

		public override void Initialize(GameObject targetObject)
		{
			base.Initialize(targetObject);

			combo = new Resource(0, 5);
		}

		protected override Variable GetVariable(string variableName)
		{
			switch (variableName)
			{
				case "combo":
					return new Variable((int) combo, 0);
				case "extraSteps":
					return new Variable((int) combo * extraStepsMultiplier, 0);
				default:
					return base.GetVariable(variableName);
			}
		}

		public override Variable GetSteps()
		{
			Variable variable = base.GetSteps();

			// The bonus is added only when there are already steps; e.g. 5 base steps, combo 3 and
			// multiplier 2 give 11, while 0 base steps stays 0.
			if (variable.value > 0)
				variable.value += (int) combo * extraStepsMultiplier;

			return variable;
		}

		protected override int GetWeaponResourceCount()
		{
			return (int) targetAvatar.actions;
		}
	}
}
