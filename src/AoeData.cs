/*
 * Serializable settings that pair an AreaOfEffect prefab with a behavior mode and a step interval.
 * The constructor defaults to FirstBounce with an interval of zero.
 */
using UnityEngine;

namespace BeastBreaker
{
    [System.Serializable]
    public class AoeData
    {
        public AreaOfEffect prefab;
        public AoeBehavior behavior;
        [ShowIfEnum("behavior", new string[] { "StepInterval" })]
        public int stepInterval;

        public AoeData(
            AreaOfEffect prefab,
            AoeBehavior behavior = AoeBehavior.FirstBounce,
            int stepInterval = 0)
        {
            this.prefab = prefab;
            this.behavior = behavior; 
            this.stepInterval = stepInterval;
        }
    }
}
