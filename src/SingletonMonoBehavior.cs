using UnityEngine;

/// <summary>
/// MonoBehaviour 单例基类：先用已唤醒或场景中已有的组件，没有就新建一个以类型命名的物体挂上它。
/// </summary>
public class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed component compares equal to null, so it is looked up or made again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// A component made active once registers itself, so it is still found after its object is
    /// hidden (FindObjectOfType sees active objects only). A subclass's own Awake replaces this.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
