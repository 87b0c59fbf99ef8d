/*
 * Maps names to explicit layer numbers, listed out of numeric order, with Default at 0.
 */
namespace BeastBreaker
{
    public enum GameLayer
    {
        Default = 0,
        DamageZone = 9,
        BeastBarrier = 10,
        BeastCore = 12,
        BeastScale = 13,
        BeastBreakable = 17,
        AvatarAttack = 11,
        Wall = 14,
        PackingGuide = 15,
        DamageBall = 16,
    }
}
