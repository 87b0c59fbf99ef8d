/*
 * Plays real fights against each beast through Game.Start and checks the outcome through log
 * lines, the avatar's lost health, the beast's parts and its brain's plan. Fight starts a battle
 * for the named beast, runs to the player's first turn and keeps the beast and its brain. EndTurn
 * presses T and runs the engine loop until a new player-turn log line appears or the fight ends.
 * The other helpers kill parts, add condition buildup or fire abilities. Every test resets
 * EngineLoop before calling Fight, and the helpers read the host and beast fields that Fight sets.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Appearance;
using BeastBreaker.Beasts.Brains;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Data;
using Play;
using UnityEngine;
using Xunit;
using Avatar = BeastBreaker.Player.Avatar;

namespace Tests
{
    public class BeastTests
    {
        /// <summary>
        /// EndTurn counts the log lines that begin with this prefix, one per player turn, to tell
        /// when the next turn has come.
        /// </summary>
        private const string PlayerTurn = "Phase: Resolve Avatar Turn";
        /// <summary>
        /// Game.Start is given log.Add, so every logged line lands here. The list is never cleared,
        /// so the first test's loop over all brains keeps adding to one list.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private Host host;
        private Beast beast;

        /// <summary>
        /// Health lost so far, computed as max minus amount. For example, max 3 with amount 1 gives
        /// 2. Tests compare this with strength to check that exactly one full hit landed.
        /// </summary>
        private Avatar avatar => FightManager.I.avatar;
        private int strength => this.beast.stats.strength;
        private int hurt => this.avatar.entity.health.max - this.avatar.entity.health.amount;

        /// <summary>The fight against the named beast through BattleSetup, at the player's first turn.</summary>
        private T Fight<T>(string name, WeaponType weapon = WeaponType.Sword) where T : BeastBrain
        {
            // Game.Start is called with 1 and a BattleSpec naming the beast and weapon, so the
            // fight goes through BattleSetup rather than a menu.
            this.host = Game.Start(1, new BattleSpec { beast = name, weapon = weapon }, this.log.Add);
            // No key is pressed here: this only runs the loop until the first player-turn line
            // appears.
            this.EndTurn(false);
            // The beast is read only after that wait, once FightManager.I holds the running fight.
            this.beast = FightManager.I.beast;
            // Casting throws InvalidCastException if the beast's brain is not a T, which fails the
            // test at once.
            return (T)this.beast.brain;
        }

        /// <summary>Ends the player's turn (T) and runs to the next one or to the fight's end.</summary>
        private void EndTurn(bool press = true)
        {
            // Counting before the key press means that only turn lines logged after it count as a
            // new turn.
            int turns = this.log.Count(l => l.StartsWith(PlayerTurn));
            if (press) Input.PressKey(KeyCode.T);
            // A "Phase: END" line also stops the wait, so a fight that finishes does not wait for
            // a turn that never comes.
            EngineLoop.RunUntil(() => this.log.Count(l => l.StartsWith(PlayerTurn)) > turns || this.log.Any(l => l.StartsWith("Phase: END")));
        }

        private T Part<T>(string name) where T : Component
        {
            // Inactive children are searched too. First throws if no component of type T has that
            // name.
            return this.beast.GetComponentsInChildren<T>(true).First(c => c.name == name);
        }

        private void Condition(BeastConditionType type)
        {
            // Buildup of 99 is added for the condition, then one second of loop time runs before
            // the test goes on.
            this.beast.AddConditionBuildup(type, 99);
            EngineLoop.RunSeconds(1f);
        }

        private void Shoot(float x, float y, string key = "Q")
        {
            // Sends three host commands in order: press the ability key (Q by default), aim at
            // world point (x, y), then click.
            foreach (string command in new[] { "key " + key, $"aim {x} {y}", "click" }) this.host.Command(command);
        }

        [Fact]
        public void EachBrainsBeastPlaysARoundAndItsAttackHitsOnce()
        {
            // Finds every BeastBrain subclass in its assembly and turns each type name into a
            // beast name by removing "Brain". For example, RiggedBoarBrain becomes "RiggedBoar"
            // and FrogBrain becomes "Frog".
            foreach (string name in typeof(BeastBrain).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BeastBrain))).Select(t => t.Name.Replace("Brain", "")))
            {
                // Reset on each pass so that every beast's fight starts from a fresh engine loop.
                EngineLoop.Reset();
                this.Fight<BeastBrain>(name);
                this.EndTurn();
                // The name goes into both tuples so that a failure shows which beast dealt the
                // wrong damage.
                Assert.Equal((name, this.strength), (name, this.hurt));
                Assert.Contains(this.log, l => l.StartsWith($"{this.beast.name}: Received Beast Turn Resolved Signal"));
            }
        }

        [Fact]
        public void BoarTelegraphsOnlyItsPlanWhichADistractCancelsAndSwipesTheSideItTurnedTo()
        {
            EngineLoop.Reset();
            var boar = this.Fight<RiggedBoarBrain>("RiggedBoar", WeaponType.Hammer);
            Assert.Equal("Impale Center", boar.plan);
            // Of all the beast's attacks, only Impale is active, matching the single telegraphed
            // plan.
            Assert.Equal(new[] { "Impale" }, this.beast.GetAllAttacks().Where(a => a.isActive).Select(a => a.name));
            // The W ability aimed at the origin. After it, Impale's mesh is hidden, and the next
            // turn deals no damage and shows the mesh again.
            this.Shoot(0f, 0f, "W");
            BeastAttack impale = this.beast.GetAttack("Impale");
            Assert.False(impale.meshGenerator.meshRenderer.enabled);
            this.EndTurn();
            Assert.Equal((0, true), (this.hurt, impale.meshGenerator.meshRenderer.enabled));
            // Placing the avatar far out at x 2000 makes the next plan Swipe Side with the Turned
            // Around flag set. That turn still deals 0, and the turn after lands one full hit.
            this.avatar.transform.position = new Vector3(2000f, 0f);
            this.EndTurn();
            Assert.Equal(("Swipe Side", true, 0), (boar.plan, this.beast.animator.GetBool("Turned Around"), this.hurt));
            this.EndTurn();
            Assert.Equal(this.strength, this.hurt);
        }

        [Fact]
        public void RiggedFrogBackKicksOnlyTheSouth()
        {
            EngineLoop.Reset();
            Assert.Equal("Back Kick", this.Fight<RiggedFrogBrain>("RiggedFrog").plan);
            // At y 1500 the avatar is outside the area the planned Back Kick reaches, so the turn
            // deals no damage.
            this.avatar.transform.position = new Vector3(0f, 1500f);
            this.EndTurn();
            Assert.Equal(0, this.hurt);
        }

        [Fact]
        public void SharksTelegraphScaleOpensTheBeastAndRefundsAnAction()
        {
            EngineLoop.Reset();
            var shark = this.Fight<RiggedSharkBrain>("RiggedShark");
            Assert.Equal("Center Snaps", shark.plan);
            Assert.NotNull(shark.dorsalScale2.GetComponent<TriggerTile>());
            // One action is spent first so that a refund can show up as the amount climbing back
            // to max.
            this.avatar.actions.Lose(1);
            // Killing the telegraphing dorsal scale, then one second of loop, yields: actions back
            // to max, a second set-up signal in the log and its TriggerTile removed.
            shark.dorsalScale2.entity.Die(null, false);
            EngineLoop.RunSeconds(1f);
            Assert.Equal((this.avatar.actions.max, 2), (this.avatar.actions.amount, this.log.Count(l => l.Contains("Received Beast Turn Set Up Signal"))));
            Assert.Null(shark.dorsalScale2.GetComponent<TriggerTile>());
            // A negative y scale on the flip constraint's constrained object is how the opened,
            // flipped state is checked.
            Assert.True(shark.flipConstraint.data.constrainedObject.localScale.y < 0f);
            this.EndTurn();
            Assert.Equal(0, this.hurt);
        }

        [Fact]
        public void SharksTailStrikeFlipsToTheWest()
        {
            EngineLoop.Reset();
            var shark = this.Fight<RiggedSharkBrain>("RiggedShark");
            // At (-2000, 1500) the avatar is to the west. After the turn the plan is Tail Strike
            // with no damage yet, and the flip shows as a negative x scale.
            this.avatar.transform.position = new Vector3(-2000f, 1500f);
            this.EndTurn();
            Assert.Equal(("Tail Strike", 0), (shark.plan, this.hurt));
            Assert.True(shark.flipConstraint.data.constrainedObject.localScale.x < 0f);
            // The Tail Strike planned the turn before lands now for the beast's full strength.
            this.EndTurn();
            Assert.Equal(this.strength, this.hurt);
        }

        [Fact]
        public void FrogHidesItsCroakersAndCroaks()
        {
            EngineLoop.Reset();
            var frog = this.Fight<FrogBrain>("Frog");
            var croaks = new List<string>();
            // Every custom event name the beast raises is recorded, so the test can check that
            // exactly one "Croak" came during the turn.
            this.beast.onCustomEvent += croaks.Add;
            this.EndTurn();
            Assert.False(frog.croakers[0].gameObject.activeSelf);
            Assert.Equal(new[] { "Croak" }, croaks);
        }

        [Fact]
        public void TriggerAreasHoldTheAvatar()
        {
            EngineLoop.Reset();
            var draft = this.Fight<RoughDraftBrain>("RoughDraft");
            // At the player's first turn the avatar is inside centerArea but not leftArea.
            Assert.Equal((true, false), (draft.IsAvatarInArea(draft.centerArea), draft.IsAvatarInArea(draft.leftArea)));
        }

        [Fact]
        public void LosingACoreRefillsTheFleeMeter()
        {
            EngineLoop.Reset();
            var beetle = this.Fight<BeetleBrain>("Beetle");
            this.EndTurn();
            // After one turn the flee meter is at 2.
            Assert.Equal(2, FightManager.I.flee.amount);
            beetle.armBone.GetComponentInChildren<BeastCore>().entity.Die(null, false);
            // Checked right after Die, with no loop time in between, so the refill to 3 happens
            // within that call.
            Assert.Equal(3, FightManager.I.flee.amount);
        }

        [Fact]
        public void TheTorsoTakesItsLinkedArmAndTheBeastDies()
        {
            EngineLoop.Reset();
            var beetle = this.Fight<BeetleBrain>("Beetle");
            BeastCore claw = beetle.armBone.GetComponentInChildren<BeastCore>();
            beetle.torsoCore.entity.Die(null, false);
            this.EndTurn();
            // Killing the torso core brings down the linked arm's claw and bone by the next turn.
            // The claw is not listed among destroyedCores, and the fight ends with BEAST_DIED.
            Assert.Equal((false, false, false), (claw.entity.isAlive, beetle.armBone.isAlive, this.beast.destroyedCores.Contains(claw)));
            Assert.Equal(EndCondition.BEAST_DIED, FightManager.I.endCondition);
        }

        [Fact]
        public void TheGoldScaleIsRerolledFromUnpoppedScales()
        {
            EngineLoop.Reset();
            this.Fight<BasicBrain>("Basic");
            BeastScale gold = this.beast.goldScale;
            Renderer renderer = gold.tile.innerTile.meshRenderer;
            // At the start, the gold scale's inner tile shows the appearance's gold scale
            // material.
            Assert.Equal(this.beast.GetComponent<BeastAppearance>().goldScaleMaterial, renderer.sharedMaterial);
            gold.entity.Die(null, false);
            // As soon as the gold scale dies, and before any loop time, its tile switches to a
            // material named "Scale" and the beast has no gold scale.
            Assert.Equal(("Scale", (BeastScale)null), (renderer.sharedMaterial.name, this.beast.goldScale));
            this.EndTurn();
            // After a turn a new gold scale has been chosen, and it is not the popped one.
            Assert.NotEqual(gold, this.beast.goldScale);
        }

        [Fact]
        public void APoppedScaleRegrowsNextToItsCore()
        {
            EngineLoop.Reset();
            this.Fight<BasicBrain>("Basic");
            BeastScale scale = this.beast.allScales.First();
            scale.entity.Die(null, false);
            this.EndTurn();
            // One turn after popping, the scale is alive again and the popped list is empty.
            Assert.Equal((true, 0), (scale.entity.isAlive, this.beast.poppedScales.Count));
        }

        [Fact]
        public void AFlashWithNoFadeResolvesAtOnce()
        {
            EngineLoop.Reset();
            this.Fight<BasicBrain>("Basic");
            bool resolved = false;
            // With a fade of 0 the Then callback runs synchronously, so the flag is set without
            // running the loop.
            this.beast.allScales.First().tile.Flash(Color.white, 0f).Then(() => resolved = true);
            Assert.True(resolved);
        }

        [Fact]
        public void ScarLowersDefenseAndStopsRegrowth()
        {
            EngineLoop.Reset();
            this.Fight<MiniBeastBrain>("MiniBeast");
            // Scar buildup leaves defense at 1, and a scale popped afterwards is still dead after
            // the next turn.
            this.Condition(BeastConditionType.Scar);
            BeastScale scale = this.beast.allScales.First();
            scale.entity.Die(null, false);
            this.EndTurn();
            Assert.Equal((1, false), ((int)this.beast.stats.defense, scale.entity.isAlive));
        }

        [Fact]
        public void AThornHurtsTheAvatarThatBouncesOffItsBarrier()
        {
            EngineLoop.Reset();
            this.Fight<DiamondBrain>("Diamond");
            // Q fired at the origin: the avatar takes exactly thornDamage and the Spikes part
            // stays alive.
            this.Shoot(0f, 0f);
            Assert.Equal(this.beast.thornDamage, this.hurt);
            Assert.True(this.Part<Entity>("Spikes").isAlive);
        }

        [Fact]
        public void TheShellPassesItsDamageToTheCoreAndAShallowHitGrindsAlongIt()
        {
            EngineLoop.Reset();
            this.Fight<GunTurtleBrain>("GunTurtle");
            // The shot is aimed at (110, -300). The first vital loses health even though the hit
            // lands on the Shell, a RedirectEntity tagged BeastRedirect.
            this.Shoot(110f, -300f);
            Assert.True(this.beast.vitals[0].health.amount < this.beast.vitals[0].health.max);
            Assert.Equal("BeastRedirect", this.Part<RedirectEntity>("Shell").tag);
            // The shallow slash grinds along the shell and keeps its move to the last of its 5
            // steps.
            Assert.Equal((true, "Shell"), this.avatar.projectile.movePath.impacts.Select(i => (i.isGrind, i.hitEntities[0].name)).First());
            Assert.Equal(5, this.avatar.projectile.stepsMoved);
        }

        [Fact]
        public void GrowthRegrowsTheTailWithItsBarrierAndItsAttack()
        {
            EngineLoop.Reset();
            this.Fight<MiniBeastBrain>("MiniBeast");
            // Killing the Tail turns off the Tail Guard collider and the tail's bone together.
            var guard = this.Part<Collider2D>("Tail Guard");
            var bone = this.Part<Entity>("Tail").GetComponentInParent<BeastBone>();
            this.Part<Entity>("Tail").Die(null, false);
            Assert.Equal((false, false), (guard.enabled, bone.isAlive));
            this.EndTurn();
            // After one turn both are back, the avatar took no damage and no cores are listed as
            // destroyed.
            Assert.Equal((0, true, true, 0), (this.hurt, guard.enabled, bone.isAlive, this.beast.destroyedCores.Count));
        }

        [Fact]
        public void AngerRaisesAggroAndFreezesTheFleeMeter()
        {
            EngineLoop.Reset();
            this.Fight<BasicBrain>("Basic");
            this.Condition(BeastConditionType.Anger);
            this.EndTurn();
            // Anger buildup, then one turn, gives aggro 4 and a flee meter still at 3.
            Assert.Equal((4, 3), ((int)this.beast.stats.aggro, FightManager.I.flee.amount));
        }

        [Fact]
        public void SlowDelaysTheAttackByATurn()
        {
            EngineLoop.Reset();
            this.Fight<BasicBrain>("Basic");
            this.Condition(BeastConditionType.Slow);
            this.EndTurn();
            // Slow: the first turn deals 0 damage and logs one wait for the setup signal. The
            // delayed attack lands in full on the second turn.
            Assert.Equal((0, 1), (this.hurt, this.log.Count(l => l.Contains("Waiting for Setup Signal"))));
            this.EndTurn();
            Assert.Equal(this.strength, this.hurt);
        }

        [Fact]
        public void StunHidesTheAttackAndSkipsTwoTurns()
        {
            EngineLoop.Reset();
            this.Fight<BasicBrain>("Basic");
            this.Condition(BeastConditionType.Stun);
            // Stun puts the animator's base layer into the Stunned state and hides the Bite
            // attack's mesh at once.
            Assert.True(this.beast.animator.GetCurrentAnimatorStateInfo(0).IsName("Stunned"));
            Assert.False(this.beast.GetAttack("Bite").meshGenerator.meshRenderer.enabled);
            this.EndTurn();
            this.EndTurn();
            // Two full turns pass with no damage, and the log holds the beast's stunned-signal
            // line.
            Assert.Equal(0, this.hurt);
            Assert.Contains(this.log, l => l.StartsWith("Basic(Clone): Received Beast Stunned Signal"));
        }

        [Fact]
        public void WeakLowersStrengthAndHalvesTheAttack()
        {
            EngineLoop.Reset();
            this.Fight<MiniBeastBrain>("MiniBeast");
            this.Condition(BeastConditionType.Weak);
            this.EndTurn();
            // Weak buildup, then one turn: strength drops to 1, Nip's damageModifier is 0.5 and
            // the avatar loses 1 health.
            Assert.Equal((1, 0.5f, 1), (this.strength, this.beast.GetAttack("Nip").damageModifier, this.hurt));
        }
    }
}
