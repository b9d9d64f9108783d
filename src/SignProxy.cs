/*
 * Runs a daily sign-in panel: a row of day items built from SignMgr, a collect area with single
 * and ad-doubled claim buttons, and a tip area showing time until the next day. OnOpen builds the
 * items before Refresh, since Refresh looks for the first claimable item among them; the daily and
 * sign-day messages then call Refresh, the time message updates only the tip text, and OnUpdate
 * tracks whether a rewarded ad is ready. OnClose removes the listeners and handlers OnOpen added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SignProxy : MonoBehaviour
{
    private GameObject itemPrefab;
    private Transform transListParent;
    private GameObject collectGO;
    private GameObject tipGO;
    private Text txtTime;
    private Button btnCollect;
    private Button btnCollectDouble;
    private Image imgDouble;

    private List<SignItemView> signViewList = new List<SignItemView>();
    private SignItemView canSignView = null;

    public void Init()
    {
        itemPrefab = Util.GetChildControl<RectTransform>(this.gameObject, "Days/item").gameObject;
        collectGO = Util.GetChildControl<RectTransform>(this.gameObject, "Collect").gameObject;
        tipGO = Util.GetChildControl<RectTransform>(this.gameObject, "Tips").gameObject;
        transListParent = Util.GetChildControl<RectTransform>(this.gameObject, "Days");
        txtTime = Util.GetChildControl<Text>(this.gameObject, "Tips/imgTimeBG/txtTime");
        imgDouble = Util.GetChildControl<Image>(this.gameObject, "Collect/btnCollectDouble");
        btnCollectDouble = Util.GetChildControl<Button>(this.gameObject, "Collect/btnCollectDouble");
        btnCollect = Util.GetChildControl<Button>(this.gameObject, "Collect/btnCollect");
        itemPrefab.SetActive(false);
    }

    public void OnOpen()
    {
        RefreshList();
        Refresh();
        btnCollect.onClick.AddListener(OnBtnCollectClick);
        btnCollectDouble.onClick.AddListener(OnBtnCollectDoubleClick);

        Send.RegisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.RegisterMsg(SendType.SignDayChange, OnSignDayChange);
        Send.RegisterMsg(SendType.NewSignDayTimeChange, OnNewSignDayTimeChange);
    }

    public void OnClose()
    {
        btnCollect.onClick.RemoveListener(OnBtnCollectClick);
        btnCollectDouble.onClick.RemoveListener(OnBtnCollectDoubleClick);

        Send.UnregisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.UnregisterMsg(SendType.SignDayChange, OnSignDayChange);
        Send.UnregisterMsg(SendType.NewSignDayTimeChange, OnNewSignDayTimeChange);
    }

    private void OnRefreshDaily(params object[] _objs)
    {
        Refresh();
    }

    private void OnSignDayChange(params object[] _objs)
    {
        Refresh();
    }

    private void OnNewSignDayTimeChange(params object[] _objs)
    {
        if (tipGO.activeSelf)
        {
            // The countdown is updated only while the tip area is visible; Refresh sets it again
            // whenever the tip is shown.
            txtTime.text = Singleton<SignMgr>.Instance.NextDayTimeDes;
        }
    }

    public void OnUpdate()
    {
        // Checks run only while the collect area is visible, and the sprite is swapped only when
        // ad readiness flips, not every frame.
        if (!collectGO.activeSelf)
            return;

        if (btnCollectDouble.enabled == true)
        {
            if (!Singleton<Admanager>.Instance.IsRewardADReady(true))
            {
                btnCollectDouble.enabled = false;
                ToolMgr.SetSprite(imgDouble, "btnCollectLock", "UI");
            }
        }
        else
        {
            if (Singleton<Admanager>.Instance.IsRewardADReady(true))
            {
                btnCollectDouble.enabled = true;
                ToolMgr.SetSprite(imgDouble, "btnSure", "UI");
            }
        }
    }

    private void OnBtnCollectClick()
    {
        if (canSignView != null)
        {
            // Claims the item found by the last Refresh with an argument of 1; the double button
            // passes 2 after the ad.
            Singleton<SignMgr>.Instance.TrySign(canSignView.CurSignInfo, 1);
        }
        else
        {
            Debug.LogError("canSignView is null");
        }
    }

    private void OnBtnCollectDoubleClick()
    {
        if (canSignView != null)
        {
            // TrySign runs only inside the ad callback and reads canSignView when the callback
            // fires, which may be after a later Refresh has changed it.
            Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", () =>
            {
                Singleton<SignMgr>.Instance.TrySign(canSignView.CurSignInfo, 2);
            }, null);
        }
        else
        {
            Debug.LogError("canSignView is null");
        }
    }

    private void Refresh()
    {
        foreach (var signView in signViewList)
        {
            if (signView.CurSignInfo != null)
                signView.Refresh();
        }

        // Once the maximum sign day is reached both areas are hidden and canSignView keeps its
        // previous value.
        if (Singleton<SignMgr>.Instance.IsMaxSignDay())
        {
            collectGO.SetActive(false);
            tipGO.SetActive(false);
            return;
        }

        canSignView = GetCanSignView();

        bool isCollectActive = true;
        // With no claimable item the tip and countdown are shown instead of the collect buttons.
        if (canSignView == null)
        {
            txtTime.text = Singleton<SignMgr>.Instance.NextDayTimeDes;
            isCollectActive = false;
        }
        collectGO.SetActive(isCollectActive);
        tipGO.SetActive(!isCollectActive);
    }

    private void RefreshList()
    {
        int count = Singleton<SignMgr>.Instance.signInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            var signInfo = Singleton<SignMgr>.Instance.signInfoList[i];
            SignItemView signView = null;
            // Views are reused by index, new ones are cloned only as needed, and surplus views are
            // cleared, which is why Refresh skips views with no CurSignInfo.
            if (signViewList.Count <= i)
            {
                GameObject itemGo = Instantiate(itemPrefab, transListParent, false);
                signView = new SignItemView(itemGo);
                signViewList.Add(signView);
            }

            else
            {
                signView = signViewList[i];
            }
            signView.SetData(signInfo);
        }
        for (int i = count; i < signViewList.Count; i++)
        {
            signViewList[i].ClearData();
        }
    }

    private SignItemView GetCanSignView()
    {
        // Returns the first item in list order that has data and can be signed, or null if there
        // is none.
        return signViewList.Where(x => x.CurSignInfo != null && x.IsCanSigned()).FirstOrDefault();
    }
}
