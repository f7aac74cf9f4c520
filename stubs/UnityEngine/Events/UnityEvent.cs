// Stands in for Unity's UnityEngine.Events (UnityAction delegates, UnityEvent with 1 or 2 arguments): plain listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase<TAction> where TAction : System.Delegate
    {
        protected readonly List<TAction> calls = new List<TAction>();
        public void AddListener(TAction call) { if (call != null) calls.Add(call); }
        public void RemoveListener(TAction call) { calls.Remove(call); }
        // a copy, so a listener may add or remove listeners while the event runs
        protected TAction[] Calls() { return calls.ToArray(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var c in Calls()) c(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls()) c(arg0, arg1); }
    }
}
