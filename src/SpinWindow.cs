/*
 * Runs a reward wheel: builds slot views from SpinMgr's list, spins through a free ad or diamonds,
 * tweens the wheel with DOTween onto the slot of the returned SpinInfo, then opens SpinTipWindow
 * with it. isRotate blocks further spins and closing while the wheel turns, showing a tip for one
 * second instead. Button states are recomputed about every second in Update and on diamond or
 * free-count messages. lastIndex remembers where the wheel last stopped so the next rotation is
 * measured from there.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using DG.Tweening;

public class SpinWindow : BaseWindowWrapper<SpinWindow>
{
    private GameObject itemPrefab;
    private Transform parentTR;
    private Transform spinTR;
    private RectTransform tipRT;
    private RectTransform teachHand;
    private Button btnClose;
    private Button btnAd;
    private Button btnDiamond;
    private Image imgDiamond;
    private Text txtFreeCount;
    private Text txtAD;
    private Text txtDiamond;
    /// <summary>
    /// True from CheckSpinTarget until the tween completes; the spin and close buttons check it.
    /// </summary>
    private bool isRotate = false;

    private List<SpinView> itemViewList = new List<SpinView>();

    /// <summary>
    /// Slot index the wheel last stopped on; Refresh resets it to 0 together with the wheel angle
    /// so the two stay in step.
    /// </summary>
    private int lastIndex;

    private float curTime;
    /// <summary>
    /// Three extra full turns added to every spin.
    /// </summary>
    private const float SPIN_ROTATE_ANGLE = 1080f;
    private Coroutine coCloseTip;
    /// <summary>
    /// Cached so Tip does not allocate a new yield instruction each time.
    /// </summary>
    private WaitForSeconds waitTime = new WaitForSeconds(1f);
    protected override void InitCtrl()
    {
        spinTR = Util.GetChildControl<Transform>(gameObject, "Root/imgSpin");
        parentTR = Util.GetChildControl<Transform>(gameObject, "Root/imgSpin/reward");
        itemPrefab = Util.GetChildControl<Transform>(gameObject, "Root/imgSpin/reward/item").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnAd = Util.GetChildControl<Button>(gameObject, "Root/btnPay/btnAD");
        btnDiamond = Util.GetChildControl<Button>(gameObject, "Root/btnPay/btnDiamond");
        txtAD = Util.GetChildControl<Text>(gameObject, "Root/btnPay/btnAD/txtAD");
        txtFreeCount = Util.GetChildControl<Text>(gameObject, "Root/btnPay/btnAD/txtFreeCount");
        txtDiamond = Util.GetChildControl<Text>(gameObject, "Root/btnPay/btnDiamond/txtDiamond");
        imgDiamond = Util.GetChildControl<Image>(gameObject, "Root/btnPay/btnDiamond/imgDiamond");
        tipRT = Util.GetChildControl<RectTransform>(gameObject, "Root/tip");
        teachHand = Util.GetChildControl<RectTransform>(gameObject, "Root/btnPay/btnDiamond/hand");

        itemPrefab.gameObject.SetActive(false);
        tipRT.gameObject.SetActive(false);
    }
    protected override void OnOpen()
    {
        if (CanShowAD())
        {
            BonusMgr.Instance.GetBonusDes("bonus_displayed_", BonusType.Spin, "");
        }

        Refresh();
        RefreshList();
    }
    protected override void OnClose()
    {
        base.OnClose();
    }
    private void Update()
    {
        // Throttles RefreshAdBtn to about once per second so the next-free countdown text stays
        // current without per-frame work.
        curTime += Time.deltaTime;
        if (curTime >= 1f)
        {
            curTime = 0f;
            RefreshAdBtn();
        }
    }
    protected override void InitMsg()
    {
        btnAd.onClick.AddListener(OnBtnAdClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnDiamond.onClick.AddListener(OnBtnDiamondClick);
        Send.RegisterMsg(SendType.RewardSpin, OnRewardSpin);
        Send.RegisterMsg(SendType.DiamondChange, OnSuperChange);
        Send.RegisterMsg(SendType.DailyFreeCountChange, OnDailyFreeCountChange);
    }

    protected override void ClearMsg()
    {
        btnAd.onClick.RemoveListener(OnBtnAdClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnDiamond.onClick.RemoveListener(OnBtnDiamondClick);
        Send.UnregisterMsg(SendType.RewardSpin, OnRewardSpin);
        Send.UnregisterMsg(SendType.DiamondChange, OnSuperChange);
        Send.UnregisterMsg(SendType.DailyFreeCountChange, OnDailyFreeCountChange);
    }

    private void OnSuperChange(params object[] _objs)
    {
        RefreshAdBtn();
    }
    private void OnRewardSpin(params object[] _objs)
    {
        // The payload must be a SpinInfo at index 0; spins started elsewhere are animated through
        // the same path as button spins.
        CheckSpinTarget((SpinInfo)_objs[0]);
    }

    private void OnDailyFreeCountChange(params object[] _objs)
    {
        RefreshAdBtn();
    }

    private void Refresh()
    {
        lastIndex = 0;
        isRotate = false;
        spinTR.localEulerAngles = Vector3.zero;
        RefreshAdBtn();
    }

    private void RefreshList()
    {
        int count = SpinMgr.Instance.spinInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            SpinInfo spinInfo = SpinMgr.Instance.spinInfoList[i];
            SpinView spinView = null;
            // Existing views are reused by index; missing ones are cloned from the hidden template
            // and activated. Views beyond the list length get ClearData.
            if (itemViewList.Count > i)
            {
                spinView = itemViewList[i];
            }
            else
            {
                var go = GameObject.Instantiate(itemPrefab, parentTR, false);
                spinView = new SpinView(go, i);
                go.gameObject.SetActive(true);
                itemViewList.Add(spinView);
            }
            spinView.SetData(spinInfo);
        }
        for (int i = count; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }

        // Reapplies every view's sector angle by its list position.
        RefreshItem();
    }

    private void RefreshAdBtn()
    {
        // For the first spin the ad button and diamond icon are hidden, the teaching hand shows
        // and the diamond button reads "Free"; its enabled state is left as it was.
        if (SpinMgr.Instance.FirstSpin)
        {
            Util.SetActiveExten(btnAd.gameObject, false);
            Util.SetActiveExten(imgDiamond.gameObject, false);
            Util.SetActiveExten(teachHand.gameObject, true);
            // Falls back to empty text when no translation is found.
            txtDiamond.text = RefLanguage.GetValue("Free") ?? "";
        }
        else
        {
            Util.SetActiveExten(btnAd.gameObject, true);
            Util.SetActiveExten(teachHand.gameObject, false);
            Util.SetActiveExten(imgDiamond.gameObject, true);
            txtFreeCount.text = SpinMgr.Instance.ProgressDailyFree();
            txtDiamond.text = SpinMgr.DIAMOND_COST.ToString();
            bool enoughSuper = SpinMgr.Instance.IsDiamondEnough();
            bool canShowAD = CanShowAD();
            string diamondSpStr = enoughSuper ? "btnSure" : "btnCollectLock";
            string ADSpStr = canShowAD ? "btnCollect" : "btnCollectLock";
            ToolMgr.SetSprite(btnAd.image, ADSpStr);
            ToolMgr.SetSprite(btnDiamond.image, diamondSpStr);
            // Disabling the Button component stops clicks while the sprite shows the locked look.
            btnAd.enabled = canShowAD;
            btnDiamond.enabled = enoughSuper;
            RefreshFreeDes();
        }
    }
    private bool CanShowAD()
    {
        return SpinMgr.Instance.IsDailyFree() && Admanager.Instance.IsRewardADReady(true);
    }

    private void RefreshItem()
    {
        for (int i = 0; i < itemViewList.Count; i++)
        {
            itemViewList[i].Refresh(i);
        }

    }
    private void OnBtnAdClick()
    {
        if (isRotate)
        {
            Tip();
            return;
        }
        // A null result from TryFreeUnlock makes CheckSpinTarget return without spinning.
        CheckSpinTarget(SpinMgr.Instance.TryFreeUnlock());
    }

    private void OnBtnDiamondClick()
    {
        if (isRotate)
        {
            Tip();
            return;
        }
        CheckSpinTarget(SpinMgr.Instance.TryDiamondUnLock());
    }

    private void OnBtnCloseClick()
    {
        if (isRotate)
        {
            Tip();
            return;
        }
        WindowMgr.Instance.CloseWindow<SpinWindow>();
    }
    private void Tip()
    {
        Util.SetActiveExten(tipRT.gameObject, true);
        // Restarting the coroutine keeps the tip visible until one second after the last tap.
        if (coCloseTip != null)
        {
            StopCoroutine(coCloseTip);
        }
        coCloseTip = StartCoroutine(CoCloseTip());
    }
    private IEnumerator CoCloseTip()
    {
        yield return waitTime;
        Util.SetActiveExten(tipRT.gameObject, false);
    }

    private void CheckSpinTarget(SpinInfo spinInfo)
    {
        if (spinInfo == null)
            return;
        // Buttons are refreshed before rotating so spent diamonds or free spins show at once.
        RefreshAdBtn();
        isRotate = true;
        for (int i = 0; i < itemViewList.Count; i++)
        {
            // Slots are matched by reference against each view's SpinInfo.
            if (itemViewList[i].spinInfo == spinInfo)
            {
                RotateSpin(i, spinInfo);
                break;
            }
        }
    }

    private void RotateSpin(int index, SpinInfo spinInfo)
    {
        float duration = 3f;
        int itemCount = itemViewList.Count;
        // The sector difference from lastIndex, plus itemCount so it stays non-negative. Example:
        // 8 slots of 45 degrees, lastIndex 5, index 2 gives (2 + 8 - 5) * 45 = 225 degrees.
        float difAngle = (index + (itemCount - lastIndex)) * SpinMgr.SINGLE_AREA_ANGLE;
        lastIndex = index;
        // Added to the current angle; FastBeyond360 makes the tween turn the full amount instead
        // of taking the shortest path.
        float targetAngle = difAngle + SPIN_ROTATE_ANGLE + spinTR.localEulerAngles.z;
        spinTR.DORotate(new Vector3(0, 0, targetAngle), duration, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            WindowMgr.Instance.OpenWindow<SpinTipWindow>();
            SpinTipWindow.Instance.SetData(spinInfo);
            // Cleared only once the result popup is up, so buttons stay blocked for the whole
            // animation.
            isRotate = false;
        });
    }

    private void RefreshFreeDes()
    {
        // The conditional operator binds looser than +, so the else branch is "Next Free", a
        // newline and the next-free description together.
        txtAD.text = SpinMgr.Instance.IsDailyFree() ? RefLanguage.GetValue("Free") : RefLanguage.GetValue("Next Free") + "\n" +
            SpinMgr.Instance.GetNextFreeDes();
    }
}
