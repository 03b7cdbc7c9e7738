// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent listener lists (runtime listeners, and the persistent calls a scene wires).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Persistent calls, as the inspector wires them: a target object, a public method and an optional fixed argument.
        // They are copied with the object that holds the event (targets inside a cloned hierarchy point to the clones).
        internal List<(Object target, string method, object argument)> persistentCalls = new List<(Object, string, object)>();

        // Host-facing: what wiring a button in the inspector does.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
            => persistentCalls.Add((target, methodName, argument));

        protected void InvokePersistent()
        {
            foreach (var (target, method, argument) in persistentCalls.ToArray())
            {
                if (target == null) continue;
                foreach (var m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    if (m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1)
                        && (argument == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(argument)))
                    {
                        m.Invoke(target, argument == null ? null : new[] { argument });
                        break;
                    }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c == call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { InvokePersistent(); foreach (var c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(c => c == call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (var c in calls.ToArray()) c(arg0); }
    }
}
