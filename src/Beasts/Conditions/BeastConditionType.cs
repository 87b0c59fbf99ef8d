namespace BeastBreaker.Beasts.Conditions
{
    /// <summary>
    /// The conditions a beast can build up, one component each.
    /// </summary>
    public enum BeastConditionType
    {
        Anger,
        Scar,
        Slow,
        Stun,
        Weak,
    }
}
