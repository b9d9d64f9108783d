/*
 * Keeps one pooled human view for each current HumanInfo, and matches views to infos by SearchKey.
 * Init creates the root object, builds views for the list HumanMgr reports, then subscribes to
 * three messages. A world change clears every view and rebuilds, a current-info change rebuilds
 * while reusing views already bound to each key, and a removal clears only the views with the
 * removed key. Views are never taken out of itemViewList, so a cleared view can be bound again
 * later; Clear only unregisters the handlers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The Human View Manager is responsible for spawning and updating
/// HumanItemView instances to visualize the current humans.
/// </summary>
public class HumanViews : Singleton<HumanViews>
{
    /// <summary>
    /// The parent gameobject under which all HumanItemView gameobjects will be instantiated.
    /// </summary>
    private GameObject HumanViewRoot;

    /// <summary>
    /// Every view created so far, bound or idle; InitList searches it before asking the pool for a
    /// new object.
    /// </summary>
    private List<HumanItemView> itemViewList = new List<HumanItemView>();

    /// <summary>
    /// The number of human kinds available.
    /// This is used to specify the model to use.
    /// </summary>
    private const int HUMAN_KINDS = 3;

    public void Init()
    {
        // Must exist before InitList runs, because new pooled views are parented under this root's
        // transform.
        HumanViewRoot = new GameObject("HumanViewRoot");
        InitList();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {

    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.RemoveHumanInfo, OnRemoveHumanInfo);
        Send.RegisterMsg(SendType.CurrentHumanInfoChange, OnCurHumanInfoChange);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.RemoveHumanInfo, OnRemoveHumanInfo);
        Send.UnregisterMsg(SendType.CurrentHumanInfoChange, OnCurHumanInfoChange);
    }

    private void OnRemoveHumanInfo(object[] _objs)
    {
        // The removed key is read from the second message argument; the first argument is not used
        // here.
        string key = (string)_objs[1];

        foreach (var item in itemViewList.Where(x => x.SearchKey == key))
        {
            item.ClearData();
        }
    }

    private void OnCurHumanInfoChange(object[] _objs)
    {
        // Unlike a world change, nothing is cleared first, so a view whose SearchKey still matches
        // an info is updated in place.
        InitList();
    }

    private void OnStationChange(object[] _objs)
    {
        foreach (var item in itemViewList)
        {
            item.ClearData();
        }
        InitList();
    }

    private void InitList()
    {
        List<HumanInfo> list = Singleton<HumanMgr>.Instance.GetCurrentInfoList();

        // A null list leaves all existing views as they are.
        if (list == null) return;

        for (int i = 0, count = list.Count; i < count; i++)
        {
            HumanInfo info = list[i];
            HumanItemView humanItemView = null;

            int id = Singleton<WorldMgr>.Instance.WorldID;

            // First choice: a view already bound to this info's SearchKey.
            foreach (var item in itemViewList.Where(x => x.SearchKey == info.SearchKey))
            {
                humanItemView = item;
                break;
            }


            // Get a random human model.
            int type = Random.Range(0, HUMAN_KINDS);

            if (humanItemView == null)
            {
                string cloneName = string.Format("Human{0}(Clone)", type);
                // Second choice: an idle view (empty SearchKey, no CurHumanInfo) of the randomly
                // drawn model, found by object name; for example, type 2 only reuses an object
                // named Human2(Clone).
                foreach (var item in itemViewList.Where(x => x.SearchKey == "" && x.CurHumanInfo == null && x.name.Equals(cloneName)))
                {
                    humanItemView = item;
                    break;
                }
            }

            if (humanItemView == null)
            {
                // Last resort: take a Human{type} object from the pool under the root, attach and
                // initialize its view, and add it to itemViewList so later passes can reuse it.
                GameObject go = Singleton<ObjectPool>.Instance.Get("Human", string.Format("Human{0}", type), HumanViewRoot.transform);
                go.gameObject.SetActive(false);

                humanItemView = go.AddMissingComponent<HumanItemView>();

                humanItemView.Init();

                itemViewList.Add(humanItemView);
            }

            humanItemView.SetData(info);
        }
    }
}
