// Stands in for UnityEngine.Events (UnityAction, UnityEvent): listeners run in insertion order over a snapshot.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.RemoveAll(l => l.Equals(call));
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
