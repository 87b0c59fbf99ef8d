using System;
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play
{
    /// <summary>
    /// The fight's scene data for a start through BattleSetup, as the expedition would hand it on.
    /// </summary>
    public class BattleSpec
    {
        public string beast;
        public WeaponType weapon = WeaponType.Sword;
        public EssenceType essence = EssenceType.Explosive;
        public int essenceStrength = 1;
        public string[] consumables = new string[0];
        public bool didPlayerStartFight;
        public int level = 7;
        public BeastBreaker.Beasts.BeastModifier[] modifiers = new BeastBreaker.Beasts.BeastModifier[0];
    }

    /// <summary>
    /// Loads the game as the player does: the content, then the battle scene, entered through
    /// TestSetup or, with a BattleSpec, handed its scene data through BattleSetup.
    /// </summary>
    public static class Game
    {
        /// <summary>What the post-game scene received: the BattleData of the fight that ended.</summary>
        public static BattleData postGameData { get; private set; }

        public static Host Start(int seed, BattleSpec battle, Action<string> output)
        {
            EngineLoop.Reset();
            Debug.output = output;
            UnityEngine.Random.InitState(seed);
            postGameData = null;
            // The avatar's aim view goes first: the weapons' projectiles use it.
            AvatarContent.Build();
            ItemContent.Build();
            SwordContent.Build();
            BowContent.Build();
            DaggerContent.Build();
            HammerContent.Build();
            SpellbookContent.Build();
            BeastContent.Build();
            SceneManager.RegisterScene(SceneTransitioner.SceneID.BATTLE.ToString(), () => BattleScene.Load());
            SceneManager.RegisterScene(SceneTransitioner.SceneID.POST_GAME.ToString(), () => new GameObject("PostGame").AddComponent<PostGame>());

            var host = new Host(output);
            if (battle == null)
            {
                BattleScene.Load();
            }
            else
            {
                EnterBattle(battle);
            }
            host.Run(1);
            return host;
        }

        /// <summary>
        /// As the expedition does: the avatar's equipment and selected weapon in the global data,
        /// then the battle scene entered with the fight's tracking and expedition data.
        /// </summary>
        private static void EnterBattle(BattleSpec battle)
        {
            GlobalGameData.I.NewGame();
            AvatarEquipment equipment = GlobalGameData.I.avatarData.equipment;
            equipment.selectedWeapon = battle.weapon;
            foreach (Equipment[] weaponEquipment in new[] { SwordContent.equipment, BowContent.equipment, DaggerContent.equipment, HammerContent.equipment, SpellbookContent.equipment })
            {
                equipment.equipped.AddRange(weaponEquipment);
            }
            BeastIdentity[] beasts = BeastContent.identities;
            BeastIdentity identity = battle.beast == null ? beasts[0] : beasts.First(b => string.Equals(b.displayName, battle.beast, StringComparison.OrdinalIgnoreCase));
            ConsumableData[] consumables = ItemContent.consumables;
            var tracking = new TrackingData
            {
                beastIdentity = identity,
                beastStats = new BeastBreaker.Beasts.BeastStats(identity, battle.level) { modifiers = battle.modifiers.ToList() },
                stats = new BeastBreaker.Shared.StatTracking.StatData[0],
                essenceType = battle.essence,
                essenceStrength = battle.essenceStrength,
                consumables = battle.consumables.Select(name => consumables.First(c => string.Equals(c.displayName, name, StringComparison.OrdinalIgnoreCase))).ToArray(),
                didPlayerStartFight = battle.didPlayerStartFight,
            };
            SceneTransitioner.I.TransitionToScene(SceneTransitioner.SceneID.BATTLE, new SceneData(tracking, new ExpeditionData { renownReward = 1000 }));
        }

        /// <summary>
        /// The post-game scene is not part of this code: it reports the BattleData it receives.
        /// </summary>
        private class PostGame : MonoBehaviour, ISceneDataReceiver
        {
            public void OnReceivedData(SceneData data)
            {
                postGameData = data.GetData<BattleData>();
                Debug.Log($"Post-game: {postGameData.endCondition}, stats {string.Join(", ", postGameData.stats.Select(s => s.amount))}");
            }
        }
    }
}
