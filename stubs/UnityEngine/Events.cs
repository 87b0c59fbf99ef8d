// Stand-in for UnityEngine.Events: UnityEvent, a list of listeners that Invoke calls in order.
// Listeners added at run time are not serialized, so a copied object's event starts empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => this.calls.Add(call);
        public void RemoveListener(UnityAction call) => this.calls.RemoveAll(c => c == call);
        public void RemoveAllListeners() => this.calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in this.calls.ToArray())
            {
                call();
            }
        }
    }
}
