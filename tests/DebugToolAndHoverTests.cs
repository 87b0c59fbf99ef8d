/*
 * Drives the debug tool panel and the hover tooltips and popups of a running fight through text
 * commands sent to the host. Start begins a fight and, when no BattleSpec is given, picks the
 * Sword through the Test Setup GUI. It then waits for the first player turn and runs the given
 * commands. Run fails the test on any command the host refuses. Tests then check scene objects
 * found by type or name, the avatar's and beast's values, and logged UI labels in the form "
 * [ObjectName] text". Every test resets EngineLoop before Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.DebugTools;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The debug tool panel (BackQuote) and the hover views, driven by the player's commands.
    /// </summary>
    public class DebugToolAndHoverTests
    {
        /// <summary>
        /// Receives each line Game.Start logs, including labels, warnings and exceptions, which the
        /// tests search by exact text or prefix.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private Host host;

        /// <summary>
        /// A sword fight from TestSetup (or a fight through BattleSetup), at the player's turn.
        /// </summary>
        private BeastBreaker.Player.Avatar Start(BattleSpec battle = null, params string[] commands)
        {
            // With no BattleSpec the fight comes from the Test Setup GUI, so its buttons are
            // clicked before waiting for the turn.
            this.host = Game.Start(1, battle, this.log.Add);
            if (battle == null) this.Run("gui Test Setup", "button Sword");
            // Fails the test if the loop stops before any player-turn line has been logged.
            Assert.True(EngineLoop.RunUntil(() => this.log.Any(l => l.StartsWith("Phase: Resolve Avatar Turn"))));
            this.Run(commands);
            return FightManager.I.avatar;
        }

        private void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                // The command is the assertion message, so a failure names the command the host
                // refused.
                Assert.True(this.host.Command(command), command);
            }
        }

        private void Aim(Component target)
        {
            // Invariant formatting keeps the decimal point as '.', giving "aim 12.5 -3" whatever
            // the machine's culture.
            this.Run(FormattableString.Invariant($"aim {target.transform.position.x} {target.transform.position.y}"));
        }

        /// <summary>
        /// Null once the panel is closed. Assert.False(Panel) relies on Unity Object converting to
        /// false when there is no object.
        /// </summary>
        private static DebugToolViewController Panel => Object.FindObjectOfType<DebugToolViewController>();

        /// <summary>The beast's scale nearest the avatar, found by component.</summary>
        private static Entity Scale() => FightManager.I.beast.GetComponentsInChildren<BeastScale>()
            .OrderBy(s => Vector3.Distance(s.transform.position, FightManager.I.avatar.transform.position)).First().GetComponent<Entity>();

        [Fact]
        public void BackQuoteOpensThePanelWithElevenToolsAndClosesIt()
        {
            EngineLoop.Reset();
            this.Start(null, "key BackQuote");

            // Only active Buttons are counted, because GetComponentsInChildren leaves out inactive
            // ones by default.
            Assert.Equal(11, Panel.toolContainer.GetComponentsInChildren<Button>().Length);
            Assert.False(Panel.valuePopup.activeSelf);
            this.Run("key BackQuote");
            Assert.False(Panel);
        }

        [Fact]
        public void ValueToolsSetTheAvatarsResourcesAndRefuseOtherText()
        {
            EngineLoop.Reset();
            var avatar = this.Start(null, "key BackQuote", "button Set Avatar Health", "type many", "button OK");
            // Text that is not a whole number only logs a warning and leaves the value popup open
            // for another try.
            Assert.Contains("Warning: Debug tools: \"many\" is not a whole number", this.log);
            Assert.True(Panel.valuePopup.activeSelf);

            // The OK click took the selection, so the tool is clicked again to type anew.
            this.Run("button Set Avatar Health", "type 5", "button OK", "button Set Avatar Charge", "type 40", "button OK", "button Set Avatar Block", "type 3", "button OK",
                "button Set Avatar Actions", "type 4", "button OK", "button Set Avatar Ammo", "type 2", "button OK");
            // Each value matches the tool typed in the same order: health, charge, block, actions,
            // ammo.
            Assert.Equal(new[] { 5, 40, 3, 4, 2 }, new[] { avatar.entity.health.amount, avatar.charge.amount, avatar.entity.block.amount, avatar.actions.amount, avatar.ammo.amount });
            Assert.Contains("  [HealthValue] 5/3", this.log);
            // A valid OK closes the value popup.
            Assert.False(Panel.valuePopup.activeSelf);
        }

        [Fact]
        public void EssenceToolLoadsTheChosenEssenceOrClearsIt()
        {
            EngineLoop.Reset();
            // Choosing Acid in the essence choices loads an essence whose name starts with Acid
            // and updates the sword's essence label.
            var avatar = this.Start(null, "key BackQuote", "button Set Avatar Essence", "button Acid");
            Assert.StartsWith("Acid", avatar.essence.name);
            Assert.Contains("  [SwordEssenceLabel] Essence: Acid", this.log);

            this.Run("button Set Avatar Essence", "button None", "hover Essence");
            // Choosing None leaves the avatar with no essence, and hovering the Essence label then
            // opens no tooltip.
            Assert.False(avatar.essence);
            Assert.Contains("  [SwordEssenceLabel] Essence: None", this.log);
            Assert.False(Object.FindObjectOfType<EssenceTooltipView>());
        }

        [Fact]
        public void StatusEffectToolAddsTheChosenEffectWithTheTypedValue()
        {
            EngineLoop.Reset();
            var avatar = this.Start(null, "key BackQuote", "button Add Avatar Status Effect", "button Vigor", "type 2", "button OK");

            // Assert.Single returns the one StatusEffect under the avatar, failing if there are
            // none or several.
            StatusEffect effect = Assert.Single(avatar.GetComponentsInChildren<StatusEffect>());
            Assert.IsType<VigorStatus>(effect);
            Assert.Equal(2, effect.value.amount);

            // The fight ends with no stray copy of the effect left to throw on the scene's close.
            this.Run("key BackQuote", "menu Body Die", "key T", "wait 300");
            // The fight still reaches its post-game line with BEAST_DIED, and no "Exception: "
            // line was logged on the way.
            Assert.Contains("Post-game: BEAST_DIED, stats 0, 1, 0, 0", this.log);
            Assert.DoesNotContain(this.log, l => l.StartsWith("Exception: "));
        }

        [Fact]
        public void BeastConditionToolOffersTheFiveConditionsAndAddsBuildup()
        {
            EngineLoop.Reset();
            this.Start(null, "key BackQuote", "button Set Beast Condition");
            // Exactly these five choices, in this order, taken from the active Button names.
            Assert.Equal(new[] { "Anger", "Scar", "Slow", "Stun", "Weak" }, Panel.choiceContainer.GetComponentsInChildren<Button>().Select(b => b.name));

            // Stun with a typed buildup of 50 leaves the beast stunned and closes the choice
            // popup.
            this.Run("button Stun", "type 50", "button OK");
            Assert.True(FightManager.I.beast.isStunned);
            Assert.False(Panel.choicePopup.activeSelf);
        }

        [Fact]
        public void MoveAvatarMovesOnWorldClicksUntilAnotherToggleTakesOver()
        {
            EngineLoop.Reset();
            var avatar = this.Start(null, "key BackQuote", "button Move Avatar", "aim 300 -200", "click");
            // The tolerance of 1 allows for rounding between the aimed point and the avatar's
            // position.
            Assert.Equal(300f, avatar.transform.position.x, 1f);
            Assert.Equal(-200f, avatar.transform.position.y, 1f);
            // While toggled on, the tool's label carries the " (on)" suffix.
            Assert.Contains("  [DebugButtonLabel] Move Avatar (on)", this.log);

            this.Run("button Kill Beast Tile", "aim -300 -200", "click");
            // Turning on Kill Beast Tile turns Move Avatar off, so the click at (-300, -200)
            // leaves the avatar at x 300.
            Assert.Equal(300f, avatar.transform.position.x, 1f);
        }

        [Fact]
        public void KillBeastTileKillsThePartUnderTheClick()
        {
            EngineLoop.Reset();
            this.Start(null, "key BackQuote", "button Kill Beast Tile");
            Entity scale = Scale();
            this.Aim(scale);
            this.Run("click");

            Assert.False(scale.isAlive);
            // Only the clicked scale dies; other parts of the beast stay alive.
            Assert.True(FightManager.I.beast.GetComponentsInChildren<Entity>().Count(e => e.isAlive) > 0);
        }

        [Fact]
        public void SetBeastTileHealthAppliesTheTypedValueToClickedParts()
        {
            EngineLoop.Reset();
            this.Start(null, "key BackQuote", "button Set Beast Tile Health");
            Entity scale = Scale();
            int health = scale.health.amount;
            this.Aim(scale);
            this.Run("click");
            // The first click, before any value is typed, leaves the scale's health as it was.
            Assert.Equal(health, scale.health.amount);

            this.Run("type 7", "button OK", "click");
            // After 7 is typed and confirmed, the tool is still active, and the next click on the
            // same spot sets the scale's health to 7.
            Assert.Equal(7, scale.health.amount);
        }

        [Fact]
        public void AbilityDetailPopupShowsTheHoveredAbilityAndIsReused()
        {
            EngineLoop.Reset();
            this.Start(null, "hover SwordAbility4");
            // Hovering the fourth sword ability opens exactly one detail popup, titled Execute,
            // whose impact text links to the Slash ability.
            var popup = Assert.Single(Object.FindObjectsOfType<PlayerAbilityDetailView>());
            Assert.Equal("Execute", popup.title.text);
            Assert.Contains("<link=\"PlayerAbilities/Slash\">Slash</link>", popup.impactDescription.textField.text);

            this.Run("unhover", "hover SwordAbility4");
            // Hovering again after unhover reuses the same popup, which stays parented under the
            // SwordAbility4 object.
            Assert.Same(popup, Assert.Single(Object.FindObjectsOfType<PlayerAbilityDetailView>()));
            Assert.Same(popup.transform.parent, Host.FindObject("SwordAbility4").transform);
        }

        [Fact]
        public void HoveredLinkOpensTheLinkedAbilityPopupOrWarnsOfOtherKinds()
        {
            EngineLoop.Reset();
            this.Start(null, "hover SwordAbility3", "hover AbilityImpact");
            // SwordAbility3's impact text links to a status effect, which only logs a warning and
            // opens no second popup.
            Assert.Contains("Warning: Hovered over link with unknown data type: StatusEffects/Strength", this.log);
            Assert.Single(Object.FindObjectsOfType<PlayerAbilityDetailView>());

            this.Run("hover SwordAbility4", "hover AbilityImpact");
            // Hovering the Slash link in SwordAbility4's impact text opens a second popup named
            // AbilityLinkDetail(Clone). Single throws unless exactly one has that name.
            PlayerAbilityDetailView link = Object.FindObjectsOfType<PlayerAbilityDetailView>().Single(v => v.name == "AbilityLinkDetail(Clone)");
            Assert.Equal("Slash", link.title.text);
            Assert.Equal("Run 5 steps: 1 damage and 5 charge per hit.", link.effectDescription.textField.text);
        }

        [Fact]
        public void ConsumableAndEssenceTooltipsShowWhileHovered()
        {
            EngineLoop.Reset();
            var avatar = this.Start(null, "hover ConsumableSlot(Clone)");
            // The expected texts come from the slot's own consumable, so the test holds whichever
            // consumable the fight deals.
            Consumable consumable = Object.FindObjectOfType<ConsumableSlotView>().consumable;
            Assert.Contains($"  [ConsumableName] {consumable.data.displayName}", this.log);
            Assert.Contains($"  [ConsumableRange] {consumable.GetRangeTooltip()}", this.log);

            this.Run("hover Essence");
            // Hovering Essence replaces the consumable tooltip with the essence tooltip, and
            // unhover removes that one as well.
            Assert.False(Object.FindObjectOfType<ConsumableTooltipView>());
            Assert.Contains($"  [EssenceDescription] {avatar.essence.description}", this.log);
            this.Run("unhover");
            Assert.False(Object.FindObjectOfType<EssenceTooltipView>());
        }

        [Fact]
        public void CrackedTileShowsTheModifierViewWithItsTooltip()
        {
            EngineLoop.Reset();
            // A Spellbook fight in which Set Beast Tile Health is primed with 9.
            this.Start(new BattleSpec { weapon = BeastBreaker.Data.WeaponType.Spellbook }, "key BackQuote", "button Set Beast Tile Health", "type 9", "button OK");
            Entity scale = Scale();
            this.Aim(scale);
            // The nearest scale is clicked to set it to 9. The panel is then closed and the R
            // ability is used on the same scale, which survives it.
            this.Run("click", "key BackQuote", "key R");
            this.Aim(scale);
            this.Run("click");
            Assert.True(scale.isAlive);

            this.Run("hover CrackedModifierView");
            Assert.Contains("  [CrackedModifierTooltip] CrackedModifier", this.log);
            this.Run("unhover");
            // After unhover the tooltip object no longer exists, so FindObject returns null.
            Assert.Null(Host.FindObject("CrackedModifierTooltip"));
        }
    }
}
