/*
 * Five teams; NONE is zero, so an unset team is NONE.
 */
namespace BeastBreaker
{
    public enum EntityTeam
    {
        NONE,
        PLAYERS,
        BEAST_1,
        BEAST_2,
        BEAST_3
    }
}
