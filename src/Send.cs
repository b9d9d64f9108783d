using System.Collections.Generic;

/// <summary>
/// 消息中心：按 SendType 注册、注销和广播回调。
/// </summary>
public static class Send
{
    private static Dictionary<SendType, BroadcastCallBack> msgDic = new Dictionary<SendType, BroadcastCallBack>();

    public static void RegisterMsg(SendType type, BroadcastCallBack callback)
    {
        msgDic.TryGetValue(type, out BroadcastCallBack callbacks);
        msgDic[type] = callbacks + callback;
    }

    /// <summary>
    /// Delegates compare by target and method, so a new delegate of the same method removes the
    /// registered one.
    /// </summary>
    public static void UnregisterMsg(SendType type, BroadcastCallBack callback)
    {
        if (msgDic.TryGetValue(type, out BroadcastCallBack callbacks))
        {
            msgDic[type] = callbacks - callback;
        }
    }

    /// <summary>
    /// Listeners added or removed while the message is being sent take effect from the next one.
    /// </summary>
    public static void SendMsg(SendType type, params object[] objs)
    {
        if (msgDic.TryGetValue(type, out BroadcastCallBack callbacks) && callbacks != null)
        {
            callbacks(objs);
        }
    }
}
