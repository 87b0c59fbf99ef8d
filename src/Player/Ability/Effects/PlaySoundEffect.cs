/*
 * Plays a one-shot sound for its event path each time a projectile impacts, damage is dealt, or
 * the ability starts.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class PlaySoundEffect : PlayerAbilityEffect, IProjectileImpact, IDealtDamage, IAbilityStart
    {
        /// <summary>
        /// Event path chosen in the editor through the event reference picker.
        /// </summary>
        [FMODUnity.EventRef]
        public string eventPath;

        private void PlaySound() => 
            FMODUnity.RuntimeManager.PlayOneShot(eventPath);
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            PlaySound();
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            PlaySound();
        }

        public async Task OnAbilityStart()
        {
            PlaySound();
        }
    }
}
