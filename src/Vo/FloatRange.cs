using System;
using UnityEngine;

namespace Vo
{
    /// <summary>
    /// An inspector-set span of floats; Range draws from it.
    /// </summary>
    [Serializable]
    public struct FloatRange
    {
        public float min;
        public float max;

        public FloatRange(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// A random value between min and max, both included.
        /// </summary>
        public float Range()
        {
            return UnityEngine.Random.Range(this.min, this.max);
        }
    }
}
