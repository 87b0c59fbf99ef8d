/*
 * Anything that can report a name through damageDealerName.
 */
namespace BeastBreaker
{
    public interface IDamageDealer
    {
        string damageDealerName { get; }
    }
}
