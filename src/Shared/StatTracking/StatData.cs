using System;

namespace BeastBreaker.Shared.StatTracking
{
    /// <summary>
    /// One counted stat of a fight. Its value is the calculator's answer, or amount times
    /// perUnit without one: 3 cores at 0.04 give 0.12.
    /// </summary>
    [Serializable]
    public class StatData
    {
        public string name;
        public int amount;
        public float perUnit;
        /// <summary>
        /// The value counts towards the fight's bonus.
        /// </summary>
        public bool isBonus;
        [NonSerialized] public Func<StatData, float> calculator;

        public float value => this.calculator != null ? this.calculator(this) : this.amount * this.perUnit;
    }
}
