namespace BeastBreaker.Battle
{
    /// <summary>
    /// The stats BattleStatTracker counts during a fight.
    /// </summary>
    public enum BattleStatId
    {
        TurnsPlayed,
        CoresDestroyed,
        ConditionTriggered,
        PickupsCollected,
    }
}
