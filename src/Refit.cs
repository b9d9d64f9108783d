/*
 * Drives the visible decorations of one world scene. Each direct child of this transform is a
 * refit slot named by its RefitID, and the slot's children are views switched on according to a
 * RefitInfo's view count. For refits marked Mul, the slot holds variants picked by road level, and
 * the views live inside the chosen variant. Refresh() sets every slot without any effects, while
 * Refresh(searchName) updates a single slot and plays scale-in tweens, tip messages and ribbon
 * particles for anything newly shown. Init must run first to collect the slots, and SetData
 * supplies the list that both Refresh methods read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using DG.Tweening;

public class Refit : MonoBehaviour
{
    List<Transform> refitParentList = new List<Transform>();
    List<RefitInfo> refitInfoList;

    /// <summary>
    /// GetBalloonTR compares this value, as text, against each slot's name.
    /// </summary>
    int balloonID = 1002;
    const float SCALE_TIME = 0.65f;
    const int SUPER_COUNT = 2;
    public void Init()
    {
        refitParentList.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            refitParentList.Add(transform.GetChild(i));
        }

        // The whole scene stays hidden after Init; Refit itself never turns it back on.
        Util.SetActiveExten(gameObject, false);
    }

    public void SetData(List<RefitInfo> _refitInfoList)
    {
        refitInfoList = _refitInfoList;

        Refresh();
    }

    public void ClearData()
    {
        refitInfoList = null;
    }
    /// <summary>
    /// Returns the first child of the last active variant under the slot named by balloonID. It
    /// returns null if no variant is active, the variant has no children, or that child is
    /// inactive. Only the first matching slot is examined, because the loop returns on its first
    /// pass.
    /// </summary>
    public Transform GetBalloonTR()
    {
        var refitParents = refitParentList.Where(x => x.name == $"{balloonID}");
        foreach (var rTr in refitParents)
        {
            Transform activeVariant = null;
            for (int i = 0; i < rTr.childCount; i++)
            {
                if (rTr.GetChild(i).gameObject.activeSelf)
                {
                    activeVariant = rTr.GetChild(i);
                }
            }
            if (activeVariant == null || activeVariant.childCount < 1)
                return null;

            var balloonTR = activeVariant.GetChild(0);
            return balloonTR.gameObject.activeSelf? balloonTR: null;
        }
        return null;

    }
    /// <summary>
    /// 刷新所有
    /// </summary>
    public void Refresh()
    {
        if (refitInfoList == null)
        {
            Debug.LogError("refitInfoList is null");
            return;
        }

        for (int i = 0; i < refitInfoList.Count; i++)
        {
            RefitInfo refitInfo = refitInfoList[i];
            if (refitParentList == null || refitParentList.Count <= 0)
            {
                return;
            }

            string searchName = refitInfo.refRefit.RefitID.ToString();

            var refitParents = refitParentList.Where(x => x.name == searchName);

            foreach (var rfTr in refitParents)
            {
                var viewCount = refitInfo.GetViewCount();

                Transform refitTr;

                if (refitInfo.refRefit.Mul)
                {
                    // Road level is one-based, so level 1 selects child 0, and levels below 1 are
                    // clamped to 0. Example: road level 3 picks the third variant.
                    int variantIndex = Singleton<RoadMgr>.Instance.GetRoadLevel(refitInfo.WorldID)-1;
                    variantIndex = variantIndex < 0 ? 0 : variantIndex;
                    refitTr = rfTr.GetChild(variantIndex);

                    for (int k = 0; k < rfTr.childCount; k++)
                    {
                        Util.SetActiveExten(rfTr.GetChild(k).gameObject, k == variantIndex);
                    }
                }
                else
                {
                    refitTr = rfTr;
                }

                for (int k = 0; k < refitTr.childCount; k++)
                {
                    GameObject view = refitTr.GetChild(k).gameObject;
                    // Example: a view count of 2 shows children 0 and 1 and hides all later ones.
                    if (k < viewCount)
                    {
                        Transform vTr = view.transform;
                        // A view with exactly two children holds a normal form at index 0 and a
                        // super form at index 1. Only one of them is shown, according to
                        // IsSuperRefit.
                        if (vTr.childCount == 2)
                        {
                            Util.SetActiveExten(vTr.GetChild(0).gameObject, !refitInfo.IsSuperRefit);
                            Util.SetActiveExten(vTr.GetChild(1).gameObject, refitInfo.IsSuperRefit);
                        }
                        Util.SetActiveExten(view, true);
                    }
                    else
                    {
                        Util.SetActiveExten(view, false);
                        // Hiding a view also hides its children, so both forms stay off until the
                        // view is shown and set again.
                        for (int m = 0; m < view.transform.childCount; m++)
                        {
                            Util.SetActiveExten(view.transform.GetChild(m).gameObject, false);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 刷新单个
    /// </summary>
    /// <param name="searchName"></param>
    public void Refresh(string searchName)
    {
        if (refitInfoList == null)
        {
            Debug.LogError("refitInfoList is null");
            return;
        }

        RefitInfo curRefitInfo = null;
        // If several infos share this RefitID, the last match is the one used.
        var selectedInfos =refitInfoList.Where(x => x.refRefit.RefitID.ToString() == searchName);
        foreach (var item in selectedInfos)
        {
            curRefitInfo = item;
        }

        if (refitParentList == null || refitParentList.Count <= 0)
        {
            return;
        }

        var refitParents = refitParentList.Where(x => x.name == searchName);

        foreach (var rfTr in refitParents)
        {
            var viewCount = curRefitInfo.GetViewCount();

            Transform refitTr;

            if (curRefitInfo.refRefit.Mul)
            {
                int variantIndex = Singleton<RoadMgr>.Instance.GetRoadLevel(curRefitInfo.WorldID)-1;
                variantIndex = variantIndex < 0 ? 0 : variantIndex;
                refitTr = rfTr.GetChild(variantIndex);

                for (int k = 0; k < rfTr.childCount; k++)
                {
                    GameObject variant = rfTr.GetChild(k).gameObject;
                    if (k == variantIndex)
                    {
                        // Checking activeSelf before activating is what detects a newly revealed
                        // variant. Only then are the tip and the scale-from-zero tween played.
                        if (!variant.activeSelf)
                        {
                            Send.SendMsg(SendType.CreateRefitTip, new object[] { variant.transform.position, curRefitInfo.GetIconDes() ,0.75f});
                            variant.transform.localScale = Vector3.zero;
                            variant.transform.DOScale(1, SCALE_TIME).SetEase(Ease.Linear);
                        }
                            

                        Util.SetActiveExten(variant, true);
                    }
                    else
                    {
                        Util.SetActiveExten(variant, false);
                    }
                }
            }
            else
            {
                refitTr = rfTr;
            }
            GameObject lastActiveView = null;
            for (int k = 0; k < refitTr.childCount; k++)
            {
                GameObject view = refitTr.GetChild(k).gameObject;
                if (k < viewCount)
                {
                    Transform vTr = view.transform;
                    if (vTr.childCount == 2)
                    {
                        Util.SetActiveExten(vTr.GetChild(0).gameObject, !curRefitInfo.IsSuperRefit);

                        var specialEff = vTr.GetChild(1).gameObject;
                        // The tip and ribbon play only when the super form turns on, not on later
                        // refreshes where it is already active.
                        if (!specialEff.activeSelf && curRefitInfo.IsSuperRefit)
                        {
                            Send.SendMsg(SendType.CreateRefitTip, new object[] { view.transform.position, curRefitInfo.GetIconDes(), 0.75f });
                            Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.ribbon, specialEff.transform.position);
                        }
                        Util.SetActiveExten(specialEff, curRefitInfo.IsSuperRefit);
                    }

                    // The same newly-shown test applies to the view. Its scale is zeroed before
                    // the tween, so it grows to full size over SCALE_TIME (0.65 s).
                    if (!view.activeSelf)
                    {
                        view.transform.localScale = Vector3.zero;
                        Send.SendMsg(SendType.CreateRefitTip, new object[] { view.transform.position, curRefitInfo.GetIconDes(), 0.75f });
                        view.transform.DOScale(1, SCALE_TIME).SetEase(Ease.Linear);
                    }
                        
                    Util.SetActiveExten(view, true);
                }
                else
                {
                    Util.SetActiveExten(view, false);
                    for (int m = 0; m < view.transform.childCount; m++)
                    {
                        Util.SetActiveExten(view.transform.GetChild(m).gameObject, false);
                    }
                }

                // Views past the count are hidden, so the last active view is the highest-index
                // shown view. That view gets a ribbon effect on every call where any view is
                // active.
                if (view.activeSelf)
                {
                    lastActiveView = view;
                }
            }

            if (lastActiveView != null)
            {
                Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.ribbon, lastActiveView.transform.position);
            }

        }
    }
}
