using System;
using System.Collections.Generic;

namespace BeastBreaker.Shared.StatTracking
{
    /// <summary>
    /// Counts stats by id; allStats lists them in the order they were registered.
    /// </summary>
    public class StatTracker<T>
    {
        private readonly Dictionary<T, StatData> stats = new Dictionary<T, StatData>();
        private readonly List<StatData> ordered = new List<StatData>();

        public IEnumerable<StatData> allStats => this.ordered;

        /// <summary>
        /// Starts a stat at 0; an id can be registered once.
        /// </summary>
        public void RegisterStat(T id, string name, float perUnit, bool isBonus, Func<StatData, float> calculator)
        {
            var stat = new StatData { name = name, perUnit = perUnit, isBonus = isBonus, calculator = calculator };
            this.stats.Add(id, stat);
            this.ordered.Add(stat);
        }

        public void ModifyStat(T id, int amount)
        {
            this.stats[id].amount += amount;
        }
    }
}
