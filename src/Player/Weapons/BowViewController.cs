/*
 * Drives the bow's turn flow on top of the shared weapon controller. Equipping binds the ammo,
 * health, block, charge and status displays to the avatar. Each resolved turn refills ammo before
 * the base turn logic runs. Bow abilities are checked and paid for with ammo alongside the base
 * cost, and leftover ammo is discarded at turn end.
 */
#region

using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Resources;

#endregion

namespace BeastBreaker.Player.Weapons
{
    public class BowViewController : WeaponViewController
    {
        [RequireReference] public ResourceView ammoDisplay;
        [RequireReference] public ResourceView healthDisplay;
        [RequireReference] public ResourceView blockDisplay;
        [RequireReference] public ResourceView chargeDisplay;
        [RequireReference] public StatusEffectListView statusEffectListView;

        public override async Task EquipTo(Avatar avatar)
        {
            ammoDisplay.SetResource(avatar.ammo);
            healthDisplay.SetResource(avatar.entity.health);
            blockDisplay.SetResource(avatar.entity.block);
            chargeDisplay.SetResource(avatar.charge);
            statusEffectListView.SetAvatar(avatar);

            await base.EquipTo(avatar);
        }

        public override async Task ResolveTurn()
        {
            avatar.ammo.FillToMax();

            await base.ResolveTurn();
        }

        protected override bool CanAffordAbility(PlayerAbility ability)
        {
            // Only bow abilities carry an ammo cost, and any other ability goes straight to the
            // base check. A bow ability costing 3 is refused when 2 ammo are left.
            if (ability is BowAbility bowAbility && bowAbility.ammoCost > avatar.ammo)
            {
                return false;
            }

            return base.CanAffordAbility(ability);
        }


        protected override void PayForAbility(PlayerAbility ability)
        {
            var ammoCost = ability is BowAbility bowAbility ? bowAbility.ammoCost : 0;

            // A zero cost, which every non-bow ability has, spends no ammo.
            if (ammoCost > 0)
            {
                avatar.ammo.Lose(ammoCost);
            }

            base.PayForAbility(ability);
        }

        protected override async Task EndTurn()
        {
            avatar.ammo.LoseAll();

            await base.EndTurn();
        }
    }
}
