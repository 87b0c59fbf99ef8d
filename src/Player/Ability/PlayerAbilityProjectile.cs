/*
 * Serializable inspector data describing the projectiles an ability fires: prefab, repetition,
 * spread shape, optional area of effect, optional collision change and movement settings. ShowIf
 * attributes hide fields that matter only for certain modes or toggles.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Player.Ability
{
	[Serializable]
	public class PlayerAbilityProjectile
	{
		////
		/// General
		////
		public Projectile prefab;
		public bool destroyWhenDone = true;
		////
		/// Repeat
		////
		public ProjectileRepeatMode repeatMode = ProjectileRepeatMode.None;
		[ShowIfEnum("repeatMode", new[] { "Fixed" })]
		public int repeatCount;
		/// <summary>
		/// The delay is shown for every repeating mode, but repeatCount only for Fixed.
		/// </summary>
		[ShowIfEnum("repeatMode", new[] { "Fixed", "Actions", "WeaponResource" })]
		public float delayPerRepeat;
		////
		/// Shape
		////
		public ProjectileAngleShape angleShape;
		[ShowIfEnum("angleShape", new[] { "Cone" })]
		public float angleBetweenProjectiles;
		////
		/// AOE
		////
		[Header("Area of Effect")]
		public bool isAoe;
		[ShowIfBool("isAoe")]
		public AoeData aoeData;
		////
		/// Collision
		////
		public bool doesModifyCollision;
		[ShowIfBool("doesModifyCollision")]
		public CollisionModifier collisionModifier;
		////
		/// Movement
		////
		[Header("Movement")]
		public int baseSteps = 5;

		[Tooltip("Multiplies the projectile's speed by an amount.\nex. 0.5 is half speed, 2.0 is double speed")]
		public float speedMultiplier = 1.0f;

		[Tooltip("How many seconds to wait before firing")]
		public float shootDelay = 0.1f;

		public bool doesBounce = true;
		
	}
}
