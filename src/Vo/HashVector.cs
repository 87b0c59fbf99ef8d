using System;
using UnityEngine;

namespace Vo
{
    /// <summary>
    /// A position usable as a set key: two are equal when their coordinates, rounded to multiples
    /// of scale, are, so float drift does not split one cell into two.
    /// </summary>
    public struct HashVector : IEquatable<HashVector>
    {
        public Vector2 vector;
        private readonly int x;
        private readonly int y;

        public HashVector(Vector2 vector, float scale)
        {
            this.vector = vector;
            this.x = Mathf.RoundToInt(vector.x / scale);
            this.y = Mathf.RoundToInt(vector.y / scale);
        }

        public bool Equals(HashVector other)
        {
            return this.x == other.x && this.y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is HashVector other && this.Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.x, this.y);
        }
    }
}
