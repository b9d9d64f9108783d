/*
 * Shows the ground plane of the current world and hides the rest, and toggles the scene arrow. It
 * refreshes once at Init and again on every WorldChange.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaneView : Singleton<PlaneView>
{
    private Transform sceneTR;
    private GameObject arrowGO;

    private List<GameObject> planeList = new List<GameObject>();

    private const int HIDE_ARROW_INDEX = 2;

    public void Init()
    {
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
        Send.RegisterMsg(SendType.WorldChange, new BroadcastCallBack(this.OnWorldChange));
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, new BroadcastCallBack(this.OnWorldChange));
    }
    private void OnWorldChange(object[] _objs)
    {
        this.Refresh();
    }
    private void InitList()
    {
        this.sceneTR = Singleton<ObjectPool>.Instance.Get("Env", "Scene", false).transform;
        this.arrowGO = Util.GetChildControl<Transform>(this.sceneTR.gameObject, "Arrow/arrow").gameObject;
        Transform planeRoot = Util.GetChildControl<Transform>(this.sceneTR.gameObject, "Plane");
        for (int i = 0; i < planeRoot.childCount; i++)
        {
            // Plane children are matched to worlds by child index.
            this.planeList.Add(planeRoot.GetChild(i).gameObject);
        }
        this.Refresh();
    }
    private void Refresh()
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        // The arrow shows in every world except the one whose ID equals HIDE_ARROW_INDEX.
        Util.SetActiveExten(this.arrowGO, worldID != HIDE_ARROW_INDEX);
        for (int i = 0; i < this.planeList.Count; i++)
        {
            // A WorldID past the last child leaves every plane hidden.
            this.planeList[i].SetActive(i == worldID);
        }
    }
}
