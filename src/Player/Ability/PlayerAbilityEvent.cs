/*
 * Groups an ability's effects under an event. The non-generic base is what PlayerAbility stores
 * and calls, and the generic subclass gathers the child components that implement T. Initialize
 * passes the ability down to each gathered effect. GetVariable searches those effects in order.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Player.Ability {
	public abstract class PlayerAbilityEvent : MonoBehaviour {
		public PlayerAbility ability { get; private set; }

		/// <summary>
		/// Used by PlayerAbilityEffect.IsParentValid to check that an effect implements the
		/// interface this event expects.
		/// </summary>
		public abstract Type eventInterfaceType { get; }

		public virtual void Initialize(PlayerAbility ability) {
			this.ability = ability;
		}

		public virtual void StartListeners() {}
		public virtual void StopListeners() {}

		public abstract Variable GetVariable(string variableName);

		public virtual void OnProjectileAdded(Projectile projectile) {
		}

		public virtual void OnProjectileRemoved(Projectile projectile) {
		}
	}

	public abstract class PlayerAbilityEvent<T> : PlayerAbilityEvent {
		protected T[] effects;

		public override Type eventInterfaceType => typeof(T);

		public override void Initialize(PlayerAbility ability) {
			base.Initialize(ability);

			// Collects components of type T on this object and its children; only those that are
			// also PlayerAbilityEffect get initialized or asked for variables.
			effects = GetComponentsInChildren<T>();

			foreach (var effect in effects) {
				if (effect is PlayerAbilityEffect concreteEffect) {
					concreteEffect.Initialize(this);
				}
			}
		}

		public override Variable GetVariable(string variableName) {
			foreach (var effect in effects) {
				if (effect is PlayerAbilityEffect concreteEffect) {
					var effectVar = concreteEffect.GetVariable(variableName);
					// The first effect that returns something other than -1 supplies the value;
					// otherwise -1 means not found.
					if ((int) effectVar != -1)
						return effectVar;
				}
			}

			return (Variable) (-1);
		}
	}
}
