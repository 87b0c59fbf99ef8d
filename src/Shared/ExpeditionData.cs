using System;

namespace BeastBreaker.Shared
{
    /// <summary>
    /// The expedition a fight belongs to.
    /// </summary>
    [Serializable]
    public class ExpeditionData
    {
        public int renownReward;
    }
}
