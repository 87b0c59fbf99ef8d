/*
 * Runs the hammer's turn flow on top of the shared weapon controller, using an action pool that
 * refills each resolved turn and empties at turn end. Each hammer ability carries a combo. Paying
 * for any ability makes the other hammer abilities lose combo, and an ending hammer ability gains
 * combo, so repeating the same one builds it up.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Resources;

namespace BeastBreaker.Player.Weapons
{
    public class HammerViewController : WeaponViewController
    {
        [RequireReference] public ResourceView actionsDisplay;
        [RequireReference] public ResourceView healthDisplay;
        [RequireReference] public ResourceView blockDisplay;
        [RequireReference] public ResourceView chargeDisplay;
        [RequireReference] public StatusEffectListView statusEffectListView;

        public override async Task EquipTo(Avatar avatar)
        {
            actionsDisplay.SetResource(avatar.actions);
            healthDisplay.SetResource(avatar.entity.health);
            blockDisplay.SetResource(avatar.entity.block);
            chargeDisplay.SetResource(avatar.charge);
            statusEffectListView.SetAvatar(avatar);

            await base.EquipTo(avatar);
        }

        public override async Task ResolveTurn()
        {
            avatar.actions.FillToMax();

            await base.ResolveTurn();
        }

        protected override bool CanAffordAbility(PlayerAbility ability)
        {
            return avatar.actions > 0 && base.CanAffordAbility(ability);
        }

        protected override void PayForAbility(PlayerAbility ability)
        {
            // Consumable abilities skip the action cost but still go through the combo step and
            // the base payment.
            if (!(ability is ConsumableAbility))
            {
                avatar.actions.Lose();
            }

            foreach (var playerAbility in playerAbilities)
            {
                // The check is against selectedAbility rather than the ability argument, so the
                // one spared is whichever is currently selected.
                if (playerAbility != selectedAbility && playerAbility is HammerAbility hammerAbility)
                {
                    hammerAbility.combo.Lose();
                }
            }

            base.PayForAbility(ability);
        }

        protected override void OnAbilityEnd(PlayerAbility ability)
        {
            if (ability is HammerAbility hammerAbility)
            {
                // The gain comes only when the ability ends, after payment has already reduced
                // every other hammer ability's combo.
                hammerAbility.combo.Gain();
            }

            base.OnAbilityEnd(ability);
        }

        protected override async Task EndTurn()
        {
            avatar.actions.LoseAll();

            await base.EndTurn();
        }
    }
}
