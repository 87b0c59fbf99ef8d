using System;

namespace Vo
{
    /// <summary>
    /// An inspector-set span of ints; both ends are meant to be reachable, so callers draw with
    /// max + 1 as the exclusive bound.
    /// </summary>
    [Serializable]
    public struct IntRange
    {
        public int min;
        public int max;

        public IntRange(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
