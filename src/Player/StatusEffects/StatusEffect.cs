/*
 * Provides the base for status effects on an Avatar, each counted by a Resource value. Initialize
 * stores the Avatar, sets the starting value and starts the subclass's listeners. Destroying the
 * component stops them again. When the same kind of effect is added again, OnDuplicateAdded merges
 * the new amount according to duplicateBehavior. Subclasses play triggerSound when they activate.
 */
using BeastBreaker.Resources;
using FMODUnity;
using UnityEngine;

namespace BeastBreaker.Player.StatusEffects {
	public abstract class StatusEffect : MonoBehaviour {
		public enum DuplicateBehavior {
			Reset,
			Add,
		}

		public enum EffectType {
			Positive,
			Negative,
		}

		[Tooltip("How the status effect's value changes when a status effect of the same type is added")]
		public DuplicateBehavior duplicateBehavior = DuplicateBehavior.Reset;
		[Tooltip("Some status effects like Protection will prevent a Negative status from being added")]
		public EffectType effectType = EffectType.Positive;
		[Tooltip("Temporary status effects are hidden in the UI and are automatically removed after the player's current ability ends")]
		public bool isTemporary = false;
		public string displayName;
		public Sprite icon;

		[EventRef]
		public string triggerSound;

		/// <summary>
		/// Set only in Initialize; the subclass listener methods dereference it.
		/// </summary>
		protected Avatar avatar;

		public Resource value { get; private set; }

		//--------------------------------------
		// Setup
		//--------------------------------------

		protected abstract void StartListeners();
		protected abstract void StopListeners();

		public void Initialize(Avatar avatar, int initialValue) {
			this.avatar = avatar;

			value = new Resource(initialValue, -1);

			// Listeners start only after the Avatar and value are set, because subclass handlers
			// use both.
			StartListeners();
		}

		private void OnDestroy() {
			StopListeners();
		}

		//--------------------------------------
		// Actions
		//--------------------------------------

		public void OnDuplicateAdded(int value) {
			switch (duplicateBehavior) {
				case DuplicateBehavior.Reset:
					// Reset keeps the larger amount: with a current 2, adding 3 gives 3, while
					// adding 1 leaves 2.
					if (value > (int) this.value)
						this.value.SetAmount(value);
					break;

				case DuplicateBehavior.Add:
					// Add sums the amounts: 2 plus 3 gives 5.
					this.value.Gain(value);
					break;
			}
		}

		protected void PlayActivateSound() {
			// No sound plays when no event path is set.
			if (!string.IsNullOrEmpty(triggerSound))
				RuntimeManager.PlayOneShot(triggerSound);
		}
	}
}
