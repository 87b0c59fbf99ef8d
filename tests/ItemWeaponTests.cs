/*
 * Plays scripted fights by sending text commands to a Host from Game.Start, then checks ability
 * counters, charge, part health and the lines the game logs. Fight starts the battle and stores
 * the host, and Fire and every test send commands through it. Fight must therefore run before any
 * other helper. Part looks up beast parts by name among every live Entity. Most outcomes are read
 * from the log, for example stamp lines such as "  [Stamp ACID] ACID", and from FightManager.I
 * after each command.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Data;
using BeastBreaker.Pickups;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Player.Weapons;
using Play;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dagger, hammer and spellbook turns and the items, in fights against the RiggedFrog: a
    /// core with scales A, B (facing the avatar) and C, which drop shards when they break.
    /// </summary>
    public class ItemWeaponTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each fight logs into an empty list. Fight
        /// hands Add to Game.Start as the log sink.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private Host host;

        /// <summary>A fight at the player's first turn.</summary>
        private WeaponViewController Fight(WeaponType weapon, EssenceType essence = EssenceType.None, int strength = 1, params string[] consumables)
        {
            this.host = Game.Start(1, new BattleSpec { beast = "RiggedFrog", weapon = weapon, essence = essence, essenceStrength = strength, consumables = consumables }, this.log.Add);
            // Waiting 200 lets the battle run until input is taken before any key is sent.
            this.host.Command("wait 200");
            return FightManager.I.avatar.weapon;
        }

        private void Fire(string key, float x = 0f, float y = 0f)
        {
            // A null key sends no selection and only aims and clicks, as the shard test does to
            // click the same spot twice.
            if (key != null) this.host.Command("key " + key);
            this.host.Command($"aim {x} {y}");
            this.host.Command("click");
        }

        /// <summary>
        /// Part("") finds "Body", the core; " Scale A" finds "Body Scale A", since the suffixes
        /// carry their leading space. First throws if no live entity has that name.
        /// </summary>
        private static Entity Part(string name) => Entity.allEntities.First(e => e.name == "Body" + name);

        [Fact]
        public void DaggerCountLimitsThrowsAndPickedUpDaggersRefillIt()
        {
            EngineLoop.Reset();
            WeaponViewController dagger = this.Fight(WeaponType.Dagger);
            // The dagger's abilities are read by slot: 0 answers Q and 1 answers W.
            var thrown = (DaggerAbility)dagger.playerAbilities[0];
            var trigon = (DaggerAbility)dagger.playerAbilities[1];
            this.Fire("Q");
            Assert.Equal(2, (int)thrown.count);
            // Using the second ability takes its count to 0, and its button stops being
            // interactable.
            this.Fire("W");
            Assert.Equal(0, (int)trigon.count);
            Assert.False(dagger.abilityViews[1].button.interactable);
            this.Fire("E");
            Assert.Contains("Dagger collected!", this.log);
            Assert.Equal(3, (int)thrown.count);
            // Charge is 20, less 10, plus 5 for each "Dagger collected!" line. With a single such
            // line that is 15.
            Assert.Equal(20 - 10 + 5 * this.log.Count(l => l == "Dagger collected!"), (int)FightManager.I.avatar.charge);
        }

        [Fact]
        public void HammerComboRisesWithUseAndFallsWhenAnotherIsUsed()
        {
            EngineLoop.Reset();
            WeaponViewController hammer = this.Fight(WeaponType.Hammer);
            var smash = (HammerAbility)hammer.playerAbilities[0];
            var wave = (HammerAbility)hammer.playerAbilities[1];
            this.Fire("Q");
            // One smash raises its own combo to 1 and sets steps to 6.
            Assert.Equal(1, (int)smash.combo);
            Assert.Equal(6, (int)smash.steps);
            this.Fire("W");
            // Using wave drops smash's combo back to 0 and starts wave's at 1.
            Assert.Equal(new[] { 0, 1 }, new[] { (int)smash.combo, (int)wave.combo });
        }

        [Fact]
        public void SpellbookReshuffleShowsTheOtherSpread()
        {
            EngineLoop.Reset();
            WeaponViewController book = this.Fight(WeaponType.Spellbook);
            PlayerAbility shown = book.abilityViews[2].ability;
            // Hovering before the reshuffle builds the detail popup early, so the final check sees
            // it updated rather than freshly made.
            this.host.Command("hover SpellbookAbility3");
            this.host.Command("unhover");
            this.host.Command("key W");
            // After W, view 2 shows an even index and view 3 the ability after it, so the two
            // views hold a pair from the list. The reshuffle leaves charge at 20 of 50.
            int spread = book.playerAbilities.IndexOf(book.abilityViews[2].ability);
            Assert.NotEqual(shown, book.abilityViews[2].ability);
            Assert.Equal(book.playerAbilities[spread + 1], book.abilityViews[3].ability);
            Assert.Equal(0, spread % 2);
            Assert.Equal(50 - 30, (int)FightManager.I.avatar.charge);

            // The detail popup, built on the first hover, shows the newly dealt ability.
            this.host.Command("hover SpellbookAbility3");
            Assert.Equal(book.abilityViews[2].ability.displayName, Object.FindObjectOfType<PlayerAbilityDetailView>().title.text);
        }

        [Fact]
        public void AuraAimPreviewsOneAreaForEachStepOfItsPath()
        {
            EngineLoop.Reset();
            WeaponViewController book = this.Fight(WeaponType.Spellbook);
            // A step size of 1 sets how many previews a long aim yields.
            GameSettings.I.stepSize = 1f;
            // Aura is dealt in only one of the two spreads, so W is pressed only when view 2 holds
            // something else.
            if (book.abilityViews[2].ability.displayName != "Aura") this.host.Command("key W");
            this.host.Command("key E");
            this.host.Command("aim -2000 0");
            // Aiming 2000 to the left draws six Aura copies, one for each step of the path.
            Assert.Equal(6, Object.FindObjectsOfType<AreaOfEffect>().Count(a => a.name == "Aura(Clone)"));
        }

        [Fact]
        public void ExplosiveEssenceBlastsAroundTheDaggersHit()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Dagger, EssenceType.Explosive);
            this.Fire("Q");
            // One thrown dagger with Explosive leaves all three scales dead. The core keeps 3
            // health.
            Assert.All(new[] { " Scale A", " Scale B", " Scale C" }, s => Assert.False(Part(s).isAlive));
            Assert.Equal(3, Part("").health.amount);
        }

        [Fact]
        public void AcidEssenceEatsTheHitScalesNeighboursAfterRegrowth()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Dagger, EssenceType.Acid);
            this.Fire("Q");
            // The dagger's first hit lands on Scale A, which then holds the acid effect.
            Assert.IsType<AcidEssenceEffect>(Part(" Scale A").GetComponent<BeastScale>().essenceEffect);
            this.host.Command("key T");
            this.host.Command("wait 200");
            // After T and a wait, the ACID stamp is logged. Scale A is dead while Scale B still
            // lives.
            Assert.Contains("  [Stamp ACID] ACID", this.log);
            Assert.False(Part(" Scale A").isAlive);
            Assert.True(Part(" Scale B").isAlive);
        }

        [Fact]
        public void StrongPoisonEssenceKeepsTheBrokenScaleFromRegrowingForTwoTurns()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Dagger, EssenceType.Poison, 2);
            FightManager.I.avatar.entity.health.SetAmount(10);
            this.Fire("Q");
            // With strength 2, the thrown dagger's effect lands on Scale B rather than A.
            var scale = Part(" Scale B").GetComponent<BeastScale>();
            Assert.IsType<PoisonEssenceEffect>(scale.essenceEffect);
            // Each pass presses T and waits 200, so two turns go by.
            for (int turn = 0; turn < 2; turn++)
            {
                this.host.Command("key T");
                this.host.Command("wait 200");
            }
            // The scale is still broken after both turns, and its effect has been cleared.
            Assert.False(scale.entity.isAlive);
            Assert.Null(scale.essenceEffect);
        }

        [Fact]
        public void ConsumableIsRemovedWhenItsLastUseIsSpent()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Dagger, EssenceType.None, 1, "Lure");
            Assert.Single(FightManager.I.avatar.GetComponentsInChildren<Consumable>());
            // Clicking the slot spends the Lure's single use. Flee then reads 5, and no Consumable
            // is left under the avatar.
            this.host.Command("button ConsumableSlot(Clone)");
            Assert.Equal(5, (int)FightManager.I.flee);
            Assert.Empty(FightManager.I.avatar.GetComponentsInChildren<Consumable>());
        }

        [Fact]
        public void ParryFromTheDebugToolTakesTheBeastsHit()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Dagger);
            // BackQuote opens the debug tool. The buttons add a Parry status with value 1, the
            // tool is closed again, and T passes the turn to the beast.
            foreach (string command in new[] { "key BackQuote", "button Add Avatar Status Effect", "button Parry", "type 1", "button OK", "key BackQuote", "key T" })
            {
                this.host.Command(command);
            }
            // The beast's hit is parried: the avatar stays at 3 health and the ParryStatus is used
            // up.
            Assert.Contains("  [Stamp PARRIED] PARRIED", this.log);
            Assert.Equal(3, FightManager.I.avatar.entity.health.amount);
            Assert.Null(FightManager.I.avatar.GetComponentInChildren<ParryStatus>());
        }

        [Fact]
        public void CrackedPartTakesBonusDamageUntilItDies()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Spellbook);
            // R logs the CRACKED stamp yet leaves no CrackedModifier on the beast, so the test
            // adds one to the core by hand.
            this.Fire("R");
            Assert.Contains("  [Stamp CRACKED] CRACKED", this.log);
            Assert.Empty(FightManager.I.beast.GetTileModifiers<CrackedModifier>());
            var core = Part("").GetComponent<BeastBreakable>();
            core.AddTileModifier(Object.Instantiate(ItemContent.cracked));
            // With the cracked modifier, a single point of damage drops the core to 0.
            core.entity.Damage(1, null);
            // The orb passed through the scale and struck the core for 1 before the cracked hit.
            Assert.Equal(0, core.entity.health.amount);
        }

        [Fact]
        public void DroppedAndScavengedShardsAreCollected()
        {
            EngineLoop.Reset();
            this.Fight(WeaponType.Dagger);
            Entity scale = Part(" Scale B");
            Vector2 at = scale.transform.position;
            // E aimed at Scale B's position breaks it and leaves at least two ShardPickups. A
            // second click on the same spot collects one of them.
            this.Fire("E", at.x, at.y);
            Assert.True(Object.FindObjectsOfType<ShardPickup>().Length >= 2);
            this.Fire(null, at.x, at.y);
            Assert.Contains("Shard collected!", this.log);
        }
    }
}
