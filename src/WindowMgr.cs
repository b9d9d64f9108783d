using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理：从 Resources/UI/ 加载界面，放到 UI 根节点对应类型的画布下，负责打开和关闭。
/// </summary>
public class WindowMgr : Singleton<WindowMgr>
{
    private const string WINDOW_PATH = "UI/";

    private Dictionary<Type, MonoBehaviour> windowDic = new Dictionary<Type, MonoBehaviour>();

    public void OpenWindow<T>() where T : BaseWindowWrapper<T>
    {
        T window = GetWindow<T>();
        if (window != null)
        {
            window.Open();
        }
    }

    /// <summary>
    /// A window that was never made or is not open is left as it is.
    /// </summary>
    public void CloseWindow<T>() where T : BaseWindowWrapper<T>
    {
        if (windowDic.TryGetValue(typeof(T), out MonoBehaviour window) && window != null)
        {
            ((T)window).Close();
        }
    }

    /// <summary>
    /// Returns the window of type T, making it on first use: the view UI/T is copied under the
    /// canvas of its WindowInfo.windowType, named T, set up (InitCtrl, InitMsg) and hidden.
    /// </summary>
    internal T GetWindow<T>() where T : BaseWindowWrapper<T>
    {
        // A destroyed window compares equal to null and is made again.
        if (windowDic.TryGetValue(typeof(T), out MonoBehaviour window) && window != null)
        {
            return (T)window;
        }
        string name = typeof(T).Name;
        GameObject prefab = Resources.Load<GameObject>(WINDOW_PATH + name);
        if (prefab == null)
        {
            Debug.LogError("WindowMgr: no view " + WINDOW_PATH + name);
            return null;
        }
        WindowInfo info = prefab.GetComponent<WindowInfo>();
        GameObject go = UnityEngine.Object.Instantiate(prefab, GetCanvas(info == null ? WindowType.Normal : info.windowType), false);
        go.name = name;
        T newWindow = go.AddMissingComponent<T>();
        windowDic[typeof(T)] = newWindow;
        newWindow.Create();
        go.SetActive(false);
        return newWindow;
    }

    private Transform GetCanvas(WindowType type)
    {
        UIRootTwoD root = UIRootTwoD.Instance;
        if (root == null)
        {
            return null;
        }
        switch (type)
        {
            case WindowType.Modal:
                return root.modalCanvas.transform;
            case WindowType.Tips:
                return root.tipsCanvas.transform;
            case WindowType.System:
                return root.systemCanvas.transform;
            default:
                return root.normalCanvas.transform;
        }
    }
}
