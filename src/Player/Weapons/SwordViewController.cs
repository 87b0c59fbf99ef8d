/*
 * Runs the sword's turn flow on top of the shared weapon controller. Equipping binds the action,
 * health, block, charge and status displays. Each resolved turn refills the action pool before the
 * base turn logic runs. Every non-consumable ability costs one action, and remaining actions are
 * discarded at turn end.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Resources;

namespace BeastBreaker.Player.Weapons
{
    public class SwordViewController : WeaponViewController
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
            // Requires at least one action before the base check, so with zero actions nothing can
            // be used, consumables included.
            return avatar.actions > 0 && base.CanAffordAbility(ability);
        }

        protected override void PayForAbility(PlayerAbility ability)
        {
            if (!(ability is ConsumableAbility))
            {
                avatar.actions.Lose();
            }

            base.PayForAbility(ability);
        }

        protected override async Task EndTurn()
        {
            // Actions are emptied before the base end-of-turn logic runs, so unspent ones do not
            // carry over, and ResolveTurn refills them.
            avatar.actions.LoseAll();

            await base.EndTurn();
        }
    }
}
