/*
 * Runs the dagger's turn flow on top of the shared weapon controller. Equipping binds the
 * displays, and each resolved turn grants chargePerTurn charge. Dagger abilities that track a
 * count are refused when it reaches zero, and using one spends from that count in addition to the
 * base cost.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Resources;

namespace BeastBreaker.Player.Weapons
{
    public class DaggerViewController : WeaponViewController
    {
        public int chargePerTurn = 20;
        [RequireReference] public ResourceView chargePerTurnDisplay;
        [RequireReference] public ResourceView healthDisplay;
        [RequireReference] public ResourceView blockDisplay;
        [RequireReference] public ResourceView chargeDisplay;
        [RequireReference] public StatusEffectListView statusEffectListView;

        public override async Task EquipTo(Avatar avatar)
        {
            // The display gets a new Resource built from the field's value at equip time, so it is
            // not linked to the avatar.
            chargePerTurnDisplay.SetResource(new Resource(chargePerTurn));
            healthDisplay.SetResource(avatar.entity.health);
            blockDisplay.SetResource(avatar.entity.block);
            chargeDisplay.SetResource(avatar.charge);
            statusEffectListView.SetAvatar(avatar);

            await base.EquipTo(avatar);
        }

        public override async Task ResolveTurn()
        {
            avatar.charge.Gain(chargePerTurn);

            await base.ResolveTurn();
        }

        protected override bool CanAffordAbility(PlayerAbility ability)
        {
            if (ability is DaggerAbility {hasCount: true} daggerAbility && daggerAbility.count == 0)
            {
                return false;
            }

            return base.CanAffordAbility(ability);
        }

        protected override void PayForAbility(PlayerAbility ability)
        {
            if (ability is DaggerAbility {hasCount: true} daggerAbility)
            {
                // With usesAllCount the whole count is spent, for example 3 down to 0, which then
                // blocks the ability in CanAffordAbility. Otherwise a single use is spent.
                daggerAbility.count.Lose(daggerAbility.usesAllCount ? daggerAbility.count.amount : 1);
            }

            base.PayForAbility(ability);
        }
    }
}
