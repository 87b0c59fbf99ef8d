// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour, ScriptableObject and
// MissingReferenceException: components reach their GameObject and siblings (a destroyed one's
// transform throws), and behaviours get Unity's messages from the EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        /// <summary>
        /// A destroyed component still returns its GameObject here, whereas Unity throws a
        /// MissingReferenceException when the gameObject of a destroyed component is read.
        /// </summary>
        public GameObject gameObject => this.owner;
        public Transform transform => this.isDestroyed ? throw new MissingReferenceException($"The {this.GetType().Name} has been destroyed but you are still trying to access it.") : this.owner?.transform;

        public string tag
        {
            get { return this.owner.tag; }
            set { this.owner.tag = value; }
        }

        public override string name
        {
            get { return this.owner != null ? this.owner.name : base.name; }
            set
            {
                if (this.owner != null) this.owner.name = value;
                else base.name = value;
            }
        }

        internal virtual void Attach(GameObject gameObject)
        {
            this.owner = gameObject;
        }

        public T GetComponent<T>() => this.owner.GetComponent<T>();
        public Component GetComponent(Type type) => this.owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => this.owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => this.owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => this.owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => this.owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => this.owner.GetComponentInParent<T>(includeInactive);
        public bool CompareTag(string tag) => this.owner.CompareTag(tag);
        public void SendMessage(string methodName) => this.owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => this.owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => this.owner.SendMessage(methodName, value, options);
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        internal bool isAwake;
        internal bool isStarted;
        internal bool isEnabledInLoop;

        public bool enabled
        {
            get { return this.isEnabled; }
            set
            {
                if (this.isEnabled == value) return;
                this.isEnabled = value;
                if (!this.isAwake || this.gameObject == null || !this.gameObject.activeInHierarchy) return;
                if (value) this.Enable();
                else this.Disable();
            }
        }

        public bool isActiveAndEnabled => this.isEnabledInLoop;

        internal void Activate()
        {
            if (!this.isAwake)
            {
                this.isAwake = true;
                Messages.Send(this, "Awake");
            }
            if (this.isEnabled && !this.isDestroyed && this.gameObject.activeInHierarchy) this.Enable();
        }

        internal void Deactivate()
        {
            this.Disable();
            if (this is MonoBehaviour behaviour) EngineLoop.StopCoroutines(behaviour);
        }

        private void Enable()
        {
            if (this.isEnabledInLoop) return;
            this.isEnabledInLoop = true;
            Messages.Send(this, "OnEnable");
        }

        private void Disable()
        {
            if (!this.isEnabledInLoop) return;
            this.isEnabledInLoop = false;
            Messages.Send(this, "OnDisable");
        }

        /// <summary>
        /// The engine's own per-frame work of a built-in component (an Animator steps here), after
        /// every Update.
        /// </summary>
        internal virtual void EngineUpdate()
        {
        }
    }

    public class YieldInstruction
    {
        /// <summary>A coroutine that yields this resumes once it turns false.</summary>
        internal virtual bool keepWaiting => false;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object waitingFor;
        internal float resumeTime;
        internal int lastStepFrame = -1;
        internal bool isDone;

        internal override bool keepWaiting => !this.isDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.stack.Push(routine);
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs routine up to its first yield now; the EngineLoop steps it once a frame after Update
        /// until it ends, or until this object is destroyed or deactivated.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{this.name}' is inactive!", this);
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineLoop.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.isDone = true;
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Send(instance, "Awake");
            Messages.Send(instance, "OnEnable");
            return instance;
        }
    }
}
