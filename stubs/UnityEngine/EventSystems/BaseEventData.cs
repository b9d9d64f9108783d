// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine, not on this machine): the argument of
// EventTrigger callbacks.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
