// Stand-in for RSG's C# promises: a promise is resolved once; what waits on it with Then runs
// then (at once if it already is), and Then hands back a promise of that work being done.
using System;
using System.Collections.Generic;

namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Resolved,
    }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
    }

    public interface IPromise<out T>
    {
        IPromise Then(Action<T> onResolved);
    }

    public class Promise : IPromise
    {
        private readonly List<Action> waiting = new List<Action>();

        public PromiseState CurState { get; private set; }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        /// <summary>Throws if the promise is no longer pending, as RSG does.</summary>
        public void Resolve()
        {
            if (this.CurState != PromiseState.Pending) throw new InvalidOperationException("Attempt to resolve a promise that is already in state: " + this.CurState + ", a promise can only be resolved when it is still in state: Pending");
            this.CurState = PromiseState.Resolved;
            foreach (Action action in this.waiting)
            {
                action();
            }
            this.waiting.Clear();
        }

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            this.Done(() =>
            {
                onResolved();
                next.Resolve();
            });
            return next;
        }

        internal void Done(Action action)
        {
            if (this.CurState == PromiseState.Resolved) action();
            else this.waiting.Add(action);
        }
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly Promise inner = new Promise();
        private T value;

        public PromiseState CurState => this.inner.CurState;

        public void Resolve(T value)
        {
            if (this.CurState == PromiseState.Pending) this.value = value;
            this.inner.Resolve();
        }

        public IPromise Then(Action<T> onResolved)
        {
            return this.inner.Then(() => onResolved(this.value));
        }
    }
}
