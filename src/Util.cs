using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 常用的查找子物体、显隐、位置、文本和事件监听的工具方法。
/// </summary>
public static class Util
{
    /// <summary>
    /// Finds the child at the "a/b/c" path under root and returns its component; null when either
    /// is missing.
    /// </summary>
    public static T GetChildControl<T>(GameObject root, string path) where T : Component
    {
        Transform child = root.transform.Find(path);
        return child == null ? null : child.GetComponent<T>();
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// Only changes the state when it differs, so OnEnable/OnDisable run on real changes only.
    /// </summary>
    public static void SetActiveExten(this GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SetRectPosX(RectTransform rt, float x)
    {
        rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
    }

    public static void SetRectPosY(RectTransform rt, float y)
    {
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
    }

    /// <summary>
    /// Sets the anchored x, where the DOAnchorPosX tweens that follow it start.
    /// </summary>
    public static void SetPosX(RectTransform rt, float x)
    {
        SetRectPosX(rt, x);
    }

    public static void SetText(Text txt, string str)
    {
        if (txt != null)
        {
            txt.text = str;
        }
    }

    /// <summary>
    /// Adds the callback to the trigger's entry of that event type, making the entry if needed.
    /// </summary>
    public static void AddListener(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = trigger.triggers.Find(x => x.eventID == type);
        if (entry == null)
        {
            entry = new EventTrigger.Entry();
            entry.eventID = type;
            trigger.triggers.Add(entry);
        }
        entry.callback.AddListener(callback);
    }

    public static void RemoveListener(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = trigger.triggers.Find(x => x.eventID == type);
        if (entry != null)
        {
            entry.callback.RemoveListener(callback);
        }
    }
}
