using System;
using BeastBreaker.Beasts;
using BeastBreaker.Data;
using BeastBreaker.Shared.StatTracking;

namespace BeastBreaker.Shared
{
    /// <summary>
    /// What a fight is set up from: the beast and its stats, the essence (strength 1 is the
    /// normal one, any other the strong one) and the consumables brought along.
    /// </summary>
    [Serializable]
    public class TrackingData
    {
        public BeastIdentity beastIdentity;
        public BeastStats beastStats;
        public StatData[] stats;
        public EssenceType essenceType;
        public int essenceStrength = 1;
        public ConsumableData[] consumables = new ConsumableData[0];
        /// <summary>
        /// The player started the fight, which brings extra charge at its start.
        /// </summary>
        public bool didPlayerStartFight;
    }
}
