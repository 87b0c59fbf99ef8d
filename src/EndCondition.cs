namespace BeastBreaker
{
    /// <summary>
    /// How a fight ended; NOT_OVER while it goes on.
    /// </summary>
    public enum EndCondition
    {
        NOT_OVER = 0,
        BEAST_DIED,
        BEAST_FLEE,
        PLAYER_DIED,
    }
}
