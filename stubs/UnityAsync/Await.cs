// Stand-in for the UnityAsync package: waits for frames, seconds or a condition that async code
// awaits; they resume on the frame loop's thread, after Update, and never once their owner is gone.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityAsync
{
    public static class Await
    {
        public static AwaitInstruction NextUpdate()
        {
            return new WaitForFrames(1).instruction;
        }

        public static AwaitInstruction Seconds(float seconds)
        {
            float end = Time.time + seconds;
            return new AwaitInstruction(() => Time.time >= end - 1e-4f, null);
        }

        public static AwaitInstruction Until(Func<bool> condition)
        {
            return new AwaitInstruction(condition, null);
        }
    }

    public readonly struct WaitForFrames
    {
        internal readonly AwaitInstruction instruction;

        public WaitForFrames(int count)
        {
            int end = Time.frameCount + count;
            this.instruction = new AwaitInstruction(() => Time.frameCount >= end, null);
        }

        public AwaitInstruction ConfigureAwait(Object owner) => this.instruction.ConfigureAwait(owner);
        public AwaitInstructionAwaiter GetAwaiter() => this.instruction.GetAwaiter();
    }

    public readonly struct AwaitInstruction
    {
        private readonly Func<bool> isDone;
        private readonly Object owner;

        internal AwaitInstruction(Func<bool> isDone, Object owner)
        {
            this.isDone = isDone;
            this.owner = owner;
        }

        /// <summary>The wait is dropped, and the awaiting code never resumes, once owner is destroyed.</summary>
        public AwaitInstruction ConfigureAwait(Object owner) => new AwaitInstruction(this.isDone, owner);
        public AwaitInstructionAwaiter GetAwaiter() => new AwaitInstructionAwaiter(this.isDone, this.owner);
    }

    public readonly struct AwaitInstructionAwaiter : INotifyCompletion
    {
        private static readonly List<(Func<bool> isDone, Object owner, Action continuation)> waits = new List<(Func<bool>, Object, Action)>();

        private readonly Func<bool> isDone;
        private readonly Object owner;

        internal AwaitInstructionAwaiter(Func<bool> isDone, Object owner)
        {
            this.isDone = isDone;
            this.owner = owner;
        }

        public bool IsCompleted => !IsOwnerGone(this.owner) && this.isDone();

        public void GetResult()
        {
        }

        public void OnCompleted(Action continuation)
        {
            waits.Add((this.isDone, this.owner, continuation));
        }

        private static bool IsOwnerGone(Object owner) => !ReferenceEquals(owner, null) && owner == null;

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.afterUpdate.Add(Step);
            EngineLoop.reset.Add(waits.Clear);
        }

        /// <summary>Resumes every wait whose condition holds; what they await next waits for a later frame.</summary>
        private static void Step()
        {
            var due = new List<Action>();
            waits.RemoveAll(wait =>
            {
                if (IsOwnerGone(wait.owner)) return true;
                try
                {
                    if (!wait.isDone()) return false;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return true;
                }
                due.Add(wait.continuation);
                return true;
            });
            foreach (Action continuation in due)
            {
                try
                {
                    continuation();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public static class AwaitExtensions
    {
        /// <summary>Awaits a coroutine's wait, such as a tween's WaitForCompletion, until it is over.</summary>
        public static AwaitInstructionAwaiter GetAwaiter(this YieldInstruction instruction)
        {
            return new AwaitInstruction(() => !instruction.keepWaiting, null).GetAwaiter();
        }
    }
}
