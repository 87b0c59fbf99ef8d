/*
 * Ability button view that also binds the combo display, passing null when the ability is not a
 * hammer.
 */
using BeastBreaker;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Player.Ability
{
	public class HammerAbilityView : PlayerAbilityView
	{
		public ResourceView comboView;

		public override void SetAbility(PlayerAbility ability)
		{
			base.SetAbility(ability);

			comboView.SetResource((ability as HammerAbility)?.combo);
		}
	}
}
