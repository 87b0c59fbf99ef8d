/*
 * Builds a battle from incoming scene data and then starts the fight. It hides every weapon view
 * and reads the TrackingData. It loads the avatar prefab and instantiates the tracked beast's
 * battle prefab. Next it enables the one view for the avatar's selected weapon and gives it that
 * weapon's equipment. It loads the essence prefab for the tracked type and strength. All of this
 * goes to FightManager.StartFight. Only after that call completes does it grant the player bonus
 * charge, and only when the player started the fight.
 */
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Beasts;
using BeastBreaker.Data;
using BeastBreaker.Player;
using BeastBreaker.Player.Weapons;
using BeastBreaker.Shared;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Battle
{
	public class BattleSetup : MonoBehaviour, ISceneDataReceiver
	{
		/// <summary>
		/// Only loaded here, not instantiated; the loaded prefab is handed to StartFight.
		/// </summary>
		public AssetReferenceAvatar avatarPrefab;
	
		[Header("Weapon Choice")]
		public SwordViewController swordViewController;

		public BowViewController bowViewController;

		public DaggerViewController daggerViewController;

		public HammerViewController hammerViewController;

		public SpellbookViewController spellbookViewController;

		[Header("Essence")]
		public AssetReferenceEssence explosiveEssence;
		public AssetReferenceEssence explosiveStrongEssence;
		public AssetReferenceEssence acidEssence;
		public AssetReferenceEssence acidStrongEssence;
		public AssetReferenceEssence poisonEssence;
		public AssetReferenceEssence poisonStrongEssence;

		/// <summary>
		/// As an async void method, it returns to its caller at the first unfinished await, and the
		/// rest of the setup runs later.
		/// </summary>
		public async void OnReceivedData(SceneData data)
		{
			// All five views are hidden first, so the view enabled below is the only active one.
			swordViewController.gameObject.SetActive(false);
			bowViewController.gameObject.SetActive(false);
			daggerViewController.gameObject.SetActive(false);
			hammerViewController.gameObject.SetActive(false);
			spellbookViewController.gameObject.SetActive(false);

			var trackingData = data.GetData<TrackingData>();
			// Debug.Assert only logs a failure and does not return, so execution still continues
			// into the trackingData reads below.
			Debug.Assert(trackingData != null, "BattleSetup requires TrackingData!");

			var loadedAvatarPrefab = await avatarPrefab.LoadAssetAsync().Task;
			// The Beast component is taken from the freshly instantiated battle prefab of the
			// tracked beast identity.
			var beast = (await trackingData.beastIdentity.battlePrefab.InstantiateAsync().Task).GetComponent<Beast>();

			WeaponViewController weapon = null;
			// A selected weapon type outside these five cases leaves weapon null.
			switch (GlobalGameData.I.avatarData.equipment.selectedWeapon)
			{
				case Data.WeaponType.Sword:
					weapon = swordViewController;
					break;
				case Data.WeaponType.Bow:
					weapon = bowViewController;
					break;
				case Data.WeaponType.Hammer:
					weapon = hammerViewController;
					break;
				case Data.WeaponType.Dagger:
					weapon = daggerViewController;
					break;
				case Data.WeaponType.Spellbook:
					weapon = spellbookViewController;
					break;
			}

			weapon.gameObject.SetActive(true);
			// The equipment handed over is whatever is equipped for the same selectedWeapon that
			// chose the view.
			weapon.SetEquipment(GlobalGameData.I.avatarData.equipment.GetEquipped(GlobalGameData.I.avatarData.equipment.selectedWeapon));
			Essence essencePrefab = null;
			// For example, Acid with strength 1 loads acidEssence, and Acid with strength 2 loads
			// acidStrongEssence. An essence type not listed leaves essencePrefab null, and it is
			// passed on as null.
			switch (trackingData.essenceType)
			{
				case EssenceType.Acid:
				{
					essencePrefab = await (trackingData.essenceStrength == 1 ? acidEssence : acidStrongEssence).LoadAssetAsync().Task;
				}
				break;
				case EssenceType.Explosive:
				{
					essencePrefab = await (trackingData.essenceStrength == 1 ? explosiveEssence : explosiveStrongEssence).LoadAssetAsync().Task;
					break;
				}
				case EssenceType.Poison:
				{
					essencePrefab = await (trackingData.essenceStrength == 1 ? poisonEssence : poisonStrongEssence).LoadAssetAsync().Task;
					break;
				}
			}
			// Awaited, so the charge bonus below reads FightManager.I.avatar only after the fight
			// has started.
			await FightManager.I.StartFight(data, loadedAvatarPrefab, weapon, essencePrefab, trackingData.consumables, beast, trackingData.beastStats);
			//Custom start of battle stuff due to increased charge gain
			if (trackingData.didPlayerStartFight)
			{
				var playerCharge = FightManager.I.avatar.charge;
				// The cap is lifted only around this one Gain call and then restored, so later
				// gains are capped again.
				playerCharge.canGoPastMax = true;
				// Gain receives floor(amount + max × 0.2); with amount 10 and max 50 that is
				// floor(10 + 10) = 20.
				playerCharge.Gain(Mathf.FloorToInt(playerCharge.amount + playerCharge.max * 0.2f));
				playerCharge.canGoPastMax = false;
			}
		}
	}
}
