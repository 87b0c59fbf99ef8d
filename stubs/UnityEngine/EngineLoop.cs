// Stand-in for the Unity player loop: the frame that the host (play/ or a test) runs, in Unity's
// order, with a single-threaded SynchronizationContext so async continuations run on the loop.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Work of other engine parts at fixed points of the frame.</summary>
        internal static readonly List<Action> frameStart = new List<Action>();
        internal static readonly List<Action> afterUpdate = new List<Action>();
        internal static readonly List<Action> frameEnd = new List<Action>();
        internal static readonly List<Action> reset = new List<Action>();

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        private static readonly FrameContext context = new FrameContext();

        public static SynchronizationContext synchronizationContext => context;

        /// <summary>
        /// Makes the loop's context the current one, so that what the caller awaits resumes on the
        /// loop.
        /// </summary>
        public static void Install()
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>
        /// Runs one frame: input, Start, FixedUpdate, Update, the engine's own components,
        /// coroutines, awaited continuations, OnGUI, then what was destroyed this frame goes.
        /// </summary>
        public static void Frame()
        {
            Install();
            Time.frameCount++;
            Time.time += Time.deltaTime;
            RunHooks(frameStart);
            StartPending();
            // FixedUpdate is sent exactly once per frame here, whereas Unity sends it zero or more
            // times a frame, on its own fixed timestep.
            SendToAll("FixedUpdate");
            StartPending();
            SendToAll("Update");
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour.isEnabledInLoop && !behaviour.isDestroyed) behaviour.EngineUpdate();
            }
            StepCoroutines();
            RunHooks(afterUpdate);
            context.Pump();
            // OnGUI is sent once per frame here, whereas Unity can call it several times a frame,
            // once for each GUI event such as layout and repaint.
            SendToAll("OnGUI");
            DestroyPending();
            RunHooks(frameEnd);
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            Run(Mathf.CeilToInt(seconds / Time.deltaTime));
        }

        /// <summary>
        /// Runs frames until condition holds; false if it still does not after maxFrames.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// Destroys every object, as quitting the player does, drops every coroutine and queued
        /// continuation, and sets time back to 0.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                // No OnApplicationQuit is sent before these objects are destroyed, whereas a
                // quitting Unity player sends it first.
                if (go && go.transform.parent == null) DestroyNow(go);
            }
            gameObjects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            context.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            RunHooks(reset);
            Install();
        }

        internal static void Register(GameObject gameObject)
        {
            gameObjects.Add(gameObject);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return gameObjects.ToArray();
        }

        private static void RunHooks(List<Action> hooks)
        {
            foreach (Action hook in hooks.ToArray())
            {
                try
                {
                    hook();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static List<Behaviour> LiveBehaviours()
        {
            var behaviours = new List<Behaviour>();
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.isDestroyed || !go.activeInHierarchy) continue;
                foreach (Component component in go.components)
                {
                    if (component is Behaviour behaviour) behaviours.Add(behaviour);
                }
            }
            return behaviours;
        }

        private static void StartPending()
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour.isStarted || !behaviour.isEnabledInLoop || behaviour.isDestroyed) continue;
                behaviour.isStarted = true;
                Messages.Send(behaviour, "Start");
            }
        }

        private static void SendToAll(string message)
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour is MonoBehaviour && behaviour.isStarted && behaviour.isEnabledInLoop && !behaviour.isDestroyed)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        internal static void StartCoroutine(Coroutine coroutine)
        {
            coroutines.Add(coroutine);
            Step(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == owner) coroutine.isDone = true;
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.isDone || coroutine.lastStepFrame == Time.frameCount) continue;
                if (coroutine.waitingFor is WaitForSeconds && Time.time < coroutine.resumeTime) continue;
                if (coroutine.waitingFor is YieldInstruction wait && wait.keepWaiting) continue;
                Step(coroutine);
            }
            coroutines.RemoveAll(c => c.isDone);
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.lastStepFrame = Time.frameCount;
            while (!coroutine.isDone)
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy || coroutine.stack.Count == 0)
                {
                    coroutine.isDone = true;
                    return;
                }
                var routine = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.isDone = true;
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object current = routine.Current;
                if (current is System.Collections.IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = current;
                if (current is WaitForSeconds wait) coroutine.resumeTime = Time.time + wait.seconds;
                return;
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add((target, Time.time + delay));
        }

        private static void DestroyPending()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (pending.time > Time.time) continue;
                pendingDestroys.Remove(pending);
                if (pending.target) DestroyNow(pending.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target is GameObject go)
            {
                var hierarchy = new List<GameObject>();
                Collect(go, hierarchy);
                foreach (GameObject each in hierarchy)
                {
                    foreach (Component component in each.components.ToArray())
                    {
                        if (component is Behaviour behaviour) behaviour.Deactivate();
                    }
                }
                foreach (GameObject each in hierarchy)
                {
                    foreach (Component component in each.components.ToArray())
                    {
                        if (component is Behaviour behaviour && behaviour.isAwake) Messages.Send(behaviour, "OnDestroy");
                        component.isDestroyed = true;
                    }
                    each.isDestroyed = true;
                    gameObjects.Remove(each);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (target is Component component)
            {
                if (component is Behaviour behaviour)
                {
                    behaviour.Deactivate();
                    if (behaviour.isAwake) Messages.Send(behaviour, "OnDestroy");
                }
                component.isDestroyed = true;
                component.gameObject.Remove(component);
            }
            else
            {
                // A destroyed ScriptableObject gets only OnDestroy here, whereas Unity sends it
                // OnDisable first.
                Messages.Send(target, "OnDestroy");
                target.isDestroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, into);
            }
        }

        /// <summary>
        /// Queues what is posted from any thread and runs it on the loop's thread when pumped; an
        /// exception that escapes is logged and the loop goes on.
        /// </summary>
        private sealed class FrameContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (this.queue)
                {
                    this.queue.Enqueue((callback, state));
                }
            }

            /// <summary>
            /// Runs the callback at once on whatever thread calls it, whereas Unity's context, when
            /// Send comes from another thread, queues the work for the main thread and blocks until
            /// it has run.
            /// </summary>
            public override void Send(SendOrPostCallback callback, object state)
            {
                callback(state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            internal void Pump()
            {
                int count;
                lock (this.queue)
                {
                    count = this.queue.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback callback, object state) work;
                    lock (this.queue)
                    {
                        work = this.queue.Dequeue();
                    }
                    try
                    {
                        work.callback(work.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            internal void Clear()
            {
                lock (this.queue)
                {
                    this.queue.Clear();
                }
            }
        }
    }
}
