/*
 * Thirteen named arena regions, from Anywhere to WestQuadrant; Anywhere comes first, so a default
 * ArenaArea value is Anywhere.
 */
namespace BeastBreaker.Arenas
{
    public enum ArenaArea
    {
        Anywhere,
        InBounds,
        OutOfBounds,
        CenterOfArena,
        EdgeOfArena,
        NorthTriangle,
        EastTriangle,
        SouthTriangle,
        WestTriangle,
        NorthQuadrant,
        EastQuadrant,
        SouthQuadrant,
        WestQuadrant
    }
}
