/*
 * Damage-zone effect that takes actions away from an entity's avatar, as many as the magnitude,
 * whenever that entity stops moving in the zone.
 */
using DG.Tweening;
using BeastBreaker.Beasts;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.DamageZones
{
    public class StickyEffect : DamageZoneEffect
    {

        #region Logic

        public override async Task OnEntityStopMove(Entity entity, BeastAttack attack, DamageZoneValue zoneValue)
        {
            // The int cast truncates a fractional magnitude before the actions are removed.
            entity.avatar.actions.Lose((int)zoneValue.magnitude);    
        }

        #endregion

    }
}
