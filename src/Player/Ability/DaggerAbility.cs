/*
 * Dagger ability that keeps its own count resource, rebuilt from baseCount on each Initialize,
 * reports that count as its weapon resource, and links each fired projectile's DaggerPickup back
 * to itself.
 */
using BeastBreaker.Pickups;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Player.Ability
{
	public class DaggerAbility : PlayerAbility
	{
		[Header("Dagger")]
		public int baseCount;

		/// <summary>
		/// A baseCount of zero or less means the dagger is uncounted, and the view then hides its
		/// counter.
		/// </summary>
		public bool hasCount => baseCount > 0;

		public Resource count { get; set; }

		public bool usesAllCount = false;

		public override void Initialize(GameObject targetObject)
		{
			base.Initialize(targetObject);
			count = new Resource(baseCount);
		}

		protected override int GetWeaponResourceCount()
		{
			return (int) count;
		}

		protected override void PerformProjectileExtraSetup(Projectile projectile)
		{
			projectile.GetComponent<DaggerPickup>().ability = this;
		}
	}
}
