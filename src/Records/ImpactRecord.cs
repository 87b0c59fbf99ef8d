/*
 * Records one impact of a projectile: where it happened, the directions before and after it, the
 * surface normal and the entities it hit. isBounce is fixed in the constructor from the direction
 * change, and a grind never counts. Entities are appended afterwards through AddEntity, which
 * skips null. didHitBeast and canDoDamage query that list, and the angle properties convert the
 * stored directions through VoHelp2D.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vo;

namespace BeastBreaker.Records
{
    public class ImpactRecord
    {
        #region Fields / object

        public Projectile projectile;

        public Vector2 pos { get; private set; }
        public Vector2 preImpactDir { get; private set; }
        public Vector2 postImpactDir { get; private set; }
        public Vector2 normalDir { get; private set; }

        /// <summary> True if pre and post impact directions differ and the impact is not a grind </summary>
        public bool isBounce { get; private set; }
        public bool isPierce { get; private set; }
        public bool isGrind { get; private set; }

        public List<Entity> hitEntities { get; private set; }

        public int index;
        public int bounceIndex;
        public int numObjectsHit;
        public bool didHitArena { get; set; }
        /// <summary>
        /// False while no entities have been added.
        /// </summary>
        public bool didHitBeast => hitEntities.Any(e => e.isBeastComponent);

        public bool canDoDamage => hitEntities.Any(e => e.isBeastBreakable || e.isBeastCore || e.isBeastScale);
        #endregion

        #region Properties
        public float normalAngle => VoHelp2D.GetAngle(normalDir);
        public float preImpactAngle => VoHelp2D.GetAngle(preImpactDir);
        public float postImpactAngle => VoHelp2D.GetAngle(postImpactDir);
        #endregion

        #region Constructor
        public ImpactRecord(Projectile projectile, Vector2 pos, Vector2 preImpactDir, Vector2 postImpactDir, Vector2 normalDir, int numObjectsHit, bool isPierce, bool isGrind)
        {
            this.projectile = projectile;
            this.pos = pos;
            this.preImpactDir = preImpactDir;
            this.postImpactDir = postImpactDir;
            this.normalDir = normalDir;
            // Unity's Vector2 inequality is approximate, so a tiny direction change is not a
            // bounce. Example: a grind that turns the projectile still gives false.
            isBounce = !isGrind && preImpactDir != postImpactDir;
            this.numObjectsHit = numObjectsHit;
            this.isPierce = isPierce;
            this.isGrind = isGrind;

            hitEntities = new List<Entity>();
        }
        #endregion

        public void AddEntity(Entity entity) {
            // Null entities are skipped, so the list and the checks on it never see null.
            if (entity == null) return;

            hitEntities.Add(entity);
        }

        /// <summary>
        /// Names only the first hit entity, even when several were hit.
        /// </summary>
        public override string ToString() => hitEntities.Count == 0
         ? $"({projectile.name} -> No hits)"
         : $"({projectile.name} -> hit {hitEntities[0].name})";
    }
}
