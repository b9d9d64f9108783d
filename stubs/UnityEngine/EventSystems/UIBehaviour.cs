// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine, not on this machine): base of the UI
// components; its OnDisable message is virtual so that UI subclasses (BigNumAnimText) override it.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnDisable()
        {
        }
    }
}
