using System.Collections.Generic;
using BeastBreaker.Data;
using BeastBreaker.Resources;

namespace BeastBreaker.Beasts
{
    /// <summary>
    /// One beast's fighting stats: its level, and strength, defense and aggro starting from its
    /// identity; abilities may change them during the fight.
    /// </summary>
    public class BeastStats
    {
        public Resource level;
        public Resource strength;
        public Resource defense;
        public Resource aggro;
        public List<BeastModifier> modifiers = new List<BeastModifier>();

        public BeastStats(BeastIdentity identity, int level)
        {
            this.level = new Resource(level);
            this.strength = new Resource(identity.strength);
            this.defense = new Resource(identity.defense);
            this.aggro = new Resource(identity.aggro);
        }
    }
}
