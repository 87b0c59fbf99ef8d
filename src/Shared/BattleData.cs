using System;
using BeastBreaker.Shared.StatTracking;

namespace BeastBreaker.Shared
{
    /// <summary>
    /// The result of a fight, handed to the post-game scene.
    /// </summary>
    [Serializable]
    public class BattleData
    {
        public StatData[] stats;
        public EndCondition endCondition;
    }
}
