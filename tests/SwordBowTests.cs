/*
 * Plays sword and bow abilities in real fights against the first beast and checks their effects on
 * the avatar, beast parts, projectiles and log. Fight starts a battle with the chosen weapon, sets
 * charge once the avatar exists but before the first avatar turn is logged, and can then move the
 * avatar along the vertical through the origin so aims at 0 0 reach the core or scales from a
 * known spot. Use is one ability use: a key selects it, aim points it and a click fires, and most
 * tests read state right after those commands return.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;
using BeastBreaker.Player.StatusEffects;
using Play;
using UnityEngine;
using Xunit;
using Avatar = BeastBreaker.Player.Avatar;

namespace Tests
{
    /// <summary>
    /// The avatar, sword and bow content in fights against the first beast (a core "Body" at the
    /// origin behind three scales; the avatar starts at 0 -700).
    /// </summary>
    public class SwordBowTests
    {
        private readonly List<string> log = new List<string>();

        /// <summary>
        /// A prefix match, so a check ignores whatever text follows the given start of a line.
        /// </summary>
        private bool Logged(string line) => this.log.Any(l => l.StartsWith(line));

        private static Avatar avatar => FightManager.I.avatar;

        /// <summary>
        /// The true argument includes inactive parts, so a part that is no longer active can still
        /// be looked up.
        /// </summary>
        private static Entity Part(string name) => FightManager.I.beast.GetComponentsInChildren<Entity>(true).First(e => e.name == name);

        /// <summary>
        /// A fight entered through BattleSetup, run to the avatar's first turn with this charge and,
        /// if given, the avatar moved to x y.
        /// </summary>
        private Host Fight(WeaponType weapon, int charge = 0, float? y = null)
        {
            Host host = Game.Start(1, new BattleSpec { weapon = weapon }, this.log.Add);
            EngineLoop.RunUntil(() => FightManager.I.avatar != null);
            // Charge is set before the wait for the first turn, so the abilities' charge costs see
            // it from the start.
            avatar.charge.SetAmount(charge);
            EngineLoop.RunUntil(() => this.Logged("Phase: Resolve Avatar Turn"));
            // x stays 0, putting the avatar on the vertical through the core at the origin.
            if (y != null) avatar.transform.position = new Vector3(0f, y.Value, 0f);
            return host;
        }

        private static void Use(Host host, string key, string aim)
        {
            host.Command("key " + key);
            host.Command("aim " + aim);
            host.Command("click");
        }

        [Fact]
        public void SlashFromTestSetupRunsTheAvatarThroughAScale()
        {
            EngineLoop.Reset();
            Host host = Game.Start(1, null, this.log.Add);
            host.Command("gui Test Setup");
            host.Command("button Sword");
            host.Command("key Q");
            host.Command("aim 0 0");
            Assert.Equal("+1", avatar.projectile.aimView.remainingField.text);
            // The shot is fired by pressing the mouse button directly; the test then waits for the
            // Animator's StopDown state with 120 as RunUntil's limit, and runs 60 more before
            // checking.
            Input.PressMouseButton(0);
            Assert.True(EngineLoop.RunUntil(() => avatar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("StopDown"), 120));
            host.Run(60);
            Assert.False(Part("Body Scale B").isAlive);
            Assert.True(avatar.transform.position.y > -700f);
            Assert.Equal(5, avatar.charge.amount);
            Assert.True(this.Logged("Sound: event:/Sword/Slash"));
        }

        [Fact]
        public void ShotMovesAtTheSettingsSecondsPerSecond()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Sword);
            host.Command("key Q");
            host.Command("aim -2000 -700");
            Input.PressMouseButton(0);
            Assert.True(EngineLoop.RunUntil(() => avatar.transform.position.x < 0f));
            // The first frame of the run: its speed in steps over secondsPerSecond (sped up by one
            // frame) of world time.
            float seconds = World.deltaTime * (GameSettings.I.secondsPerSecond + GameSettings.I.secondsSpeedUp * World.deltaTime);
            // x after one frame = -(speed as whole steps) × stepSize × seconds, compared to two
            // decimal places; the int cast drops any fraction of the speed.
            Assert.Equal(-(int)avatar.projectile.speed * GameSettings.I.stepSize * seconds, avatar.transform.position.x, 2);
        }

        [Fact]
        public void SwordTurnEndsWhenItsActionsAreSpent()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Sword);
            Use(host, "Q", "-2000 -700");
            // One Q leaves one action and the beast attack phase has not started; one more click
            // spends the last action and the beast attack phase is logged.
            Assert.Equal(1, avatar.actions.amount);
            Assert.False(this.Logged("Phase: Resolve Beast Attack"));
            host.Command("click");
            Assert.True(this.Logged("Phase: Resolve Beast Attack"));
        }

        [Fact]
        public void BowTurnEndsWhenItsAmmoIsSpent()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Bow);
            Use(host, "W", "-2000 -700");
            // After W, one ammo and two actions are left and the turn goes on; the Q shot that
            // follows ends the turn although actions remain, since the ammo runs out.
            Assert.Equal(1, avatar.ammo.amount);
            Assert.Equal(2, avatar.actions.amount);
            Assert.False(this.Logged("Phase: Resolve Beast Attack"));
            Use(host, "Q", "-2000 -700");
            Assert.True(this.Logged("Phase: Resolve Beast Attack"));
        }

        [Fact]
        public void ShieldBashSpendsBlockForDamage()
        {
            EngineLoop.Reset();
            // From 0 400, bashing toward 0 0 is expected to leave the Body at 1 health and the
            // avatar with 1 block.
            Host host = this.Fight(WeaponType.Sword, 0, 400f);
            Use(host, "W", "0 0");
            Assert.Equal(1, Part("Body").health.amount);
            Assert.Equal(1, avatar.entity.block.amount);
        }

        [Fact]
        public void BloodRushTradesHealthForStrengthDuringTheAbility()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Sword, 10, 600f);
            Avatar rusher = avatar;
            Entity body = Part("Body");
            // Block 2 and one IncreaseStrength are set up so the results show health paid while
            // block stays 2, and the rush's temporary strength gone afterwards, leaving strength
            // 1.
            rusher.entity.block.SetAmount(2);
            rusher.AddStatusEffect(ItemContent.statusEffects["IncreaseStrength"], 1);
            body.health.SetAmount(5);
            Use(host, "E", "0 0");
            Assert.Equal(2, rusher.entity.health.amount);
            Assert.Equal(2, rusher.entity.block.amount);
            Assert.Equal(1, body.health.amount);
            Assert.Equal(1, rusher.strength.value);
            Assert.Null(rusher.GetStatusEffectOfType(typeof(IncreaseStrengthStatus), true));
        }

        [Fact]
        public void ExecuteHealsHalvesACoreAndBuildsStunAfterTwoSteps()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Sword, 20, 400f);
            // Starting at 2 health gives Execute's heal room to show, from 2 to 3.
            avatar.entity.health.SetAmount(2);
            Use(host, "R", "0 0");
            Assert.Equal(3, avatar.entity.health.amount);
            Assert.Equal(2, Part("Body").health.amount);
            Assert.Equal(2, FightManager.I.beast.GetConditionBuildup(BeastConditionType.Stun).amount);
        }

        [Fact]
        public void ShotArrowSticksInThePartItHits()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Bow, 0, 600f);
            Use(host, "Q", "0 0");
            // Single picks the one stuck-arrow copy that has moved, and throws if none or more
            // than one match.
            Projectile arrow = Projectile.allProjectiles.Single(p => p.name == "StuckArrow(Clone)" && p.stepsMoved > 0);
            Assert.Equal(Part("Body").transform, arrow.transform.parent);
            // 1 from the arrow and 1 from the Explosive essence's blast.
            Assert.Equal(1, Part("Body").health.amount);
            // Charge gained equals the steps the arrow moved.
            Assert.Equal(arrow.stepsMoved, avatar.charge.amount);

            // An impact on two living parts at once sticks the arrow in the first.
            var impact = new BeastBreaker.Records.ImpactRecord(arrow, Vector2.zero, Vector2.up, Vector2.up, Vector2.down, 2, true, false);
            impact.AddEntity(Part("Body"));
            impact.AddEntity(Part("Body Scale B"));
            Object.FindObjectOfType<BeastBreaker.Player.Ability.Effects.StickToPartEffect>().OnProjectileImpact(arrow, impact, null).GetAwaiter().GetResult();
            Assert.Equal(Part("Body").transform, arrow.transform.parent);

            // A collected arrow is gone before the part it stuck in dies.
            Object.Destroy(arrow.gameObject);
            // One frame lets Unity's end-of-frame Destroy take effect before the Body is killed
            // through the menu command; the test passes if no logged line mentions an exception.
            host.Run(1);
            host.Command("menu Body Die");
            Assert.DoesNotContain(this.log, l => l.Contains("Exception"));
        }

        [Fact]
        public void PhantomArrowShotAwayWrapsRoundToTheCoreForItsDistance()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Bow, 10);
            Entity body = Part("Body");
            // From 0 -700, aiming at 0 -1000 points away from the beast, yet the phantom arrow is
            // expected to take the Body to 0 health.
            Use(host, "E", "0 -1000");
            Assert.Equal(0, body.health.amount);
        }

        [Fact]
        public void BurstShotSplitsIntoShardsThatBlastWhereTheyStop()
        {
            EngineLoop.Reset();
            Host host = this.Fight(WeaponType.Bow, 20, 600f);
            Avatar archer = avatar;
            Entity body = Part("Body");
            host.Command("key R");
            host.Command("aim 0 0");
            Input.PressMouseButton(0);
            // Waits, with a limit of 240, for three Arrow(Clone) projectiles to exist, then runs
            // 240 more so the shards stop and blast.
            Assert.True(EngineLoop.RunUntil(() => Projectile.allProjectiles.Count(p => p.name == "Arrow(Clone)") == 3, 240));
            host.Run(240);
            Assert.Equal(0, archer.ammo.amount);
            Assert.Equal(0, body.health.amount);
        }
    }
}
