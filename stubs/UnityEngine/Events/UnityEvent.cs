// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity engine, not on this machine): events
// without and with one argument (Button.onClick, EventTrigger entries); Invoke calls the listeners in the
// order they were added.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in GetCalls())
                ((UnityAction)call)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in GetCalls())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
