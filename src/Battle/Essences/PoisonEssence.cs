/*
 * Essence that gives a BeastBreakable hit by the projectile a fresh PoisonEssenceEffect.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Battle.Essences
{
    public class PoisonEssence : Essence
    {
        [SerializeField] private PoisonEssenceEffect effectPrefab;
        
        public override async Task Apply(Projectile projectile, Entity entity)
        {
            var breakable = entity.GetComponent<Beasts.Parts.BeastBreakable>();
            // Returns when the entity has no BeastBreakable or the part already carries an essence
            // effect, so this never adds a second effect.
            if (breakable == null ||
                breakable.essenceEffect != null ||
                breakable.entity.isAlive)
                return;
            
            var effect = Instantiate(this.effectPrefab);
            breakable.SetEssenceEffect(effect);
        }
    }
}
