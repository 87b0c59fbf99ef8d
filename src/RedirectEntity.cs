/*
 * Stands in for another Entity: health, block and alive state are read from targetEntity, and
 * Damage, Die and Resurrect calls pass straight through to it. Start subscribes to the target's
 * attacked, damaged, death and resurrect events and re-raises each one on this object, so
 * listeners on the redirect hear the target's events. OnDestroy removes those handlers. Turn
 * handling and base Awake setup are left to the target.
 */
namespace BeastBreaker
{
	using System.Threading.Tasks;
	using UnityEngine;
	
	using Battle;
	using Beasts;
	using Records;
	using Resources;
	
	public class RedirectEntity : Entity
	{
		[RequireReference]
		public Entity targetEntity;

		public override bool isAlive => targetEntity.isAlive;
		public override Resource block => targetEntity.block;
		public override Resource health => targetEntity.health;

		/// <summary>
		/// Runs when the component is added or reset in the editor, and tags the object as a beast
		/// redirect only when a BeastBone is on it or on a parent.
		/// </summary>
		void Reset()
		{
			BeastBone beastBone = GetComponentInParent<BeastBone>();

			if (beastBone != null)
			{
				gameObject.tag = "BeastRedirect";
			}
		}

		/// <summary>
		/// Editor-time layer sync gives the object a layer that matches the kind of part the target
		/// is. The checks run as core, then scale, then barrier, and the first match wins; a target
		/// that is none of these leaves the layer unchanged.
		/// </summary>
		void OnValidate()
		{
			if (targetEntity != null)
			{
				if (targetEntity.GetComponent<RedirectEntity>() != null)
				{
                    Debug.LogWarning("Setting a redirect entity as a target for a redirect entity is not supported!!", this);

                    // Even after the warning, the layer is copied from the redirect target, and a
                    // part check below may still override it.
                    if (gameObject.layer != targetEntity.gameObject.layer)
                        gameObject.layer = targetEntity.gameObject.layer;
                }

				if (targetEntity.GetComponent<Beasts.Parts.BeastCore>() != null)
				{
                    if (gameObject.layer != (int)GameLayer.BeastCore)
                        gameObject.layer = (int)GameLayer.BeastCore;
				}

				else if (targetEntity.GetComponent<Beasts.Parts.BeastScale>() != null)
				{
                    if (gameObject.layer != (int)GameLayer.BeastScale)
                        gameObject.layer = (int)GameLayer.BeastScale;
                }

                else if (targetEntity.GetComponent<Beasts.Parts.BeastBarrier>() != null)
                {
                    if (gameObject.layer != (int)GameLayer.BeastBarrier)
                        gameObject.layer = (int)GameLayer.BeastBarrier;
                }
            }
		}

		protected override void Awake()
		{
			// Don't call base.Awake!
		}

		/// <summary>
		/// Expects targetEntity to be assigned, as RequireReference marks it; the handlers added
		/// here are the ones OnDestroy removes.
		/// </summary>
		void Start()
		{
			targetEntity.onAttacked += OnAttacked;
			targetEntity.onDamaged += OnDamaged;
			targetEntity.onDie += OnDie;
			targetEntity.onResurrect += OnResurrect;
		}

		void OnDestroy()
		{
			if (targetEntity != null)
			{
				targetEntity.onAttacked -= OnAttacked;
				targetEntity.onDamaged -= OnDamaged;
				targetEntity.onDie -= OnDie;
				targetEntity.onResurrect -= OnResurrect;
			}

			gameObject.tag = "Untagged";
		}

		void OnAttacked(AttackRecord record) { onAttacked?.Invoke(record); }
		void OnDamaged(DamageRecord record) { onDamaged?.Invoke(record); }
		void OnDie(DeathRecord record) { onDie?.Invoke(record); }
		void OnResurrect() { onResurrect?.Invoke(); }

		public override Task Damage(int amount, IDamageDealer attacker, ImpactRecord impact, bool ignoreBlock)
		{ return targetEntity.Damage(amount, attacker, impact, ignoreBlock); }

		public override Task Die(IDamageDealer attacker, bool fromTouch, bool fromDamage = false, bool overrideInvulnerable = false)
		{ return targetEntity.Die(attacker, fromTouch, fromDamage, overrideInvulnerable); }

		public override Task Resurrect(int withHealth = 0)
		{ return targetEntity.Resurrect(withHealth); }

		protected override async Task StartTurn()
		{
			// No-Op (handled on targetEntity)
		}

		protected override async Task EndTurn()
		{
			// No-Op (handled on targetEntity)
		}
	}
}
