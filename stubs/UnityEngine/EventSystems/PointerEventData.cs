// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine, not on this machine): a pointer
// event with its screen position in pixels.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}
