/*
 * While enabled, deals the parent beast's thorn damage to each projectile that impacts this
 * entity, with this component named as the damage dealer.
 */
using System.Threading.Tasks;
using UnityEngine;
using Vo;
using BeastBreaker.Records;

namespace BeastBreaker.Beasts
{
	/// Hurts projectiles that bounce off it
	public class BeastThorn : MonoBehaviour, IDamageDealer
	{
		public string damageDealerName => "BeastThorn";
		private Entity entity;
		private Beast beast;

		private void Awake()
		{
			entity = GetComponent<Entity>();
			beast = GetComponentInParent<Beast>();
		}

		private void OnEnable()
		{
			entity.onImpacted += OnImpacted;
		}

		private void OnDisable()
		{
			entity.onImpacted -= OnImpacted;
		}

		async Task OnImpacted(ImpactRecord impact)
		{
			await impact.projectile.entity.Damage(beast.thornDamage, this);
		}
	}
}
