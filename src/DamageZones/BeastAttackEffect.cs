/*
 * Damage-zone effect for a triggered beast attack: the attack object is shown, each overlapping
 * entity is damaged, the camera may shake, and the object is hidden again.
 */
using BeastBreaker.Beasts;
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.DamageZones
{
    public class BeastAttackEffect : DamageZoneEffect
    {

        #region Logic

        public override async Task OnTriggerAttack(BeastAttack attack, DamageZoneValue zoneValue)
        {

            attack.gameObject.SetActive(true);

            // Each hit is awaited before the next, so entities take damage one at a time. Each hit
            // is credited to the first attacker, or to null when there is none.
            foreach (var entity in attack.overlappingEntities)
                await entity.Damage((int) zoneValue.magnitude,
                   attack.attackingEntities.Count > 0 ? attack.attackingEntities[0] : null,
                   null, false);   

            // The shake only plays when the attack has a shake setting assigned.
            if (attack.attackShake != null) WorldCamera.I.shaker.Shake(attack.attackShake);

            attack.gameObject.SetActive(false);


        }

        #endregion

    }
}
