using System;
using System.Threading.Tasks;

namespace BeastBreaker.Resources
{
    /// <summary>
    /// A counted amount (health, block, actions, charge, durations, costs) with an optional
    /// maximum; a max of -1 means no maximum. Gain and Lose keep the amount between 0 and max
    /// (past max only while canGoPastMax is set); SetAmount ignores max. Compares by reference.
    /// </summary>
    public class Resource
    {
        public int amount { get; private set; }
        public int max { get; private set; }
        /// <summary>
        /// The amount the resource was created with.
        /// </summary>
        public int startAmount { get; }
        public bool canGoPastMax { get; set; }

        public bool isEmpty => this.amount <= 0;
        public bool isAtMax => this.max >= 0 && this.amount >= this.max;
        /// <summary>
        /// amount / max, for bar fills; 0 without a maximum.
        /// </summary>
        public float percent => this.max > 0 ? (float)this.amount / this.max : 0f;

        /// <summary>
        /// Raised whenever the amount or the max changes.
        /// </summary>
        public event Action<ResourceChangeRecord> onChangeAmount;
        /// <summary>
        /// Raised when the amount falls from above 0 to 0 or below.
        /// </summary>
        public event Action<ResourceChangeRecord> onBecomeZero;
        /// <summary>
        /// Raised by every Lose that leaves the amount at 0, also when it already was 0.
        /// </summary>
        public event Action<ResourceChangeRecord> onPushedZero;

        public Resource(int amount = 0, int max = -1, bool canGoPastMax = false)
        {
            this.amount = amount;
            this.max = max;
            this.startAmount = amount;
            this.canGoPastMax = canGoPastMax;
        }

        public static implicit operator int(Resource resource) => resource.amount;

        /// <summary>
        /// Stops at max unless canGoPastMax is set; an amount already past max is kept.
        /// </summary>
        public Task Gain(int n = 1)
        {
            int cap = this.max < 0 || this.canGoPastMax ? int.MaxValue : Math.Max(this.max, this.amount);
            this.Change(Math.Min(this.amount + n, cap), this.max);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops at 0: losing 5 of 3 leaves 0.
        /// </summary>
        public Task Lose(int n = 1)
        {
            ResourceChangeRecord record = this.Change(Math.Max(this.amount - n, Math.Min(this.amount, 0)), this.max);
            if (n > 0 && this.amount <= 0) this.onPushedZero?.Invoke(record);
            return Task.CompletedTask;
        }

        public void SetAmount(int value) => this.Change(value, this.max);

        public void LoseAll() => this.Change(0, this.max);

        public void FillToMax()
        {
            if (this.max >= 0 && this.amount < this.max) this.Change(this.max, this.max);
        }

        /// <summary>
        /// FILL sets the amount to the new max; SCALE_DELTA moves it by the change of max (from 0
        /// when there was none), so 3 of 5 becomes 5 of 7.
        /// </summary>
        public void SetMax(int newMax, ResourceMaxBehaviour behaviour = ResourceMaxBehaviour.FILL)
        {
            int value = behaviour == ResourceMaxBehaviour.SCALE_DELTA ? this.amount + newMax - Math.Max(this.max, 0) : newMax;
            this.Change(value, newMax);
        }

        private ResourceChangeRecord Change(int value, int newMax)
        {
            var record = new ResourceChangeRecord(this, this.amount, value);
            bool changed = value != this.amount || newMax != this.max;
            this.amount = value;
            this.max = newMax;
            if (changed) this.onChangeAmount?.Invoke(record);
            if (record.startAmount > 0 && value <= 0) this.onBecomeZero?.Invoke(record);
            return record;
        }
    }
}
