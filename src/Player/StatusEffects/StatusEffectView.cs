/*
 * Shows one status effect's icon and binds its value to a ResourceView.
 */
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Player.StatusEffects {
	public class StatusEffectView : MonoBehaviour {
		public StatusEffect statusEffect { get; private set; }

		public Image icon;
		public ResourceView valueView;

		public void SetStatusEffect(StatusEffect statusEffect) {
			this.statusEffect = statusEffect;

			icon.sprite = statusEffect.icon;
			// Binds the view to the effect's value Resource.
			valueView.SetResource(statusEffect.value);
		}
	}
}
