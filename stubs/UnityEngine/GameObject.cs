// Stand-in for UnityEngine.GameObject: name, layer, tag, active state, its components and the
// messages Unity sends when it becomes active or inactive in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool wasActiveInHierarchy;
        internal bool keepOnLoad;
        private bool isActiveSelf = true;

        /// <summary>
        /// Any int is accepted as a layer in this stub, while Unity reports an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag in this stub, while Unity throws for a tag not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => this.isActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (this.isDestroyed || !this.isActiveSelf) return false;
                Transform parent = this.transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                this.AddComponent(type);
            }
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            this.isActiveSelf = active;
            this.transform = new Transform();
            this.transform.Attach(this);
            this.components.Add(this.transform);
            this.wasActiveInHierarchy = this.activeInHierarchy;
            EngineLoop.Register(this);
        }

        public void SetActive(bool value)
        {
            if (this.isActiveSelf == value) return;
            this.isActiveSelf = value;
            this.RefreshActiveState();
        }

        /// <summary>
        /// Sets the flag alone: a copy being built gets no messages until its root is activated.
        /// </summary>
        internal void SetActiveSilently(bool value)
        {
            this.isActiveSelf = value;
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable to every object below this one whose active state in
        /// the hierarchy changed.
        /// </summary>
        internal void RefreshActiveState()
        {
            bool active = this.activeInHierarchy;
            if (active != this.wasActiveInHierarchy)
            {
                this.wasActiveInHierarchy = active;
                foreach (Component component in this.components.ToArray())
                {
                    if (component is Behaviour behaviour)
                    {
                        if (active) behaviour.Activate();
                        else behaviour.Deactivate();
                    }
                }
            }
            foreach (Transform child in this.transform.children.ToArray())
            {
                child.gameObject.RefreshActiveState();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return this.ReplaceTransform(componentType);
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            this.AddCreated(component);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                this.AddRequired(require.m_Type0);
                this.AddRequired(require.m_Type1);
            }
            if (component is Behaviour behaviour && this.activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        private void AddRequired(Type type)
        {
            if (type == null || type.IsAbstract || this.GetComponent(type) != null) return;
            this.AddComponent(type);
        }

        internal void AddCreated(Component component)
        {
            component.Attach(this);
            this.components.Add(component);
        }

        private Transform ReplaceTransform(Type transformType)
        {
            if (this.transform.GetType() == transformType) return this.transform;
            var replacement = (Transform)Activator.CreateInstance(transformType, true);
            replacement.Attach(this);
            replacement.CopyFrom(this.transform);
            this.components[this.components.IndexOf(this.transform)] = replacement;
            this.transform = replacement;
            return replacement;
        }

        internal void Remove(Component component)
        {
            this.components.Remove(component);
        }

        /// <summary>
        /// A T that is neither a Component nor an interface just gives default in this stub, while
        /// Unity throws an ArgumentException.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component component in this.components)
            {
                if (component is T t && !component.isDestroyed) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            foreach (Component component in this.components)
            {
                if (type.IsInstanceOfType(component) && !component.isDestroyed) return component;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = this.GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component component in this.components)
            {
                if (component is T t && !component.isDestroyed) result.Add(t);
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = this.GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            this.CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !this.activeInHierarchy) return;
            result.AddRange(this.GetComponents<T>());
            foreach (Transform child in this.transform.children)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// A tag not defined in the project just gives false here, while Unity reports that the tag
        /// is not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SendMessage(string methodName)
        {
            this.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            this.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            this.SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls methodName, private ones included, on every MonoBehaviour of this active object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (this.activeInHierarchy)
            {
                foreach (Component component in this.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.isDestroyed)
                    {
                        received |= Messages.SendWithValue(behaviour, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!", this);
            }
        }
    }
}
