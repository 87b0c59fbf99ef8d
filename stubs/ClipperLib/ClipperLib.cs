// Stand-in for ClipperLib (Clipper 6): only the two enums the code names; VoHelp2D maps them onto Clipper2.
namespace ClipperLib { public enum JoinType { jtSquare, jtRound, jtMiter } public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound } }
