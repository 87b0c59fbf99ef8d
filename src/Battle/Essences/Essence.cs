/*
 * Abstract base for essences held by the avatar. SetAvatar stores the avatar, hooks its ability
 * start and end events and parents this object under it. OnDestroy unhooks those events.
 * Subclasses must implement Apply for a projectile hit. They may override the two ability hooks,
 * which do nothing by default.
 */
using BeastBreaker.Player.Ability;
using UnityEngine;
using System.Threading.Tasks;

namespace BeastBreaker.Battle.Essences
{
    public abstract class Essence : MonoBehaviour
    {
        public string displayName = "Essence";
        [TextArea]
        public string description;

        /// <summary>
        /// Stays null until SetAvatar; OnDestroy relies on that to skip unhooking.
        /// </summary>
        protected BeastBreaker.Player.Avatar avatar;

        /// <summary>
        /// Use the <see cref="Projectile"/> & <see cref="Entity"/> to apply the <see cref="Essence"/> effect.
        /// </summary>
        public abstract Task Apply(Projectile projectile, Entity entity);

        public void SetAvatar(BeastBreaker.Player.Avatar avatar)
        {
            this.avatar = avatar;
            avatar.onAbilityStart += OnAbilityStart;
            avatar.onAbilityEnd += OnAbilityEnd;
            // Parented to the avatar, this object is destroyed along with the avatar's object, and
            // that runs OnDestroy.
            transform.SetParent(avatar.transform);
        }

        private void OnDestroy()
        {
            if (avatar == null) return;
            avatar.onAbilityStart -= OnAbilityStart;
            avatar.onAbilityEnd -= OnAbilityEnd;
        }

        /// <summary>
        /// With no await in the body, the returned task is already complete.
        /// </summary>
        protected virtual async Task OnAbilityStart(PlayerAbility ability)
        {
            
        }
        
        protected virtual async Task OnAbilityEnd(PlayerAbility ability)
        {
            
        }
    }
}
