/*
 * Damage-zone effect that damages an entity by the zone's magnitude each time that entity stops
 * moving inside the zone.
 */
using DG.Tweening;
using BeastBreaker.Beasts;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.DamageZones
{
    public class AcidEffect : DamageZoneEffect
    {

        #region Logic

        public override async Task OnEntityStopMove(Entity entity, BeastAttack attack, DamageZoneValue zoneValue)
        {
            // The int cast truncates a fractional magnitude, so 2.7 deals 2. The first attacking
            // entity gets the credit, or null if the attack has none.
            await entity.Damage((int)zoneValue.magnitude,
                attack.attackingEntities.Count > 0 ? attack.attackingEntities[0] : null,
                null, false);
        }

        #endregion

    }
}
