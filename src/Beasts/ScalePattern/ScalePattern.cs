/*
 * Base for tiling strategies: subclasses turn generator settings into polygon outlines and can
 * also draw debug gizmos.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Beasts.ScalePattern
{
    public abstract class ScalePattern
    {
        public abstract List<List<Vector2>> GenerateOutlines(ScalePatternGenerator generator);

        public virtual void OnDrawGizmos(Transform transform)
        {

        }
    }
}
