// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine, not on this machine): only the type that
// event data names; pointer events are dispatched by the host (UnityEngine.Host.Click/Tap).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
