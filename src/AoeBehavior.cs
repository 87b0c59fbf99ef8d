/*
 * Six AoeBehavior options; None is the first, so it is the zero default.
 */
namespace BeastBreaker
{
    public enum AoeBehavior
    {
        None,
        FirstBounce,
        EveryBounce,
        StepInterval,
        Constant,
        EndOfMove
    }
}
