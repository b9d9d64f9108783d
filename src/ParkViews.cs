/*
 * Keeps one view object per slot of the current world. InitList runs at Init and on every
 * WorldChange. It reuses existing ParkItemView proxies by position, instantiates more from the
 * pooled Park prefab when the world has more slots, and clears the data of any surplus proxies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParkViews : Singleton<ParkViews>
{
    private GameObject itemPrefab;

    private Transform parkViewTR;

    private List<ParkItemView> itemProxyList = new List<ParkItemView>();

    public void Init()
    {
        this.itemPrefab = Singleton<ObjectPool>.Instance.Get("Env", "Park", false);
        this.parkViewTR = new GameObject("ParkViews").transform;
        // The prefab is deactivated so clones start hidden until SetData activates them.
        this.itemPrefab.SetActive(false);
        this.InitList();
        this.InitMsg();
    }
    public void Clear()
    {
        this.ClearMsg();
    }
    public void StartBattle()
    {
    }
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.WorldChange, new BroadcastCallBack(this.OnStationChange));
        Send.RegisterMsg(SendType.ParkInfoChange, new BroadcastCallBack(this.OnParkInfoChange));
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, new BroadcastCallBack(this.OnStationChange));
        Send.UnregisterMsg(SendType.ParkInfoChange, new BroadcastCallBack(this.OnParkInfoChange));
    }
    private void OnParkInfoChange(object[] _objs)
    {
        ParkInfo parkInfo = (ParkInfo)_objs[0];
    }
    private void OnStationChange(object[] _objs)
    {
        this.InitList();
    }
    private void InitList()
    {
        List<ParkInfo> currentParkList = Singleton<ParkMgr>.Instance.GetCurrentParkList();
        int count = currentParkList.Count;
        for (int i = 0; i < count; i++)
        {
            ParkInfo data = currentParkList[i];
            ParkItemView parkItemView = null;
            // Proxy i always shows slot i; the list only grows.
            if (this.itemProxyList.Count > i)
            {
                parkItemView = this.itemProxyList[i];
            }
            else
            {
                // Clones go under the ParkViews root and keep the prefab's local transform;
                // SetData then moves them to the slot's world position.
                parkItemView = new ParkItemView(UnityEngine.Object.Instantiate<GameObject>(this.itemPrefab, this.parkViewTR, false));
                this.itemProxyList.Add(parkItemView);
            }
            parkItemView.SetData(data);
        }
        // Surplus proxies lose their ParkInfo but stay visible where they last stood.
        for (int j = count; j < this.itemProxyList.Count; j++)
        {
            this.itemProxyList[j].ClearData();
        }
    }
    private void Refresh()
    {
    }
}
