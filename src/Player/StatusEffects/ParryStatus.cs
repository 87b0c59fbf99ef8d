/*
 * While active, zeroes the damage of each attack on the avatar and shows a cyan stamp. One stack
 * is spent at each player turn start, and the effect removes itself at zero.
 */
using BeastBreaker.Records;
using System.Threading.Tasks;
using UnityEngine;
using Vo;

namespace BeastBreaker.Player.StatusEffects
{
    public class ParryStatus : StatusEffect
    {
        protected override void StartListeners()
        {
            avatar.entity.onAttacked += OnAttacked;
            FightManager.I.onPlayerTurnStart += OnPlayerTurnStart;
        }

        protected override void StopListeners()
        {
            avatar.entity.onAttacked -= OnAttacked;
            // The fight manager may no longer exist at removal, hence the null check before
            // unsubscribing.
            if (FightManager.I != null)
                FightManager.I.onPlayerTurnStart -= OnPlayerTurnStart;
        }

        private async Task OnAttacked(AttackRecord record)
        {
            record.damage.SetAmount(0);
            PlayActivateSound();
            VoStampManager.I.Stamp("PARRIED", Color.cyan, avatar.transform.position, VisualSettings.I.genericStamp);
        }

        private async Task OnPlayerTurnStart()
        {
            value.Lose(1);
            if (value.isEmpty)
                avatar.RemoveStatusEffect(this);
        }
    }
}
