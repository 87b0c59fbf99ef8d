/*
 * Two trigger event types; None is zero, the default.
 */
namespace BeastBreaker.Beasts.Tiles
{
    public enum TriggerEventType
    {
        None,
        CustomCallback,
    }
}
