/*
 * Repeats the projectile's area flash at its current position and direction after it finishes
 * moving. The flashes are spaced by a fixed delay. The ability waits until the last delay has
 * passed.
 */
using System.Threading.Tasks;
using BeastBreaker.Battle;
using BeastBreaker.Player.Ability.Events;
using UnityAsync;

namespace BeastBreaker.Player.Ability.Effects
{
    public class MultiAoeDamage : PlayerAbilityEffect, IProjectileEndMove
    {
        public enum RepeatMode
        {
            Fixed,
            HammerCombo
        }
        
        public float delayBetweenHits = 0.075f;

        public RepeatMode repeatMode = RepeatMode.Fixed;
        [ShowIfEnum("repeatMode", "Fixed")]
        public int repeatCount = 0;
        
        public async Task OnProjectileEndMove(Projectile projectile, MovePath path)
        {
            int count = 0;
            
            // HammerCombo takes the hammer ability's combo, truncated to an int, so a combo of 2.7
            // gives 2 hits.
            if (repeatMode == RepeatMode.Fixed) count = repeatCount;
            else if (repeatMode == RepeatMode.HammerCombo)
                count = (int) ability.As<HammerAbility>().combo;
            
            // Each hit waits first, then flashes; a count of 3 at 0.075 s gives flashes at 0.075,
            // 0.15 and 0.225 s.
            for (int i = 0; i < count; i++)
            {
                await Await.Seconds(delayBetweenHits).ConfigureAwait(this);
                projectile.FlashAoe(projectile.transform.position, projectile.moveDir);
            }
            
            // A trailing delay follows the last hit, so even a count of 0 still waits once.
            await Await.Seconds(delayBetweenHits).ConfigureAwait(this);
        }
    }
}
