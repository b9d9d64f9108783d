// Stand-in for UnityEngine.Events.UnityAction delegates (Unity engine, not on this machine): the callback
// types of UnityEvent listeners (Button.onClick, EventTrigger entries) and of SceneManager.sceneLoaded.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
