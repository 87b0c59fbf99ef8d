/*
 * Plays real fights against the first beast through the Play host's text commands and the engine
 * loop, adds avatar status effects through the debug panel, then asserts on the avatar's effects,
 * their views, beast parts and the log. Fight starts the game with the log collector as output,
 * picks the sword from Test Setup when no battle is given, and waits for the first avatar turn.
 * The shared log is both the record that tests search for sounds and stamps and the clock that
 * Turn waits on. Each test calls EngineLoop.Reset first so objects from earlier tests do not carry
 * over.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Data;
using BeastBreaker.Player.StatusEffects;
using Play;
using UnityEngine;
using Xunit;
using Avatar = BeastBreaker.Player.Avatar;

namespace Tests
{
    /// <summary>
    /// The player status effects, added with the debug tool as the game does, in fights against
    /// the first beast (three scales in front of the core "Body", Scale B facing the avatar), whose
    /// Bite comes from the Body.
    /// </summary>
    public class StatusEffectTests
    {
        /// <summary>
        /// Every line the game writes; Turn counts its phase lines and tests search it for sounds
        /// and stamps.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private Host host;

        private static Avatar avatar => FightManager.I.avatar;

        /// <summary>A sword fight from TestSetup, or the one given, at the player's first turn.</summary>
        private void Fight(BattleSpec battle = null)
        {
            this.host = Game.Start(1, battle, this.log.Add);
            // With no BattleSpec the fight is picked through the Test Setup screen's Sword button.
            if (battle == null) this.Run("gui Test Setup", "button Sword");
            this.Turn(1);
        }

        /// <summary>
        /// Waits until the count-th "Phase: Resolve Avatar Turn" line has been logged, so Turn(2)
        /// returns once the beast has acted and the avatar's second turn has begun; a false result
        /// from RunUntil fails the test.
        /// </summary>
        private void Turn(int count) => Assert.True(EngineLoop.RunUntil(() => this.log.Count(l => l.StartsWith("Phase: Resolve Avatar Turn")) >= count));

        private void Run(params string[] commands)
        {
            // Each command is checked on its own, with its text as the failure message, so a
            // command the host rejects fails at once and names itself.
            foreach (string command in commands) Assert.True(this.host.Command(command), command);
        }

        /// <summary>Adds the named status effect with this value through the debug panel.</summary>
        private void Add(string name, int value) => this.Run("key BackQuote", "button Add Avatar Status Effect", "button " + name, "type " + value, "button OK", "key BackQuote");

        /// <summary>
        /// temporary chooses between the avatar's lasting and temporary effect of this type; tests
        /// expect null when there is none.
        /// </summary>
        private static StatusEffect Status<T>(bool temporary = false) => avatar.GetStatusEffectOfType(typeof(T), temporary);

        /// <summary>
        /// First throws when no entity under the beast has this name.
        /// </summary>
        private static Entity Part(string name) => FightManager.I.beast.GetComponentsInChildren<Entity>().First(e => e.name == name);

        [Fact]
        public void DuplicatesStackOrKeepTheLargerAndTemporaryOnesLastOneAbilityUnlisted()
        {
            EngineLoop.Reset();
            this.Fight();
            // Vigor stacks (2 + 3 = 5) while Invulnerable keeps the larger value (3 over 1), and
            // each type has a single view, so two views in all.
            this.Add("Vigor", 2);
            this.Add("Vigor", 3);
            this.Add("Invulnerable", 3);
            this.Add("Invulnerable", 1);
            Assert.Equal((5, 3), (Status<VigorStatus>().value.amount, Status<InvulnerableStatus>().value.amount));
            Assert.Equal(2, Object.FindObjectsOfType<StatusEffectView>().Length);

            // Once Vigor's content is marked temporary, the next Vigor is a separate third effect
            // with no view of its own; after the Q ability is used the temporary one is gone and
            // the lasting 5 remains.
            ItemContent.statusEffects["Vigor"].isTemporary = true;
            this.Add("Vigor", 1);
            Assert.Equal(3, avatar.GetComponentsInChildren<StatusEffect>().Length);
            Assert.Equal(2, Object.FindObjectsOfType<StatusEffectView>().Length);
            this.Run("key Q", "aim -2000 -700", "click");
            Assert.Null(Status<VigorStatus>(true));
            Assert.Equal(5, Status<VigorStatus>().value.amount);
        }

        [Fact]
        public void ProtectionRemovesANewNegativeEffectForAStack()
        {
            EngineLoop.Reset();
            this.Fight(new BattleSpec { weapon = WeaponType.Hammer });
            ((ProtectionStatus)ItemContent.statusEffects["Protection"]).preventChance = 1f;
            this.Add("Protection", 2);
            // The hammer's R ability is expected to give IncreaseHaste, which Protection stops for
            // one of its two stacks, while the Vigor added next gets through; Protection and Vigor
            // then leave two views.
            this.Run("key R", "aim -2000 -700", "click");
            this.Add("Vigor", 1);
            Assert.Null(Status<IncreaseHasteStatus>());
            Assert.NotNull(Status<VigorStatus>());
            Assert.Equal(1, Status<ProtectionStatus>().value.amount);
            Assert.Equal(2, Object.FindObjectsOfType<StatusEffectView>().Length);
        }

        [Fact]
        public void HardenedTurnsTheHitTakenIntoBlock()
        {
            EngineLoop.Reset();
            this.Fight();
            this.Add("Hardened", 1);
            // After key T the test waits for the second avatar turn, so the beast's Bite has
            // landed in between.
            this.Run("key T");
            this.Turn(2);
            // Damage taken is measured as max minus current health, and Hardened must have turned
            // exactly that into block before being used up.
            int hurt = avatar.entity.health.max - avatar.entity.health.amount;
            Assert.True(hurt > 0);
            Assert.Equal(hurt, avatar.entity.block.amount);
            Assert.Null(Status<HardenedStatus>());
            Assert.Contains("Sound: event:/Status/Hardened", this.log);
        }

        [Fact]
        public void InvulnerableAvatarStrikesTheAttackerBackAndRipostesWithAnExtraAction()
        {
            EngineLoop.Reset();
            this.Fight();
            this.Add("Invulnerable", 1);
            this.Add("Retaliate", 2);
            this.Add("Riposte", 1);
            this.Run("key T");
            this.Turn(2);

            // Invulnerable lets no damage through and stays, Retaliate's strike leaves the Body at
            // 1 health and is gone, and Riposte leaves one action above max and is gone.
            Assert.Equal(avatar.entity.health.max, avatar.entity.health.amount);
            Assert.NotNull(Status<InvulnerableStatus>());
            Assert.Equal(1, Part("Body").health.amount);
            Assert.Contains("  [Stamp RETALIATED] RETALIATED", this.log);
            Assert.Null(Status<RetaliateStatus>());
            Assert.Equal(avatar.actions.max + 1, avatar.actions.amount);
            Assert.Null(Status<RiposteStatus>());
        }

        [Fact]
        public void ConcentrationMakesAbilitiesFreeAndAPaidOneSpendsAStack()
        {
            EngineLoop.Reset();
            this.Fight();
            this.Add("Concentration", 1);
            // Index 2 is taken as the ability that key E uses in the second step.
            var rush = avatar.weapon.playerAbilities[2];
            // Q is expected to leave the single Concentration stack in place; E then spends it,
            // with charge still 0 and E's cost back at its base value afterwards.
            this.Run("key Q", "aim -2000 -700", "click");
            Assert.Equal(1, Status<ConcentrationStatus>().value.amount);

            this.Run("key E", "aim -2000 -700", "click");
            Assert.Null(Status<ConcentrationStatus>());
            Assert.Equal(0, avatar.charge.amount);
            Assert.Equal(rush.baseChargeCost, rush.chargeCost.amount);
        }

        [Fact]
        public void HasteAndLaunchAddTheirStacksToTheStepsOfTheirMovement()
        {
            EngineLoop.Reset();
            this.Fight();
            // Haste stacks sum to 2 + 1 = 3 on the sword slash's steps, and Launch's 4 go to the
            // consumable bomb's steps, each on top of its projectile's base steps.
            this.Add("IncreaseHaste", 2);
            this.Add("IncreaseLaunch", 4);
            this.Add("IncreaseHaste", 1);
            var slash = avatar.weapon.playerAbilities[0];
            var bomb = avatar.GetComponentInChildren<Consumable>().ability;
            Assert.Equal(slash.projectileData.baseSteps + 3, (int)slash.steps);
            Assert.Equal(bomb.projectileData.baseSteps + 4, (int)bomb.steps);
        }

        [Fact]
        public void VigorAddsADamageToAHitPartAboveOneHealth()
        {
            EngineLoop.Reset();
            this.Fight();
            this.Add("Vigor", 1);
            Entity scale = Part("Body Scale B");
            // Three health means the three single points of damage listed below exactly kill the
            // scale.
            scale.health.SetAmount(3);
            this.Run("key Q", "aim 0 0", "click");
            // 1 from the slash, 1 from Vigor and 1 from the Explosive essence's blast.
            Assert.Equal(0, scale.health.amount);
            Assert.Null(Status<VigorStatus>());
        }
    }
}
