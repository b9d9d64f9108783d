/*
 * Keeps pooled CarItemView objects bound to the cars of the current world. Init loads the opaque
 * and transparent car materials that CarItemView.SetTransparentMat uses, creates the parent root
 * and registers the handlers. A CurrentCarInfoChange message rebinds the views, a WorldChange
 * message clears every view before rebinding, and Opaque forces the opaque material on all views.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Random = UnityEngine.Random;
/// <summary>
/// 展示车的视图
/// </summary>
public class CarViews : Singleton<CarViews>
{
    private GameObject CarViewRoot;

    /// <summary>
    /// Only grows; a view is reused through its SaveKey and not removed.
    /// </summary>
    List<CarItemView> itemViewList = new List<CarItemView>();
    public Material matOpacity;
    public Material matTransparent;

    public void Init()
    {
        matOpacity = Singleton<LocalAssetMgr>.Instance.Load_Material("car");
        matTransparent = Singleton<LocalAssetMgr>.Instance.Load_Material("car_Transparent");
        CarViewRoot = new GameObject("CarViewRoot");
        InitMsg();
    }
    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
    }


    #region 消息监听
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.Opaque, OnOpaque);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.CurrentCarInfoChange, OnCurrentCarInfoChange);
    }


    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.Opaque, OnOpaque);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.CurrentCarInfoChange, OnCurrentCarInfoChange);
    }
    private void OnOpaque(object[] _objs)
    {
        foreach (var item in itemViewList)
        {
            item.SetTransparentMat(false);
        }
    }

    private void OnCurrentCarInfoChange(object[] _objs)
    {
        InitList();
    }

    /// <summary>
    /// ClearData(true) passes the station-change flag to the trails and frees every view, so
    /// InitList binds the new world's cars from scratch.
    /// </summary>
    private void OnWorldChange(object[] _objs)
    {
        foreach (var itemView in itemViewList)
        {
            itemView.ClearData(true);
        }
        InitList();
    }

    /// <summary>
    /// For each car not in state None, a view is found in this order: the view already holding its
    /// SaveKey, then any free view, then a new one from the pool.
    /// </summary>
    private void InitList()
    {
        var curInfoList = Singleton<CarMgr>.Instance.GetCurrentInfoList();
        if (curInfoList == null)
            return;
        int length = curInfoList.Count;
        for (int i = 0; i < length; i++)
        {
            var info = curInfoList[i];
            if (info.CurCarState == CarState.None)
                continue;
            CarItemView itemView = null;
            foreach (var view in itemViewList.Where(x => (x.SaveKey == info.SaveKey)))
            {
                itemView = view;
                break;
            }
            if (itemView == null)
            {
                foreach (var view in itemViewList.Where(x => x.SaveKey== ""))
                {
                    itemView = view;
                    break;
                }
            }
            if(itemView == null)
            {
                // Taken from the pool inactive and kept hidden until SetData. Init must run before
                // SetData because it locates the child nodes.
                var go = Singleton<ObjectPool>.Instance.Get("Car", "Car", CarViewRoot.transform, false);
                go.gameObject.SetActive(false);
                itemView = Util.AddMissingComponent<CarItemView>(go);
                itemView.Init();
                itemViewList.Add(itemView);
            }
            itemView.SetData(info);
        }
    }

    #endregion
}
