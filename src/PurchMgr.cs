/*
 * Builds one PurchInfo for each RefPurch entry at Init and relays purchase messages. Success and
 * failure both only ask the purchase view to refresh, and a log request passes its first argument
 * as the event name to TryLogEvent.
 */
using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// This is to add IAP for game.
/// </summary>
public class PurchMgr : Singleton<PurchMgr>
{
    public List<PurchInfo> PurchInfoList { get; private set; }
    public bool IsPurchase { get; set; }

    public void Init()
    {
        InitData();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.PurchaseSuccess, OnPurChaseSuccess);
        Send.RegisterMsg(SendType.PurchaseFail, OnPurchaseFail);
        Send.RegisterMsg(SendType.LogPurchEvent, OnLogPurchEvent);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.PurchaseSuccess, OnPurChaseSuccess);
        Send.UnregisterMsg(SendType.PurchaseFail, OnPurchaseFail);
        Send.UnregisterMsg(SendType.LogPurchEvent, OnLogPurchEvent);
    }

    private void OnPurchaseFail(object[] _objs)
    {
        Send.SendMsg(SendType.RefreshPurchView);
    }

    private void OnPurChaseSuccess(object[] _objs)
    {
        Send.SendMsg(SendType.RefreshPurchView);
    }

    private void OnLogPurchEvent(object[] _objs)
    {
        // The first message argument is cast to string; any other non-null type throws here.
        TryLogEvent((string)_objs[0]);
    }

    private void InitData()
    {
        // A new list is made on each call, so a repeated Init does not duplicate entries.
        PurchInfoList = new List<PurchInfo>();
        foreach (var item in RefPurch.cacheMap.Values)
        {
            PurchInfoList.Add(new PurchInfo(item));
        }
    }

    /// <summary>
    /// Log event after purchase finish.
    /// </summary>
    /// <param name="eventName"></param>
    public void TryLogEvent(string eventName)
    {
        // The only effect is to reset IsPurchase to false when it was set.
        if (IsPurchase)
        {
            IsPurchase = false;
        }
    }

}
