/*
 * Defines the base component for a player ability: it spawns and tracks projectiles, routes their
 * impacts, and reports damage through an awaited callback. Initialize must run before
 * StartListeners, because it resolves the target Avatar and collects the child PlayerAbilityEvent
 * components. From then on the Avatar's ready, unready, start and end callbacks drive the work.
 * Ready spawns projectiles or applies area data. Unready undoes that and discards spawned
 * projectiles. Start and end adjust the Avatar's own projectile when the ability moves the player.
 * Subclasses supply the weapon-resource count and may add per-projectile setup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Data;
using BeastBreaker.Records;
using BeastBreaker.Resources;
using BeastBreaker.UI;
using UnityEngine;

namespace BeastBreaker.Player.Ability {
	public abstract class PlayerAbility : MonoBehaviour {
		/// <summary>
		/// Holds the projectiles spawned by SpawnProjectiles since the last unready callback; that
		/// callback unregisters and clears them.
		/// </summary>
		public List<Projectile> projectiles { get; } = new();

		/// <summary>
		/// Awaited from OnDealtDamage after each damaging hit; status effects such as VigorStatus
		/// subscribe to it while the ability runs.
		/// </summary>
		public AsyncCallback<Projectile, ImpactRecord> onDealtDamage = new();

		[Header("Player Ability")]
		public AbilityData abilityData;

		/// <summary>
		/// Becomes the starting amount of chargeCost when Initialize runs; later changes to this
		/// field do not reach an existing chargeCost.
		/// </summary>
		public int baseChargeCost;

		[Header("Movement")]
		public AbilityMovementType movementType = AbilityMovementType.Player;
		/// <summary>
		/// The projectile settings are also read in Player and None modes, for steps, speed, delay
		/// and area data.
		/// </summary>
		[ShowIfEnum(nameof(movementType), nameof(AbilityMovementType.Player), nameof(AbilityMovementType.Projectile))]
		public PlayerAbilityProjectile projectileData;

		/// <summary>
		/// Returns null when this ability is not of type T.
		/// </summary>
		public T As<T>() where T : PlayerAbility {
			return this as T;
		}

		public Resource chargeCost { get; private set; }
		/// <summary>
		/// Recomputed on every read, so it follows the Avatar's current haste or launch value.
		/// </summary>
		public Variable steps => GetSteps();

		/// <summary>
		/// These display properties fall back to empty text, no icon or white when no AbilityData
		/// is assigned.
		/// </summary>
		public string displayName => abilityData != null ? abilityData.displayName : string.Empty;
		public string impactDescription => abilityData != null ? abilityData.impactDescription : string.Empty;
		public string effectDescription => abilityData != null ? abilityData.effectDescription : string.Empty;
		public Sprite icon => abilityData != null ? abilityData.icon : null;
		public Color bgColor => abilityData != null ? abilityData.bgColor : Color.white;

		public Avatar targetAvatar { get; private set; }
		public List<PlayerAbilityEvent> events { get; private set; }

		//--------------------------------------
		// Setup
		//--------------------------------------

		public virtual void Initialize(GameObject targetObject) {
			// The target object must carry an Avatar, because every listener and spawn step later
			// dereferences targetAvatar.
			targetAvatar = targetObject.GetComponent<Avatar>();

			chargeCost = new Resource(baseChargeCost, -1);

			// GetComponentsInChildren also returns events on this ability's own GameObject; the
			// resulting order is the order in which GetVariable queries them.
			events = GetComponentsInChildren<PlayerAbilityEvent>().ToList();
			foreach (var abilityEvent in events)
				abilityEvent.Initialize(this);
		}

		/// <summary>
		/// Subscriptions here must mirror StopListeners exactly, or callbacks survive on the Avatar
		/// after the ability is switched off.
		/// </summary>
		public void StartListeners() {
			foreach (var abilityEvent in events)
				abilityEvent.StartListeners();

			targetAvatar.onAbilityReady += OnAvatarAbilityReady;
			targetAvatar.onAbilityUnready += OnAvatarAbilityUnready;
			targetAvatar.onAbilityStart += OnAvatarAbilityStart;
			targetAvatar.onAbilityEnd += OnAvatarAbilityEnd;

			// In Player mode the Avatar's own Projectile acts as the ability's projectile, so its
			// impacts and event hooks are wired here rather than in SpawnProjectiles.
			if (movementType == AbilityMovementType.Player)
				RegisterProjectileEvents(targetAvatar.GetComponent<Projectile>());
		}

		public void StopListeners() {
			foreach (var abilityEvent in events)
				abilityEvent.StopListeners();

			targetAvatar.onAbilityReady -= OnAvatarAbilityReady;
			targetAvatar.onAbilityUnready -= OnAvatarAbilityUnready;
			targetAvatar.onAbilityStart -= OnAvatarAbilityStart;
			targetAvatar.onAbilityEnd -= OnAvatarAbilityEnd;

			if (movementType == AbilityMovementType.Player)
				UnregisterProjectileEvents(targetAvatar.GetComponent<Projectile>());
		}

		//--------------------------------------
		// Display Strings
		//--------------------------------------

		/// <summary>
		/// Text can contain variable "tags" enclosed in [] that will use the value of the variable as a string.
		/// Example: Number of Steps: {[steps]}
		/// </summary>
		public string GetDisplayString(string text) {
			// Look for variable tags etc in the ability description
			for (int tagCharPos = text.IndexOf('['); tagCharPos != -1; tagCharPos = text.IndexOf('[', tagCharPos)) {
				// Move up past the character
				tagCharPos++;

				// Find the end character
				int tagNameEndCharPos = text.IndexOf(']', tagCharPos);
				// The tag name runs from just after '[' up to the next ']'; for "[steps]" it is
				// "steps".
				int tagNameLength = tagNameEndCharPos - tagCharPos;

				// Get the variable
				string variableName = text.Substring(tagCharPos, tagNameLength);
				// Resolves through GetVariable, which checks built-in names first and then each
				// child event.
				Variable variable = GetVariable(variableName);

				// Every occurrence of the same tag is replaced at once. The search then resumes at
				// tagCharPos, which now falls inside the inserted value.
				text = text.Replace("[" + variableName + "]", variable.GetDisplayString());
			}

			return text;
		}

		//--------------------------------------
		// Variables
		//--------------------------------------

		public virtual Variable GetSteps() {
			// Player mode adds the Avatar's haste and Projectile mode adds its launch. For
			// example, baseSteps 3 with haste 2 gives a Variable of 5 with base 3. Any other mode
			// yields 0.
			if (movementType == AbilityMovementType.Player) {
				return new Variable(projectileData.baseSteps + targetAvatar.haste.value, projectileData.baseSteps);
			} else if (movementType == AbilityMovementType.Projectile) {
				return new Variable(projectileData.baseSteps + targetAvatar.launch.value, projectileData.baseSteps);
			} else {
				return new Variable(0, 0);
			}
		}

		//--------------------------------------
		// Actions
		//--------------------------------------

		public int SpawnProjectiles(PlayerAbilityProjectile projectileData, Vector2 position) {
			// A count of 1 is kept for None and for any repeat mode not listed.
			int count = 1;
			switch (projectileData.repeatMode) {
				case ProjectileRepeatMode.None:
					break;

				case ProjectileRepeatMode.Fixed:
					count = projectileData.repeatCount;
					break;

				case ProjectileRepeatMode.Actions:
					// One projectile per current action of the Avatar.
					count = (int)targetAvatar.actions;
					break;

				case ProjectileRepeatMode.WeaponResource:
					count = GetWeaponResourceCount();
					break;
			}

			// The spread reads the angle shape from this ability's projectileData field, while the
			// parameter supplies the other settings. For a Circle with 4 projectiles the angles
			// are 0, 90, 180 and 270. For a Cone with 15 degrees and 3 projectiles the angles are
			// -15, 0 and 15.
			float angleBetween = CalculateAngleBetween(count);
			float minAngle = CalculateMinAngle(count, angleBetween);

			for (int i = 0; i < count; i++) {
				var instance = Instantiate(projectileData.prefab);

				// Speed is scaled from the prefab's start speed and rounded; for example, 10 times
				// 1.5 gives 15.
				instance.speed.SetAmount(Mathf.RoundToInt(instance.startSpeed * projectileData.speedMultiplier));

				// Each repeat is staggered; a delay of 0.2 with 0.1 per repeat gives 0.2, 0.3 and
				// 0.4.
				instance.shootModifications.delay = projectileData.shootDelay + projectileData.delayPerRepeat * i;
				instance.shootModifications.angleOffset = minAngle + angleBetween * i;

				instance.transform.position = position;

				if (projectileData.isAoe) {
					instance.aoeData = projectileData.aoeData;
				}

				PerformProjectileExtraSetup(instance);

				// Spawned projectiles are loaded onto the Avatar and tracked here, so the unready
				// callback can both restore the loaded list and clean them up.
				targetAvatar.loadedProjectiles.Add(instance);

				projectiles.Add(instance);

				RegisterProjectileEvents(instance);
			}

			return count;
		}

		//--------------------------------------
		// Logic
		//--------------------------------------

		protected virtual Variable GetVariable(string variableName) {
			// Variables are resolved as "steps" first, then by asking each event in order; the
			// first result other than -1 wins.
			switch (variableName) {
				case"steps":
					return GetSteps();
				default:
					foreach (var abilityEvent in events) {
						var variable = abilityEvent.GetVariable(variableName);
						if ((int) variable != -1)
							return variable;
					}
					break;
			}

			// A cast of -1 is the not-found sentinel that callers test by converting back to int.
			return (Variable) (-1);
		}

		protected abstract int GetWeaponResourceCount();

		protected virtual void PerformProjectileExtraSetup(Projectile projectile) { }

		/// <summary>
		/// Child events hear about each projectile before the impact handler is attached;
		/// UnregisterProjectileEvents reverses both steps.
		/// </summary>
		private void RegisterProjectileEvents(Projectile projectile) {
			foreach (var abilityEvent in events) {
				abilityEvent.OnProjectileAdded(projectile);
			}

			projectile.onImpact += OnProjectileImpact;
		}

		private void UnregisterProjectileEvents(Projectile projectile) {
			foreach (var abilityEvent in events) {
				abilityEvent.OnProjectileRemoved(projectile);
			}

			projectile.onImpact -= OnProjectileImpact;
		}

		private float CalculateAngleBetween(int projectileCount) {
			switch (projectileData.angleShape) {
				case ProjectileAngleShape.Circle:
					// Spreads projectiles evenly over a full turn, starting at angle 0.
					return 360f / projectileCount;
				case ProjectileAngleShape.Cone:
					return projectileData.angleBetweenProjectiles;
			}

			return 0;
		}

		private float CalculateMinAngle(int projectileCount, float angleBetween) {
			switch (projectileData.angleShape) {
				case ProjectileAngleShape.Circle:
					return 0;
				case ProjectileAngleShape.Cone:
					// Centres the cone on angle 0 by starting half the total spread below it.
					return -(projectileCount - 1) * angleBetween * 0.5f;
			}

			return 0;
		}

		public async Task OnDealtDamage(int amount, Projectile projectile, ImpactRecord impact) {
			// Zero or negative damage, and impacts flagged as unable to do damage, are not
			// reported; a null impact is reported.
			if (amount <= 0 || impact != null && !impact.canDoDamage) return;

			await onDealtDamage.Invoke(projectile, impact);
		}

		private async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path) {
			// Projectiles that do not bounce halt at their first impact.
			if (!projectileData.doesBounce) {
				projectile.Stop();
			}
		}

		//--------------------------------------
		// Callbacks
		//--------------------------------------

		private void OnAvatarAbilityReady(PlayerAbility ability) {
			// Projectile mode replaces whatever the Avatar had loaded with freshly spawned
			// projectiles at its position. None mode with area data hands that data to the
			// Avatar's own projectile instead.
			if (movementType == AbilityMovementType.Projectile) {
				targetAvatar.loadedProjectiles.Clear();
				SpawnProjectiles(projectileData, targetAvatar.transform.position);
			} else if (movementType == AbilityMovementType.None && projectileData.isAoe) {
				targetAvatar.projectile.aoeData = projectileData.aoeData;
			}
		}

		private void OnAvatarAbilityUnready(PlayerAbility ability) {
			// Restores the Avatar to firing only its own projectile.
			targetAvatar.loadedProjectiles.Clear();
			targetAvatar.loadedProjectiles.Add(targetAvatar.projectile);

			if (movementType == AbilityMovementType.None && projectileData.isAoe)
				targetAvatar.projectile.aoeData = null;

			foreach (var projectile in projectiles) {
				// Skips entries whose objects were already destroyed.
				if (projectile == null) continue;

				projectile.aoeData = null;

				UnregisterProjectileEvents(projectile);

				// A projectile is destroyed when the data asks for it or when it never moved. Any
				// other projectile stays in the scene but is no longer tracked or listened to.
				if (projectileData.destroyWhenDone || projectile.stepsMoved == 0)
					Destroy(projectile.gameObject);
			}

			projectiles.Clear();
		}

		private async Task OnAvatarAbilityStart(PlayerAbility ability) {
			if (movementType == AbilityMovementType.Player) {
				// Only Player mode retunes the Avatar's own projectile, scaling its speed from the
				// Avatar's starting speed.
				targetAvatar.projectile.shootModifications.delay = projectileData.shootDelay;
				targetAvatar.projectile.speed.SetAmount(Mathf.RoundToInt(targetAvatar.startingSpeed * projectileData.speedMultiplier));
			}
		}

		protected virtual void OnAvatarAbilityEnd(PlayerAbility ability) {
			// Undoes the speed change made at ability start.
			if (movementType == AbilityMovementType.Player)
				targetAvatar.projectile.speed.SetAmount(targetAvatar.startingSpeed);

			// Pushes transform changes to the 2D physics engine immediately, so later queries see
			// positions moved during the ability.
			Physics2D.SyncTransforms();
		}
	}
}
