/*
 * Covers one piece of game data per test: a resource display, entity damage, beast condition caps,
 * consumable uses, a scene hand-off and a full battle start. Most tests build bare GameObjects and
 * components by hand and drive them directly; the last one starts a whole battle through
 * Game.Start and runs its Host. Every test first calls EngineLoop.Reset. Destruction that Unity
 * defers to the end of a frame is checked only after EngineLoop.Frame or host.Run has moved time
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Battle;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Brains;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;
using BeastBreaker.Player;
using BeastBreaker.Player.Ability;
using BeastBreaker.Records;
using BeastBreaker.Resources;
using BeastBreaker.Shared;
using Play;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class GameDataTests
    {
        [Fact]
        public void ResourceViewFollowsOnlyItsCurrentResource()
        {
            EngineLoop.Reset();
            var view = new GameObject("Charge").AddComponent<ResourceView>();
            // The view writes into this TextMeshProUGUI, so the field must be set before any
            // resource is bound to it.
            view.text = view.gameObject.AddComponent<TextMeshProUGUI>();
            var charge = new Resource(2, 5);
            var cost = new Resource(3);

            // Gaining 9 from 2 stops at the max of 5, and a resource that has a max is shown as
            // amount/max.
            view.SetResource(charge);
            charge.Gain(9);
            Assert.Equal("5/5", view.text.text);
            // Once the view follows cost, charge dropping to 1 must leave the text alone. Cost
            // falls from 3 to 2 and is shown as a bare number.
            view.SetResource(cost);
            charge.Lose(4);
            cost.Lose(1);
            Assert.Equal("2", view.text.text);
            // Binding null empties the text, and the later Gain on cost no longer reaches the
            // view.
            view.SetResource(null);
            cost.Gain();
            Assert.Equal("", view.text.text);
        }

        [Fact]
        public void DamageTakesBlockFirstThenHealthAndKillsAtZero()
        {
            EngineLoop.Reset();
            var entity = new GameObject("Scale").AddComponent<Entity>();
            // The later numbers need health to read 4 after SetMax(4): 5 damage must leave 2.
            entity.health.SetMax(4);
            entity.block.Gain(3);
            DamageRecord damaged = null;
            DeathRecord died = null;
            entity.onDamaged += record => { damaged = record; };
            entity.onDie += record => { died = record; };

            // Of the 5 damage, block absorbs all 3 first and the remaining 2 come off health, 4 to
            // 2. onDamaged reports the 3 block removed, and nothing has died yet.
            entity.Damage(5, null);
            Assert.Equal((0, 2, 3), (entity.block.amount, entity.health.amount, damaged.blockRemoved));
            Assert.Null(died);

            // A further 4 against 2 health leaves health at 0, not -2. That raises onDie and
            // clears isAlive.
            entity.Damage(4, null, null, true);
            Assert.Equal(0, entity.health.amount);
            Assert.NotNull(died);
            Assert.False(entity.isAlive);
        }

        [Fact]
        public void BeastSetupCapsEachBuildupAtItsLevelScaledByModifiers()
        {
            EngineLoop.Reset();
            var go = new GameObject("Beast");
            // The Beast is read back after adding BasicBrain, so adding the brain is what puts a
            // Beast on the object.
            go.AddComponent<BasicBrain>();
            var beast = go.GetComponent<Beast>();
            beast.vitals = new List<Entity>();
            var identity = ScriptableObject.CreateInstance<BeastIdentity>();
            identity.aggro = 2;
            beast.stats = new BeastStats(identity, 10);
            beast.stats.modifiers.Add(new BeastModifier { type = BeastModifier.Type.RequiredToGain, conditionType = BeastConditionType.Slow });
            beast.stats.modifiers.Add(new BeastModifier { type = BeastModifier.Type.ResistToGain, conditionType = BeastConditionType.Anger });
            beast.stats.modifiers.Add(new BeastModifier { type = BeastModifier.Type.ResistToGain, conditionType = BeastConditionType.Weak });
            beast.stats.modifiers.Add(new BeastModifier { type = BeastModifier.Type.RequiredToGain, conditionType = BeastConditionType.Weak });
            beast.Setup();

            // The caps are read in the enum's declared order at level 10, with the four modifiers
            // applied by Setup. Weak carries both a ResistToGain and a RequiredToGain.
            Assert.Equal(new[] { 7, 10, 13, 10, 13 }, Enum.GetValues<BeastConditionType>().Select(c => beast.GetConditionBuildup(c).max));
            // Anger's cap is 7, so 5 leaves the beast calm. Another 5 makes it angry, with the
            // buildup held at the cap of 7 rather than 10. Aggro then reads 3, one above the
            // identity's 2.
            beast.AddConditionBuildup(BeastConditionType.Anger, 5);
            Assert.False(beast.isAngry);
            beast.AddConditionBuildup(BeastConditionType.Anger, 5);
            Assert.True(beast.isAngry);
            Assert.Equal(7, beast.GetConditionBuildup(BeastConditionType.Anger).amount);
            Assert.Equal(3, beast.stats.aggro.amount);
        }

        [Fact]
        public void ConsumableLeavesTheAvatarWhenItsLastUseEnds()
        {
            EngineLoop.Reset();
            var avatar = new GameObject("Avatar").AddComponent<Avatar>();
            var prefabs = new GameObject("Prefabs");
            // A child of an inactive object is inactive in the hierarchy, which keeps the template
            // Consumable and its ability from running while it only serves as the thing to copy.
            prefabs.SetActive(false);
            var potionObject = new GameObject("Potion");
            potionObject.transform.SetParent(prefabs.transform);
            var prefab = potionObject.AddComponent<Consumable>();
            prefab.data = ScriptableObject.CreateInstance<ConsumableData>();
            prefab.data.uses = 2;
            prefab.ability = new GameObject("Drink").AddComponent<ConsumableAbility>();
            prefab.ability.transform.SetParent(prefab.transform);
            var removed = new List<Consumable>();
            avatar.onConsumableRemoved += c => { removed.Add(c); };

            // AddConsumable leaves a Consumable under the avatar, and the test works with that
            // child rather than the template.
            avatar.AddConsumable(prefab);
            Consumable potion = avatar.GetComponentInChildren<Consumable>();
            // The ability's listeners are started by hand before onAbilityEnd is raised, since the
            // use count only changes in response to that event.
            potion.ability.StartListeners();
            // With 2 uses, the first ability end leaves the consumable in place. The second raises
            // onConsumableRemoved with that exact instance.
            avatar.onAbilityEnd.Invoke(potion.ability);
            Assert.Empty(removed);
            avatar.onAbilityEnd.Invoke(potion.ability);
            Assert.Equal(new[] { potion }, removed);
            // Destroy takes effect at the end of the frame, and a destroyed Unity object then
            // compares false.
            EngineLoop.Frame();
            Assert.False(potion);
        }

        [Fact]
        public void TestSetupRemovesItselfWhenTheSceneIsEnteredWithData()
        {
            EngineLoop.Reset();
            TestSetup setup = null;
            // The loader registered for BATTLE runs when that scene is entered, and the TestSetup
            // it adds is kept in setup.
            SceneManager.RegisterScene("BATTLE", () => setup = new GameObject("Setup").AddComponent<TestSetup>());
            var old = new GameObject("Old");
            SceneTransitioner.I.TransitionToScene(SceneTransitioner.SceneID.BATTLE, new SceneData(new ExpeditionData()));
            // Objects from the scene being left survive until the next frame.
            Assert.True(old);

            EngineLoop.Frame();
            Assert.False(old);
            // The GameObject stays while the TestSetup component on it is destroyed.
            Assert.True(setup.gameObject);
            Assert.False(setup);
        }

        [Fact]
        public void BattleSetupStartsTheFightFromItsSceneDataWithTheChargeBonusPastMax()
        {
            EngineLoop.Reset();
            // Seed 1 with a bow at level 4; the log callback throws every line away.
            Host host = Game.Start(1, new BattleSpec { weapon = WeaponType.Bow, level = 4, didPlayerStartFight = true }, x => { });
            // The hook runs at fight start and sets charge to 45 before any start-of-fight bonus
            // is looked at.
            FightManager.I.onFightStart += () => FightManager.I.avatar.charge.SetAmount(45);
            host.Run(30);

            Assert.IsType<BeastBreaker.Player.Weapons.BowViewController>(FightManager.I.avatar.weapon);
            Assert.Equal(4, FightManager.I.beast.stats.level.amount);
            Resource charge = FightManager.I.avatar.charge;
            // Charge reads 100 against a max of 50, so the bonus may push it past its max.
            Assert.Equal((100, 50), (charge.amount, charge.max));
            // A Gain of 5 from above the max leaves the amount at 100 instead of adding to it.
            charge.Gain(5);
            Assert.Equal(100, charge.amount);
        }
    }
}
