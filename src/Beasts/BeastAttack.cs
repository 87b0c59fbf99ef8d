using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Vo;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Effects;
using BeastBreaker.DamageZones;

namespace BeastBreaker.Beasts
{
	/// An area that deals damage that can be attached to Beast animations.
	/// When a Beast Animation that uses an attack is played, the attack will trigger at a certain point in the animation keyframes.
	/// Once it triggers, the attack will check for targets within itself, take record of the figures and hit them with a set amount of damage.
	[RequireComponent(typeof(TileShape))]
	[RequireComponent(typeof(Collider2D))]
	[RequireComponent(typeof(ShaderCamMaterial))]
	public class BeastAttack : VoBehaviour
	{
		public Collider2D collider { get; private set; }
		public MeshGenerator meshGenerator { get; private set; }

		/// A list of object a BeastAttack is attached to in order to determine when it can attack.
		/// For example, an attack on a mouth will only trigger when the mouth is alive.
		/// Left blank, will be assumed to be active as long as it's parent beast object.
		public List<Entity> attackingEntities;

		[Tooltip("The minimum number of attacking entities that have to be alive for the attack to trigger, 0 means all are required")]
		public int numAttackingEntitiesNecessary;

		/// If an animation has multiple attacks, this is how you differentiate them
		[Tooltip("If an animation has multiple attacks, this is how you differentiate them")]
		public int attackIndex = 0;

		public DamageZoneTarget damageTarget = DamageZoneTarget.AvatarsOnly;

		private Beast _beast;
		public Beast beast
		{
			get 
			{
				if (_beast == null) _beast = GetComponentInParent<Beast>();
				return _beast;
			}
		}

		public List<Entity> overlappingEntities { get; private set; }

		[Header("Juice")]
		public ShakeDefinition attackShake;

		public float damageModifier { get; set; } = 1;

		public bool isActive { get => gameObject.activeInHierarchy; }

		bool wasCancelled = false;
		public bool canAttack 
		{ 
			get 
			{
				if (wasCancelled) return false;
				// Counts how many attached entities are alive. A null list counts as zero alive.
				int numAttackingEntitiesWithLife = 0;
				if (attackingEntities != null)
				{
					foreach (var ent in attackingEntities)
					{
						if (ent.isAlive)
						{
							numAttackingEntitiesWithLife++;
						}
					}
				}
				// With zero required, every listed entity must be alive. An empty list therefore
				// always passes, so the attack follows its parent beast.
				if (numAttackingEntitiesNecessary == 0)
				{
					// This line reads attackingEntities.Count even when the list is null.
					return numAttackingEntitiesWithLife >= attackingEntities.Count;
				}
				else return numAttackingEntitiesWithLife >= numAttackingEntitiesNecessary;
			} 
		}

		/// <summary>
		/// Editor reset only: puts the attack on layer 9 and zeroes the tile mortar so the shape
		/// has no gaps.
		/// </summary>
		private void Reset()
		{
			gameObject.layer = (int)GameLayer.DamageZone;
			GetComponent<TileShape>().mortarSize = 0f;
		}

		private void Awake()
		{
			collider = GetComponent<Collider2D>();
			meshGenerator = GetComponent<MeshGenerator>();
			overlappingEntities = new List<Entity>();
		}

		private void OnEnable() 
		{
			// Show only turns the mesh on when canAttack holds, so an attack whose entities are
			// dead stays hidden.
			Show();

			// Listen for when attached entities die
			if (attackingEntities != null)
			{
				foreach (Entity ent in attackingEntities) 
				{
					// These subscriptions are removed in OnDisable; add and remove the same
					// handlers in both places.
					ent.onDie += OnAttachedEntityDie;
					ent.onResurrect += OnAttachedEntityResurrect;
				}
			}
		}

		private void OnDisable() 
		{
			// Stop listening for when attached entities die
			if (attackingEntities != null)
			{
				foreach (Entity ent in attackingEntities) 
				{
					ent.onDie -= OnAttachedEntityDie;
					ent.onResurrect -= OnAttachedEntityResurrect;
				}
			}
		}

		async public Task TriggerAttack()
		{
			if (canAttack)
			{
				// First, evaluate overlapping entities (entities to hit)
				EvaluateAllOverlappingEntities();

				// scale the strength of its beast by the damage modifier
				int damage = Mathf.CeilToInt(beast.stats.strength * damageModifier);

				// hit everything within its own bounds with the damage
				foreach (Entity entity in overlappingEntities)
				{
					// Hits are awaited one at a time, in list order. The first attacking entity is
					// credited as the source, or null when the list is empty.
					await entity.Damage(damage, attackingEntities.Count > 0 ? attackingEntities[0] : null);
				}

				// Then, trigger any juice (camera shake)
				if (attackShake != null) WorldCamera.I.shaker.Shake(attackShake);
			}

			// A cancel only suppresses one trigger. The flag is cleared whether or not the attack
			// fired.
			wasCancelled = false;
		}

		public List<Entity> GetAllPossibleEntities()
		{
			// A HashSet keeps an entity from being listed twice when it is both an avatar and a
			// projectile.
			var result = new HashSet<Entity>();

			switch (damageTarget)
			{
				case DamageZoneTarget.None:
					break;
				case DamageZoneTarget.AvatarsOnly:
					foreach (var avatar in Player.Avatar.allAvatars)
					{
						result.Add(avatar.entity);
					}
					break;
				case DamageZoneTarget.ProjectilesOnly:
					foreach (var projectile in Projectile.allProjectiles)
					{
						result.Add(projectile.entity);
					}

					break;
				case DamageZoneTarget.AvatarsAndProjectiles:
					foreach (var avatar in Player.Avatar.allAvatars)
					{
						result.Add(avatar.entity);
					}
					foreach (var projectile in Projectile.allProjectiles)
					{
						result.Add(projectile.entity);
					}
					break;
				case DamageZoneTarget.AllEntities:
					result.UnionWith(Entity.allEntities);
					break;
				default:
					break;
			}

			return result.ToList();
		}

		/// <summary>
		/// Tests each candidate's position point against the collider, not its bounds.
		/// </summary>
		public void EvaluateAllOverlappingEntities()
		{
			var prev = gameObject.activeSelf;
			// The object is briefly activated because OverlapPoint needs an enabled collider. Its
			// previous active state is restored afterward.
			gameObject.SetActive(true);
			overlappingEntities.Clear();

			var entities = GetAllPossibleEntities();

			foreach (var entity in entities)
			{
				if (collider.OverlapPoint(entity.transform.position))
				{
					overlappingEntities.Add(entity);
				}
			}

			gameObject.SetActive(prev);
		}

		/// <summary>
		/// The mesh is hidden now. The next TriggerAttack does nothing, then the cancel is cleared.
		/// </summary>
		public void Cancel()
		{
			wasCancelled = true;
			Hide();
		}

		public void RefreshShape()
		{
			meshGenerator.outline = GetComponent<TileShape>().GetOuterOutline();
			meshGenerator.Generate();
		}

		public void Show()
		{
			if (meshGenerator != null && meshGenerator.meshRenderer != null && canAttack) meshGenerator.meshRenderer.enabled = true;
		}

		public void Hide()
		{
			if (meshGenerator != null && meshGenerator.meshRenderer != null) meshGenerator.meshRenderer.enabled = false;
		}

		void OnAttachedEntityDie(Records.DeathRecord deathRecord)
		{
			// Only hides when too few entities remain alive, so one death among several need not
			// hide the zone.
			if (!canAttack) Hide();
		}

		void OnAttachedEntityResurrect()
		{
			if (canAttack) Show();
		}
	}
}
