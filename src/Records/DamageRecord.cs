/*
 * Describes how one hit changed a target. The constructor fills only the dealer, target and
 * impact, so the caller sets the four health and block counts afterwards.
 */
namespace BeastBreaker.Records {
    public class DamageRecord {
        public IDamageDealer attacker;
        public Entity targetEntity;
        
        public int initialHealth;
        public int damageApplied; // damage inflicted
        public int blockRemoved;
        public int resultHealth;

        public ImpactRecord ImpactRecord;

        public DamageRecord(IDamageDealer damageDealer, Entity target, ImpactRecord impact) {
            attacker = damageDealer;
            targetEntity = target;
            ImpactRecord = impact;
        }

        public Entity attackingEntity => attacker as Entity;

        /// <summary>
        /// Health actually lost, worked out apart from damageApplied and blockRemoved: 10 initial
        /// and 7 result gives 3.
        /// </summary>
        public int damageRecieved => initialHealth - resultHealth;
    }
}
