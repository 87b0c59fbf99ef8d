using RSG;

namespace Vo
{
    /// <summary>
    /// Promise helpers.
    /// </summary>
    public static class VoPromise
    {
        /// <summary>
        /// Whether the promise is neither resolved nor rejected yet.
        /// </summary>
        public static bool IsPending(this Promise promise)
        {
            return promise.CurState == PromiseState.Pending;
        }
    }
}
