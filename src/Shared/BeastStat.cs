namespace BeastBreaker.Shared
{
    /// <summary>
    /// A beast stat that abilities can read or change.
    /// </summary>
    public enum BeastStat
    {
        Strength,
        Defense,
        Aggro,
    }
}
