/*
 * Holds one attack's dealer, target, damage resource and impact record as public fields that the
 * constructor sets once.
 */
using BeastBreaker.Resources;

namespace BeastBreaker.Records {
    public class AttackRecord {
        public IDamageDealer attacker;
        public Entity targetEntity;
        public Resource damage;// damage inflicted
        
        public ImpactRecord ImpactRecord;

        public AttackRecord(IDamageDealer damageDealer, Entity target, Resource damageResource, ImpactRecord impact) {
            attacker = damageDealer;
            targetEntity = target;
            damage = damageResource;
            ImpactRecord = impact;
        }

        /// <summary>
        /// Null when the dealer is not an Entity, since the as cast yields null instead of
        /// throwing.
        /// </summary>
        public Entity attackingEntity => attacker as Entity;
    }
}
