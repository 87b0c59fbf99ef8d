/*
 * Ten log categories, from System to MissingAsset; System is zero.
 */
namespace BeastBreaker
{
    public enum LogFilter
    {
        System,
        Game,
        Beast,
        Audio,
        Input,
        UI,
        Save,
        Animation,
        ReactionTree,
        MissingAsset
    }
}
