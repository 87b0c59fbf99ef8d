/*
 * Base ScriptableObject for damage-zone behaviours. Every hook is an empty async task, so a
 * subclass overrides only the events it reacts to: the attack trigger, entity enter or exit, and
 * entity start or stop move. Callers pass in the attack and the zone value, and the subclasses
 * here read the value's magnitude as the strength.
 */
using BeastBreaker.Beasts;
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.DamageZones
{
    public abstract class DamageZoneEffect : ScriptableObject
    {

        #region Logic

        /// <summary>
        /// The default hooks finish at once and have no effect.
        /// </summary>
        public virtual async Task OnTriggerAttack(BeastAttack attack, DamageZoneValue zoneValue)
        {

        }

        public virtual async Task OnEntityEnter(Entity entity, BeastAttack attack, DamageZoneValue zoneValue)
        {

        }

        public virtual async Task OnEntityExit(Entity entity, BeastAttack attack, DamageZoneValue zoneValue)
        {

        }

        public virtual async Task OnEntityStartMove(Entity entity, BeastAttack attack, DamageZoneValue zoneValue)
        {

        }

        public virtual async Task OnEntityStopMove(Entity entity, BeastAttack attack, DamageZoneValue zoneValue)
        {
            
        }

        #endregion

    }
}
