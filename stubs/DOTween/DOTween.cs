// Stand-in for DOTween (DG.Tweening): tweens of a value from its current value to an end value
// over a duration, eased, advanced each frame by Time.deltaTime after Update; a tween whose target
// object is destroyed stops, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        OutQuad,
        OutSine,
        OutQuart,
    }

    public abstract class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();

        internal readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();
        internal Ease ease = Ease.OutQuad;
        private readonly Object target;
        private readonly float duration;
        private float elapsed;

        internal bool active => !this.completion.Task.IsCompleted;

        internal Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            running.Add(this);
        }

        /// <summary>Sets the value at eased progress t (0 at the start, 1 at the end).</summary>
        internal abstract void Apply(float t);

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.afterUpdate.Add(StepAll);
            EngineLoop.reset.Add(running.Clear);
        }

        private static void StepAll()
        {
            foreach (Tween tween in running.ToArray())
            {
                tween.Step();
            }
            running.RemoveAll(tween => !tween.active);
        }

        private void Step()
        {
            if (!ReferenceEquals(this.target, null) && this.target == null)
            {
                this.completion.TrySetResult(false);
                return;
            }
            this.elapsed += Time.deltaTime;
            float t = this.duration <= 0f ? 1f : Mathf.Clamp01(this.elapsed / this.duration);
            try
            {
                this.Apply(Evaluate(this.ease, t));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                this.completion.TrySetResult(false);
                return;
            }
            if (t >= 1f) this.completion.TrySetResult(true);
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.OutQuart: return 1f - Mathf.Pow(1f - t, 4f);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration)
        {
        }

        /// <summary>Swaps the ends and jumps to the new start, for From().</summary>
        internal abstract void Reverse();
    }

    internal sealed class Tweener<T> : Tweener
    {
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T start;
        private T end;

        internal Tweener(Object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.setter = setter;
            this.lerp = lerp;
            // The start value is read when the tween is made. DOTween instead reads it when the
            // tween starts, on a later update.
            this.start = getter();
            this.end = end;
        }

        internal override void Apply(float t) => this.setter(this.lerp(this.start, this.end, t));

        internal override void Reverse()
        {
            (this.start, this.end) = (this.end, this.start);
            this.setter(this.start);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener<float>(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>Makes the tween run from the given end value back to the current one.</summary>
        public static T From<T>(this T tweener) where T : Tweener
        {
            tweener.Reverse();
            return tweener;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>A wait for coroutines (and await) that ends when the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween tween)
        {
            return new TweenWait(tween);
        }

        public static Task AsyncWaitForCompletion(this Tween tween)
        {
            return tween.completion.Task;
        }

        private sealed class TweenWait : YieldInstruction
        {
            private readonly Tween tween;

            internal TweenWait(Tween tween)
            {
                this.tween = tween;
            }

            internal override bool keepWaiting => this.tween.active;
        }
    }
}
