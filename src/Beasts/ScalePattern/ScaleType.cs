/*
 * Three ScaleType values; None is zero, the default.
 */
namespace BeastBreaker.Beasts.ScalePattern
{
    public enum ScaleType
    {
        None,
        Scale,
        Core,
    }
}
