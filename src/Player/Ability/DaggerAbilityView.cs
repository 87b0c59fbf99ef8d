/*
 * Ability button view that shows and binds a counter only for dagger abilities that have a count;
 * for any other ability, or an uncounted dagger, the counter container is hidden.
 */
using BeastBreaker;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Player.Ability
{
	public class DaggerAbilityView : PlayerAbilityView
	{
		public GameObject countContainer;
		public ResourceView countView;

		public override void SetAbility(PlayerAbility ability)
		{
			base.SetAbility(ability);

			if (ability is DaggerAbility daggerAbility)
			{
				countContainer.SetActive(daggerAbility.hasCount);

				if (daggerAbility.hasCount)
					countView.SetResource(daggerAbility.count);
			}
			else
			{
				countContainer.SetActive(false);
			}
		}
	}
}
