using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：按 Resources/组/名字 创建物体，回收后隐藏并挂在池节点下，下次取出时复用。
/// </summary>
public class ObjectPool : Singleton<ObjectPool>
{
    private Transform poolTrans;

    /// <summary> 回收物体的父节点（保持激活，回收的物体自身是隐藏的） </summary>
    public Transform PoolTrans
    {
        get
        {
            if (poolTrans == null)
            {
                GameObject go = new GameObject("ObjectPool");
                Object.DontDestroyOnLoad(go);
                poolTrans = go.transform;
            }
            return poolTrans;
        }
    }

    /// <summary> 路径 -> 回收的物体 </summary>
    private Dictionary<string, List<GameObject>> poolDic = new Dictionary<string, List<GameObject>>();

    /// <summary> 取出的物体 -> 它的路径 </summary>
    private Dictionary<GameObject, string> pathDic = new Dictionary<GameObject, string>();

    public GameObject Get(string group, string name)
    {
        return Get(group, name, null, false);
    }

    public GameObject Get(string group, string name, bool worldPositionStays)
    {
        return Get(group, name, null, worldPositionStays);
    }

    public GameObject Get(string group, string name, Transform parent)
    {
        return Get(group, name, parent, false);
    }

    /// <summary>
    /// Returns an active object from Resources/group/name under parent: a recycled one if any,
    /// else a new copy; null when no such prefab exists.
    /// </summary>
    public GameObject Get(string group, string name, Transform parent, bool worldPositionStays)
    {
        string path = group + "/" + name;
        GameObject go = null;
        if (poolDic.TryGetValue(path, out List<GameObject> list))
        {
            // Objects destroyed while parked are skipped.
            while (list.Count > 0 && go == null)
            {
                go = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }

        if (go != null)
        {
            go.transform.SetParent(parent, worldPositionStays);
        }
        else
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("ObjectPool: no prefab " + path);
                return null;
            }
            go = Object.Instantiate(prefab, parent, worldPositionStays);
            pathDic[go] = path;
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Hides the object and parks it under PoolTrans; an object recycled twice is kept once, and
    /// one not made by the pool is destroyed.
    /// </summary>
    public void Recycle(GameObject go, bool worldPositionStays = true)
    {
        if (go == null)
        {
            return;
        }
        if (!pathDic.TryGetValue(go, out string path))
        {
            Object.Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(PoolTrans, worldPositionStays);
        if (!poolDic.TryGetValue(path, out List<GameObject> list))
        {
            list = new List<GameObject>();
            poolDic[path] = list;
        }
        if (!list.Contains(go))
        {
            list.Add(go);
        }
    }
}
