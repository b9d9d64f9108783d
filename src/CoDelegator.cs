using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 协程代理：让非 MonoBehaviour 的类也能开启和停止协程，由一个常驻的隐藏物体来运行。
/// </summary>
public class CoDelegator : MonoBehaviour
{
    private static CoDelegator runner;

    /// <summary>
    /// Running coroutines by the iterator they were started with; removed when they end or stop.
    /// </summary>
    private static Dictionary<IEnumerator, Coroutine> runningDic = new Dictionary<IEnumerator, Coroutine>();

    private static CoDelegator Runner
    {
        get
        {
            if (runner == null)
            {
                GameObject go = new GameObject("CoDelegator");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<CoDelegator>();
            }
            return runner;
        }
    }

    public static Coroutine Coroutine(IEnumerator routine)
    {
        // The entry is made first, so a routine that ends at once removes it again.
        runningDic[routine] = null;
        Coroutine co = Runner.StartCoroutine(Run(routine));
        if (runningDic.ContainsKey(routine))
        {
            runningDic[routine] = co;
        }
        return co;
    }

    public static void StopCoroutineEx(Coroutine co)
    {
        if (co == null)
        {
            return;
        }
        Runner.StopCoroutine(co);
        foreach (var item in new List<KeyValuePair<IEnumerator, Coroutine>>(runningDic))
        {
            if (item.Value == co)
            {
                runningDic.Remove(item.Key);
            }
        }
    }

    /// <summary>
    /// Stops every running coroutine made by the same iterator method as routine: each call of an
    /// iterator method makes a new object, but all of them share one compiler-made type.
    /// </summary>
    public static void StopCoroutineEx(IEnumerator routine)
    {
        foreach (var item in new List<KeyValuePair<IEnumerator, Coroutine>>(runningDic))
        {
            if (item.Key.GetType() == routine.GetType())
            {
                runningDic.Remove(item.Key);
                if (item.Value != null)
                {
                    Runner.StopCoroutine(item.Value);
                }
            }
        }
    }

    private static IEnumerator Run(IEnumerator routine)
    {
        yield return routine;
        runningDic.Remove(routine);
    }
}
