/*
 * Plays whole fights through the game host and checks their outcome from the scene and the log.
 * Each test starts a game that writes every line into this instance's log, then drives it with
 * host commands such as "gui", "button", "key", "aim", "click", "menu" and "wait". The phase names
 * parsed from the log tell when a player turn has begun, which is how tests wait between turns.
 * After a fight ends, the post-game data and logged summary lines give the end condition and
 * stats.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Battle;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Player.Weapons;
using BeastBreaker.UI;
using Play;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Whole fights in the battle scene that play/ builds, driven by the player's commands.
    /// </summary>
    public class FightTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test starts with an empty log.
        /// </summary>
        private readonly List<string> log = new List<string>();

        /// <summary>
        /// Opens the test setup screen, picks the sword and waits for the first avatar turn to
        /// begin.
        /// </summary>
        private Host StartSwordFight()
        {
            Host host = Game.Start(1, null, this.log.Add);
            host.Command("gui Test Setup");
            host.Command("button Sword");
            this.WaitForPlayerTurn(1);
            return host;
        }

        private void WaitForPlayerTurn(int count)
        {
            // Counts "Resolve Avatar Turn" phases in the log; the assert fails if the loop never
            // reaches the count.
            Assert.True(EngineLoop.RunUntil(() => this.Phases().Count(p => p == "Resolve Avatar Turn") >= count));
        }

        private List<string> Phases()
        {
            // Keeps the first line of each phase entry and drops the seven-character "Phase: "
            // prefix, so "Phase: BEGIN\n..." gives "BEGIN".
            return this.log.Where(l => l.StartsWith("Phase: ")).Select(l => l.Split('\n')[0].Substring(7)).ToList();
        }

        private static T Shown<T>(string name) where T : Component
        {
            // Single throws unless exactly one live component of type T has the name.
            return Object.FindObjectsOfType<T>().Single(c => c.name == name);
        }

        [Fact]
        public void TestSetupStartsTheChosenSwordFight()
        {
            this.StartSwordFight();

            FightManager fight = FightManager.I;
            Assert.IsType<SwordViewController>(fight.avatar.weapon);
            Assert.False(Object.FindObjectOfType<BowViewController>());
            Assert.False(Object.FindObjectOfType<TestSetup>());
            // The beast is a spawned copy of the "Basic" prefab.
            Assert.Equal("Basic(Clone)", fight.beast.name);
            // The avatar starts at the beast's first spawn point.
            Assert.Equal((Vector3)fight.beast.avatarSpawnPoints.points[0], fight.avatar.transform.position);
        }

        [Fact]
        public void BattleSetupTakesWeaponEssenceModifiersAndStartBonus()
        {
            var modifiers = new[] { new BeastModifier { type = BeastModifier.Type.RequiredToGain, conditionType = BeastConditionType.Stun } };
            // The battle spec replaces the test setup screen: bow, acid essence of strength 2, a
            // fight the player started, and one modifier on stun.
            Host host = Game.Start(1, new BattleSpec { weapon = BeastBreaker.Data.WeaponType.Bow, essence = BeastBreaker.Data.EssenceType.Acid, essenceStrength = 2, didPlayerStartFight = true, modifiers = modifiers }, this.log.Add);
            this.WaitForPlayerTurn(1);

            var avatar = FightManager.I.avatar;
            // The scene holds both setups; the scene data removes the test screen.
            Assert.False(Object.FindObjectOfType<TestSetup>());
            // Level 7 raised by 1.3 for the RequiredToGain modifier; the others stay at the level.
            Assert.Equal((9, 7), (FightManager.I.beast.GetConditionBuildup(BeastConditionType.Stun).max, FightManager.I.beast.GetConditionBuildup(BeastConditionType.Weak).max));
            Assert.IsType<BowViewController>(avatar.weapon);
            Assert.StartsWith("AcidStrong", avatar.essence.name);
            // 20% of the max charge, let past the max.
            Assert.Equal(Mathf.FloorToInt(avatar.charge.max * 0.2f), avatar.charge.amount);
        }

        [Fact]
        public void RoundRunsItsPhasesInOrder()
        {
            Host host = this.StartSwordFight();
            // One round after the first avatar turn runs beast attack, beast planning, setup
            // animation and a second avatar turn.
            host.Command("key T");
            this.WaitForPlayerTurn(2);

            Assert.Equal(new[] { "BEGIN", "Plan Beast Turn", "Play Beast Setup Animation", "Resolve Avatar Turn", "Resolve Beast Attack", "Plan Beast Turn", "Play Beast Setup Animation", "Resolve Avatar Turn" }, this.Phases());
        }

        [Theory]
        [InlineData(EndCondition.BEAST_FLEE, "RampageAlert", "2, 0, 0, 0", 0.31f)]
        [InlineData(EndCondition.PLAYER_DIED, "DiedAlert", "2, 0, 0, 0", 0.31f)]
        [InlineData(EndCondition.BEAST_DIED, "DefeatedAlert", "0, 1, 0, 0", 0.32f)]
        public void FightEndsWithItsAlertAndHandsOnTheBattleData(EndCondition end, string alert, string stats, float turnsBonus)
        {
            Host host = this.StartSwordFight();
            // Inactive children are searched too, since the alerts are hidden until the fight
            // ends.
            TextAlertView alertView = Object.FindObjectOfType<FightOverView>().GetComponentsInChildren<TextAlertView>(true).Single(a => a.name == alert);
            switch (end)
            {
                case EndCondition.BEAST_FLEE:
                case EndCondition.PLAYER_DIED:
                    // A calm beast at aggro 3 flees after three of its turns, unless its third bite
                    // kills the avatar at its starting 3 health.
                    if (end == EndCondition.BEAST_FLEE) FightManager.I.avatar.entity.health.SetAmount(10);
                    // Three presses of T; the test waits between them but not after the third,
                    // because the fight ends then.
                    for (int turn = 1; turn <= 3; turn++)
                    {
                        host.Command("key T");
                        if (turn < 3) this.WaitForPlayerTurn(turn + 1);
                    }
                    break;
                case EndCondition.BEAST_DIED:
                    // The beast is killed through its body's menu action before the turn ends.
                    host.Command("menu Body Die");
                    host.Command("key T");
                    break;
            }
            host.Command("wait 300");

            Assert.Equal(end, Game.postGameData.endCondition);
            // Turns played, cores destroyed, conditions triggered, pickups collected; the fewer
            // the turns, the larger their bonus.
            Assert.Contains(this.log, l => l == $"Post-game: {end}, stats {stats}");
            // The first stat holds the turns bonus, compared to 3 decimal places.
            Assert.Equal(turnsBonus, Game.postGameData.stats[0].value, 3);
            // The alert's text is written to the log on an indented line.
            Assert.Contains(this.log, l => l.StartsWith($"  [{alert}Text] "));
        }

        [Fact]
        public void ASecondFightViewControllerLeavesTheFirstInCharge()
        {
            this.StartSwordFight();
            FightViewController first = FightViewController.I;
            // A copy of the controller's object runs for a frame, yet the static instance stays
            // the first one.
            Object.Instantiate(first.gameObject);
            EngineLoop.Frame();

            Assert.Same(first, FightViewController.I);
        }

        [Fact]
        public void FightCompleteExceptionEndsTheFightWithItsCondition()
        {
            Host host = this.StartSwordFight();
            bool thrown = false;
            FightManager.I.onPlayerTurnEnd += () =>
            {
                // The flag lets the handler throw only once, so later turn ends run normally.
                if (thrown) return;
                thrown = true;
                throw new FightCompleteException(EndCondition.BEAST_FLEE);
            };
            host.Command("key T");
            host.Command("wait 300");

            Assert.Equal(EndCondition.BEAST_FLEE, Game.postGameData.endCondition);
        }

        [Fact]
        public void AnEntityEnabledByATurnListenerLetsTheTurnGoOn()
        {
            Host host = this.StartSwordFight();
            Entity first = Entity.allEntities.First(e => e.team == EntityTeam.BEAST_1);
            // Picks a beast scale other than the first beast entity and disables it.
            Entity scale = FightManager.I.beast.GetComponentsInChildren<BeastBreaker.Beasts.Parts.BeastScale>().Select(s => s.GetComponent<Entity>()).First(e => e != first);
            scale.gameObject.SetActive(false);
            // The scale comes back during the first entity's turn start, so the set of live
            // entities changes while the turn runs.
            first.onTurnStart += () => scale.gameObject.SetActive(true);
            host.Command("key T");
            this.WaitForPlayerTurn(2);

            Assert.DoesNotContain(this.log, l => l.Contains("Exception"));
        }

        [Fact]
        public void ShotBouncesOffTheWallAndBreaksAScale()
        {
            Host host = Game.Start(1, null, this.log.Add);
            // A small arena puts the bottom wall between the spawn point and the lowest scale.
            Beast beastPrefab = Build.Prefabs<Beast>().First(b => b.name == "Basic");
            Entity scale = beastPrefab.GetComponentsInChildren<BeastBreaker.Beasts.Parts.BeastScale>(true).Select(s => s.GetComponent<Entity>()).OrderBy(e => e.transform.position.y).First();
            // The prefab is changed before the fight spawns it, so the live beast gets a 1200
            // arena and a spawn point 260 below the origin at the lowest scale's x.
            beastPrefab.arenaSize = 1200f;
            beastPrefab.GetComponent<AvatarSpawnPoints>().points[0] = new Vector2(scale.transform.position.x, -260f);
            host.Command("gui Test Setup");
            host.Command("button Sword");
            this.WaitForPlayerTurn(1);
            // The prefab's entity is not the live one, so the scale is looked up again by name in
            // the scene.
            scale = Shown<Entity>(scale.name);

            host.Command("key Q");
            // Aims at y -360, below the spawn point at -260 and away from the scale.
            host.Command($"aim {scale.transform.position.x} -360");
            host.Command("click");

            // Aimed away from the scale, the slash reaches it only off the wall.
            Assert.False(scale.isAlive);
        }

        [Fact]
        public void GoldScaleGivesAnActionAndAmmo()
        {
            Host host = this.StartSwordFight();
            var avatar = FightManager.I.avatar;
            // Ammo starts at 1, so the gold scale's extra is visible as 2.
            avatar.ammo.SetAmount(1);
            Vector3 gold = FightManager.I.beast.goldScale.transform.position;

            host.Command("key Q");
            host.Command($"aim {gold.x} {gold.y}");
            host.Command("click");

            // The slash spent one of the two actions; the gold scale gave it back.
            Assert.False(FightManager.I.beast.goldScale);
            Assert.Equal(2, avatar.actions.amount);
            Assert.Equal(2, avatar.ammo.amount);
            Assert.Contains(this.log, l => l.EndsWith("] +1 Action!"));
            // The run's squash and stretch has settled back.
            Assert.True((avatar.GetComponent<BeastBreaker.Player.AvatarView>().root1.localScale - Vector3.one).magnitude < 0.01f);
        }
    }
}
