// Stand-in for ClipperLib (Clipper 6): only its JoinType and EndType enums, which src/ names;
// the offsetting itself is done with the Clipper2 package.
namespace ClipperLib
{
    public enum JoinType
    {
        jtSquare,
        jtRound,
        jtMiter,
    }

    public enum EndType
    {
        etClosedPolygon,
        etClosedLine,
        etOpenButt,
        etOpenSquare,
        etOpenRound,
    }
}
