using System;
using BeastBreaker.Beasts.Conditions;

namespace BeastBreaker.Beasts
{
    /// <summary>
    /// How a beast deals with one condition: RequiredToGain raises the buildup it needs,
    /// ResistToGain lowers it.
    /// </summary>
    [Serializable]
    public class BeastModifier
    {
        public enum Type
        {
            RequiredToGain,
            ResistToGain,
            StrongVs,
            WeakVs,
        }

        public Type type;
        public BeastConditionType conditionType;
    }
}
