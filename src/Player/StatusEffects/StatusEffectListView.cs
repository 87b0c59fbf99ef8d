/*
 * Mirrors an Avatar's visible status effects as pooled views. A view is added when an effect is
 * added and returned to the pool when that effect is removed. Temporary effects get no view.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Player.StatusEffects {
	public class StatusEffectListView : MonoBehaviour {
		public PrefabPool viewPool;

		private readonly List<StatusEffectView> views = new();
		private Avatar avatar;

		/// <summary>
		/// Subscribes to the given Avatar; the handlers are removed again only in OnDestroy.
		/// </summary>
		public void SetAvatar(Avatar avatar) {
			this.avatar = avatar;

			avatar.onStatusEffectAdded += OnStatusEffectAdded;
			avatar.onStatusEffectRemoved += OnStatusEffectRemoved;
		}

		private void OnDestroy() {
			// Skips unsubscribing when SetAvatar was never called.
			if (avatar == null) return;

			avatar.onStatusEffectAdded -= OnStatusEffectAdded;
			avatar.onStatusEffectRemoved -= OnStatusEffectRemoved;
		}

		private async Task OnStatusEffectAdded(StatusEffect statusEffect) {
			// Temporary effects are hidden in the UI, so they get no view.
			if (statusEffect.isTemporary) return;

			var view = viewPool.Spawn<StatusEffectView>();

			view.SetStatusEffect(statusEffect);

			views.Add(view);
		}

		private async Task OnStatusEffectRemoved(StatusEffect statusEffect) {
			var index = views.FindIndex(x => x.statusEffect == statusEffect);
			// Effects without a view, such as temporary ones, are ignored on removal.
			if (index == -1) return;

			viewPool.Despawn(views[index]);
			views.RemoveAt(index);
		}
	}
}
