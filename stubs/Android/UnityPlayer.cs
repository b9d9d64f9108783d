// Stand-in for com.unity3d.player.UnityPlayer, the native side's way back into Unity: the message is
// delivered on the next frame to the named object, as Unity does.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string obj, string method, string msg) =>
            Host.Post(() => GameObject.Find(obj)?.SendMessage(method, msg));
    }
}
