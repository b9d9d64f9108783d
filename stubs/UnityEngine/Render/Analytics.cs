// Stand-in for the namespace UnityEngine.Analytics (Unity engine, not on this machine): named by `using`
// in OrderMgr and PurchMgr, nothing from it is used; this type only makes the namespace exist.
namespace UnityEngine.Analytics
{
    internal static class NamespacePlaceholder
    {
    }
}
