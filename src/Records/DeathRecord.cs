/*
 * Records which dealer killed which entity and whether the death came from touch; attackingEntity
 * is null when the dealer is not an Entity.
 */
using UnityEngine;

namespace BeastBreaker.Records {
    public class DeathRecord {
        public IDamageDealer attacker;
        public Entity targetEntity;
        public bool diedFromTouch;

        public DeathRecord(IDamageDealer damageDealer, Entity target, bool fromTouch) {
            attacker = damageDealer;
            targetEntity = target;
            diedFromTouch = fromTouch;
        }

        public Entity attackingEntity => attacker as Entity;
    }
}
