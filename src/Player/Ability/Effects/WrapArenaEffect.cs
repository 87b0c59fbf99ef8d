/*
 * On impact, restores the projectile's pre-impact direction and looks 500 units ahead along it.
 * Each axis whose look-ahead point lies past an arena edge has its position coordinate negated.
 */
using System.Threading.Tasks;
using BeastBreaker.Arenas;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
    public class WrapArenaEffect : PlayerAbilityEffect, IProjectileImpact
    {
        private const float LOOKAHEAD_DIST = 500f;
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            projectile.moveDir = impact.preImpactDir;
            Arena arena = FightManager.I.arena;

            Vector2 position = projectile.transform.position;
            Vector2 futurePosition = position + projectile.moveDir * LOOKAHEAD_DIST;
            
            // For example, at x 400 heading right with the right edge at 800, the look-ahead x is
            // 900, so x becomes -400.
            if (futurePosition.x > arena.right || futurePosition.x < arena.left)
                position.x *= -1;

            if (futurePosition.y > arena.top || futurePosition.y < arena.bottom)
                position.y *= -1;

            projectile.transform.position = position;
        }
    }
}
