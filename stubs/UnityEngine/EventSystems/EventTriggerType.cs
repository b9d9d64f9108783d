// Stand-in for UnityEngine.EventSystems.EventTriggerType (Unity engine, not on this machine): the pointer
// events an EventTrigger entry answers (numbers as in Unity).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        Drag = 5,
    }
}
