/*
 * Runs the spellbook's turn flow on top of the shared weapon controller. Ability views 2 and 3
 * show a spread: a pair of abilities starting at a randomly picked even index of 2 or more. The
 * spread is reshuffled on equip and on each resolved turn, after charge is refilled. Abilities
 * need at least one action.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Resources;
using Vo;

namespace BeastBreaker.Player.Weapons
{
    public class SpellbookViewController : WeaponViewController
    {
        [RequireReference] public ResourceView healthDisplay;
        [RequireReference] public ResourceView blockDisplay;
        [RequireReference] public ResourceView chargeDisplay;
        [RequireReference] public StatusEffectListView statusEffectListView;
        /// <summary>
        /// Start index of the pair shown in views 2 and 3. A value of -1 means no spread has been
        /// picked yet.
        /// </summary>
        private int currentSpread = -1;

        public override async Task EquipTo(Avatar avatar)
        {
            healthDisplay.SetResource(avatar.entity.health);
            blockDisplay.SetResource(avatar.entity.block);
            chargeDisplay.SetResource(avatar.charge);
            statusEffectListView.SetAvatar(avatar);

            await base.EquipTo(avatar);
            // The shuffle is not awaited, so equipping completes without waiting for it.
            _ = ShuffleSpread();
        }

        public override async Task ResolveTurn()
        {
            avatar.charge.FillToMax();
            await ShuffleSpread();
            await base.ResolveTurn();
        }

        public async Task ShuffleSpread(bool guaranteeNewSpread = false)
        {
            var validIndexes = new List<int>();
            // Only even indexes from 2 up are candidates. With 6 abilities these are 2 and 4,
            // giving the pairs 2–3 or 4–5.
            for (var i = 2; i < playerAbilities.Count; i += 2)
            {
                validIndexes.Add(i);
            }

            // With guaranteeNewSpread set, the current start index is filtered out of the
            // candidates.
            var newSpread = validIndexes.PickRandom(index => guaranteeNewSpread ? index != currentSpread : true);

            // A selected ability that is about to leave the view is deselected first. On the first
            // shuffle, -1 is rejected by IsAbilityInSpread.
            if (currentSpread != newSpread && IsAbilityInSpread(selectedAbility, currentSpread))
            {
                await DeselectAbility();
            }

            currentSpread = newSpread;

            for (var i = 0; i < 2; i++)
            {
                var viewIndex = i + 2;

                abilityViews[viewIndex].gameObject.SetActive(true);
                abilityViews[viewIndex].SetAbility(playerAbilities[currentSpread + i]);
                abilityViews[viewIndex].SetKeyHint(viewIndex);
            }
        }

        private bool IsAbilityInSpread(PlayerAbility ability, int spread)
        {
            // Rejects start indexes that lack a full pair in the list, including -1.
            if (!(spread >= 0 && spread < playerAbilities.Count) || !((spread + 1) < playerAbilities.Count))
            {
                return false;
            }

            return playerAbilities[spread] == ability ||
                playerAbilities[spread + 1] == ability;
        }

        protected override bool CanAffordAbility(PlayerAbility ability)
        {
            return avatar.actions > 0 && base.CanAffordAbility(ability);
        }
    }
}
