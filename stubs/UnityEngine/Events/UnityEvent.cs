// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvents whose listeners really run on Invoke, and
// (UnityEditor.Events) the persistent calls that a scene file holds: a method of an object and its fixed argument.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Unlike Unity's UnityEventBase, there is no RemoveAllListeners, and persistent calls cannot
    /// be counted, read or removed.
    /// </summary>
    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> calls = new List<System.Delegate>();
        protected System.Delegate[] Calls() { return calls.ToArray(); }

        // A persistent call: Instantiate copies it with the target pointing to the clone's own object.
        internal class PersistentCall { public object target; public MethodInfo method; public object[] args; }
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        protected void InvokePersistent(params object[] eventArgs)
        {
            foreach (var p in persistent.ToArray())
                if (!(p.target is Object o) || o) p.method.Invoke(p.target, p.args ?? eventArgs);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        /// <summary>
        /// List.Remove drops only the first equal delegate, whereas Unity's RemoveListener removes
        /// every listener with that target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        static void Add(UnityEventBase e, System.Delegate call, object[] args) =>
            e.persistent.Add(new UnityEventBase.PersistentCall { target = call.Target, method = call.Method, args = args });
        public static void AddPersistentListener(UnityEvent e, UnityAction call) => Add(e, call, new object[0]);
        public static void AddPersistentListener<T0>(UnityEvent<T0> e, UnityAction<T0> call) => Add(e, call, null);
        public static void AddVoidPersistentListener(UnityEventBase e, UnityAction call) => Add(e, call, new object[0]);
        public static void AddIntPersistentListener(UnityEventBase e, UnityAction<int> call, int argument) => Add(e, call, new object[] { argument });
        public static void AddBoolPersistentListener(UnityEventBase e, UnityAction<bool> call, bool argument) => Add(e, call, new object[] { argument });
        public static void AddStringPersistentListener(UnityEventBase e, UnityAction<string> call, string argument) => Add(e, call, new object[] { argument });
    }
}
