// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine, not on this machine): the runtime listener
// list shared by UnityEvent and UnityEvent<T0>. Instantiate gives a copy a fresh event (runtime listeners are
// not serialized), which the engine core's cloning relies on by this type.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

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

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        // A snapshot, so listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return calls.ToArray();
        }
    }
}
