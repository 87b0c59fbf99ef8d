/*
 * Debug launcher for a single fight: an on-screen button runs Execute, which hides every weapon
 * view, picks a random beast, loads the avatar prefab and instantiates the beast, then waits for a
 * weapon choice. It then activates that weapon with the configured equipment, builds level-based
 * beast stats with strong and weak condition modifiers, starts a new game and passes everything to
 * FightManager.StartFight. The component removes itself after the fight call returns, or as soon
 * as it receives scene data.
 */
namespace BeastBreaker
{
	using AssetManagement;
    using Battle.Essences;
    using Data;
	using Data.Equipment;
	using Shared;
    using Vo;
	using System;
	using System.Threading.Tasks;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using Player;
	using Player.Weapons;
	using Beasts;
	using Beasts.Conditions;
	using UnityEngine.AddressableAssets;
	
	public class TestSetup : MonoBehaviour, ISceneDataReceiver
	{
		public AssetReferenceAvatar avatarPrefab;
		public BeastIdentity[] possibleBeasts;

		public BeastConditionType[] strongVsConditions;
		public BeastConditionType[] weakVsConditions;

        public int beastCount = 1;
        public int level = 7;

        public Essence essencePrefab;
        public ConsumableData[] consumables;

        [Header("Weapon Choice")]
        public Equipment[] equipment;
        public ChoiceViewController choiceViewController;
        public SwordViewController swordViewController;
		public BowViewController bowViewController;
		public DaggerViewController daggerViewController;
		public HammerViewController hammerViewController;
		public SpellbookViewController spellbookViewController;

		void OnGUI()
		{
			if (GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height - 200, 300, 150), "Test Setup"))
			{
				Execute();
			}
		}

		async void Execute()
		{
            // All five weapon views start hidden, so only the chosen one is active later.
            swordViewController.gameObject.SetActive(false);
			bowViewController.gameObject.SetActive(false);
			daggerViewController.gameObject.SetActive(false);
			hammerViewController.gameObject.SetActive(false);
			spellbookViewController.gameObject.SetActive(false);

			// Pick beast
			var beastIdentity = possibleBeasts.PickRandom();

			// Load Avatar Prefab
			var loadAvatarPrefab = avatarPrefab.LoadAssetAsync().Task;

			// Wait for Avatar Prefab
			var loadedAvatarPrefab = await loadAvatarPrefab;

			// Instantiate the beast
			var beast = (await beastIdentity.battlePrefab.InstantiateAsync().Task).GetComponent<Beast>();

            // Create Weapon Choices
            WeaponViewController weapon = null;

            // Each choice's callback writes its matching controller into weapon, so weapon is read
            // only after ResolveChoices completes.
            var weaponChoices = new List<Choice>();
            weaponChoices.Add(new Choice("Sword", () => weapon = swordViewController, true));
			weaponChoices.Add(new Choice("Bow", () => weapon = bowViewController));
			weaponChoices.Add(new Choice("Dagger", () => weapon = daggerViewController));
			weaponChoices.Add(new Choice("Hammer", () => weapon = hammerViewController));
			weaponChoices.Add(new Choice("Spellbook", () => weapon = spellbookViewController));

			// Wait for choice
			await choiceViewController.ResolveChoices("Choose Weapon", weaponChoices);

			// Activate the chosen weapon
			weapon.gameObject.SetActive(true);
            weapon.SetEquipment(equipment);

            // Create some beast stats
            BeastStats stats = new BeastStats(beastIdentity, level);

            // Adds one modifier per listed condition type; for example, two strongVsConditions
            // entries and one weakVsConditions entry add three modifiers.
            stats.modifiers.AddRange(strongVsConditions.Select(x => new BeastModifier() { type = BeastModifier.Type.StrongVs, conditionType = x }));
            stats.modifiers.AddRange(weakVsConditions.Select(x => new BeastModifier() { type = BeastModifier.Type.WeakVs, conditionType = x }));

            // Start a new game
            GlobalGameData.I.NewGame();

            // Create Tracking Data
            TrackingData trackingData = new TrackingData()
			{
				beastIdentity = beastIdentity,
				stats = new Shared.StatTracking.StatData[0],
			};

            // Create Expedition Data
            ExpeditionData expeditionData = new ExpeditionData() { renownReward = 1000 };

            // The tracking data has an empty stat array, and the expedition grants a fixed renown
            // reward of 1000.
            SceneData data = new SceneData(trackingData, expeditionData);

			// Start the fight
			await FightManager.I.StartFight(data, loadedAvatarPrefab, weapon, essencePrefab, consumables, beast, stats);

			// Remove self
			Destroy(this);
		}

		/// <summary>
		/// Destroy removes only this component, not its GameObject, so the OnGUI button stops
		/// appearing.
		/// </summary>
		public void OnReceivedData(SceneData data)
		{
			// Destroy immediately
			Destroy(this);
		}
    }
}
