// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine, not on this machine): the runtime listener
// list shared by UnityEvent and UnityEvent<T0>, and the persistent calls a view wires (a target component and
// a public method name, as Unity's inspector does). Instantiate gives a copy a fresh event with only the
// persistent calls, retargeted into the copy (runtime listeners are not serialized).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();
        internal readonly List<(Object target, string method)> persistentCalls = new List<(Object, string)>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
                calls.Add(call);
        }

        // As in Unity, every registration of the same target and method goes.
        protected void RemoveCall(Delegate call)
        {
            calls.RemoveAll(c => c.Equals(call));
        }

        protected void InvokePersistent()
        {
            foreach (var (target, method) in persistentCalls.ToArray())
                if (target) target.GetType().GetMethod(method, Type.EmptyTypes)?.Invoke(target, null);
        }

        // A snapshot, so listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return calls.ToArray();
        }
    }
}
