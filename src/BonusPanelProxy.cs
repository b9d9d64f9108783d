/*
 * Shows a bonus icon that pops up and can be claimed. Init caches the child UI references and the
 * icon sprites, and leaves the icon at zero scale and unclickable. OnOpen and OnClose add and
 * remove the click listener and the message handlers, so they come in pairs after Init. A
 * ShowBonusView message stores the BonusInfo, styles the icon by bonus type and scales it in.
 * HideBonusView or a click scales it out. Both directions send MoveBoostRoot so the boost panel
 * moves out of the way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// 福利页面,处理显示／隐藏动画
/// </summary>
public class BonusPanelProxy : MonoBehaviour
{
    #region UI
    private Image imgBottom;
    private Image imgLight;
    private Image imgFillBottom;
    private Image imgFill;
    private Image imgIcon;
    private Image imgDes;
    private Image imgAD;
    private Text txtDes;
    private Button btnBonus;
    private RectTransform bonusRT;
    private GameObject teachGO;
    #endregion UI

    /// <summary>
    /// Set only by OnShowBonusView, so it stays null until the first show, which is why the click
    /// handler checks it.
    /// </summary>
    private BonusInfo bonusInfo;
    /// <summary>
    /// Captured in SetData when the icon is shown, not at click time: true while the free bonus is
    /// unused or Ultra is active. It decides whether a click rewards at once or needs an ad.
    /// </summary>
    private bool isFree = false;

    //动画
    private List<Tweener> TWList = new List<Tweener>();
    private const float ANIM_TIME = 0.3f;
    /// <summary>
    /// The icon grows from scale 0 to 1.4 over ANIM_TIME (0.3 s) and shrinks back to 0 over the
    /// same time.
    /// </summary>
    private const float SHOW_SCALE = 1.4f;
    /// <summary>
    /// The four color lists are indexed by the bonus-type index 0 to 2, so each needs at least
    /// three entries set in the inspector, or SetData throws.
    /// </summary>
    [SerializeField]
    private List<Color> bottomColor = new List<Color>();
    [SerializeField]
    private List<Color> lightColor = new List<Color>();
    [SerializeField]
    private List<Color> imgFillBottomColor = new List<Color>();
    [SerializeField]
    private List<Color> imgFillColor = new List<Color>();

    /// <summary>
    /// Language keys passed to RefLanguage.GetValue, in the same index order as the colors and
    /// spIconList.
    /// </summary>
    private List<string> strDesList = new List<string>() { "Speed", "Gold", "Exp" };
    /// <summary>
    /// Filled by Init in call order, so index 0 is the speed sprite, 1 gold and 2 EXP.
    /// </summary>
    private List<Sprite> spIconList = new List<Sprite>();

    /// <summary>
    /// 初始位置动画之前,获取ＵＩ引用,设定初始位置
    /// </summary>
    public void Init()
    {
        imgBottom = Util.GetChildControl<Image>(gameObject, "itemView/imgBottom");
        imgLight = Util.GetChildControl<Image>(gameObject, "itemView/imgLight");
        imgFillBottom = Util.GetChildControl<Image>(gameObject, "itemView/imgFillBottom");
        imgFill = Util.GetChildControl<Image>(gameObject, "itemView/imgFill");
        imgIcon = Util.GetChildControl<Image>(gameObject, "itemView/imgIcon");
        imgDes = Util.GetChildControl<Image>(gameObject, "itemView/imgDes");
        imgAD = Util.GetChildControl<Image>(gameObject, "itemView/imgDes/Image");
        txtDes = Util.GetChildControl<Text>(gameObject, "itemView/imgDes/txtDes");
        // The button and the scaled RectTransform are both on itemView, so the clickable area
        // grows and shrinks with the animation.
        btnBonus = Util.GetChildControl<Button>(gameObject, "itemView");
        bonusRT = Util.GetChildControl<RectTransform>(gameObject, "itemView");
        teachGO = Util.GetChildControl<RectTransform>(gameObject, "itemView/hand").gameObject;

        //加载ＳＰ
        Load_SP("BonusSpeed");
        Load_SP("BonusGold");
        Load_SP("BonusEXP");

        // The button stays disabled until the scale-in tween completes, so the icon cannot be
        // clicked while it is invisible or growing.
        btnBonus.enabled = false;
        bonusRT.localScale = Vector3.zero;
        teachGO.SetActive(false);
    }

    public void OnOpen()
    {
        btnBonus.onClick.AddListener(OnBtnBonusClick);
        Send.RegisterMsg(SendType.ShowBonusView, OnShowBonusView);
        Send.RegisterMsg(SendType.HideBonusView, OnHideBonusView);
        Send.RegisterMsg(SendType.FreeStateChange, OnFreeStateChange);
        Send.RegisterMsg(SendType.RefreshBonusProgress, OnRefreshBonusProgress);
    }

    public void OnClose()
    {
        btnBonus.onClick.RemoveListener(OnBtnBonusClick);
        Send.UnregisterMsg(SendType.ShowBonusView, OnShowBonusView);
        Send.UnregisterMsg(SendType.HideBonusView, OnHideBonusView);
        Send.UnregisterMsg(SendType.FreeStateChange, OnFreeStateChange);
        Send.UnregisterMsg(SendType.RefreshBonusProgress, OnRefreshBonusProgress);
    }

    private void OnFreeStateChange(params object[] _objs)
    {
        // The first argument must be the key string; changes to other keys are ignored.
        string key = (string)_objs[0];
        if (key == BonusMgr.FREE_BONUS_KEY)
        {
            // The hand guide shows only while the free bonus is still unused.
            teachGO.SetActive(IsFree());
        }
    }

    private void OnShowBonusView(params object[] _objs)
    {
        bonusInfo = (BonusInfo)_objs[0];
        SetData(bonusInfo.BonusType);
    }

    private void OnHideBonusView(params object[] _objs)
    {
        HideBonus();
    }

    private void OnRefreshBonusProgress(params object[] _objs)
    {
        // The value must be a boxed float; a boxed int or double would throw InvalidCastException
        // on this unboxing.
        imgFill.fillAmount = (float)_objs[0];
    }

    private bool IsFree()
    {
        // HasFree being true marks the free bonus as already used, so IsFree means it is still
        // available.
        return !Singleton<BonusMgr>.Instance.HasFree(BonusMgr.FREE_BONUS_KEY);
    }

    private void OnBtnBonusClick()
    {
        // The icon hides even when bonusInfo is null.
        HideBonus();
        if (bonusInfo == null)
        {
            Debug.LogError("bonus info is null");
            return;
        }
        if (isFree)
        {
            bonusInfo.Reward();
            SingletonMonoBehavior <HBMgr>.Instance.ShowTouchHB(Singleton<NORTETECMgr>.Instance.GetHBConfig(NORTETECMgr.REWARD_ID_UPLEFTER));
        }
        else
        {
            // The reward and the touch effect run only inside the ad callback.
            Singleton<NORTETECMgr>.Instance.ShowAd(NORTETECMgr.REWARD_ID_UPLEFTER.ToString(), delegate
            {
                bonusInfo.Reward();
                SingletonMonoBehavior <HBMgr>.Instance.ShowTouchHB(Singleton<NORTETECMgr>.Instance.GetHBConfig(NORTETECMgr.REWARD_ID_UPLEFTER));
            }, null);
        }
        // For example, the first click while the free bonus is unused rewards directly and then
        // marks it used, so later shows need an ad unless Ultra is active.
        if (IsFree())
        {
            Singleton<BonusMgr>.Instance.SetHasFree(BonusMgr.FREE_BONUS_KEY, true);
        }
    }

    private void SetData(BonusType bonusType)
    {
        isFree = IsFree() || Singleton<UltraMgr>.Instance.IsActiveUltra();
        // Any other bonus type keeps index 0 and gets the speed styling.
        int index = 0;
        if (bonusType == BonusType.Boost)
        {
            index = 0;
        }
        else if (bonusType == BonusType.DoubleGold)
        {
            index = 1;
        }
        else if (bonusType == BonusType.DoubleExp)
        {
            index = 2;
        }

        imgBottom.color = bottomColor[index];
        imgLight.color = lightColor[index];
        imgFillBottom.color = imgFillBottomColor[index];
        imgFill.color = imgFillColor[index];
        txtDes.text = RefLanguage.GetValue(strDesList[index]) + " x" + "2";
        // When the ad marker is visible, the text shifts 14 units right to make room for it; when
        // free, it sits at 0.
        float imgAddX = isFree ? 0 : 14;
        imgAD.gameObject.SetActive(!isFree);
        txtDes.rectTransform.anchoredPosition = new Vector2(imgAddX, txtDes.rectTransform.anchoredPosition.y);
        imgIcon.sprite = spIconList[index];
        // The fill starts full; RefreshBonusProgress messages lower it afterwards.
        imgFill.fillAmount = 1;
        ShowBonus();
    }

    private void ShowBonus()
    {
        StopTW();
        if (IsFree())
        {
            imgFill.fillAmount = 1;
        }
        // Scaling restarts from zero, so a show that interrupts a running hide still animates
        // fully.
        bonusRT.localScale = Vector3.zero;
        // The click and the hand guide are enabled only once the icon is fully grown.
        Tweener tw = bonusRT.DOScale(SHOW_SCALE, ANIM_TIME).OnComplete(delegate()
        {
            btnBonus.enabled = true;
            teachGO.SetActive(IsFree());
        });
        TWList.Add(tw);
        // True tells the boost panel to move its root down while this icon is visible.
        Send.SendMsg(SendType.MoveBoostRoot, true);
    }

    /// <summary>
    /// 隐藏奖励图标
    /// </summary>
    private void HideBonus()
    {
        // Killing a pending show tween here keeps its OnComplete from enabling the button again
        // after the hide.
        StopTW();
        btnBonus.enabled = false;
        Tweener tw = bonusRT.DOScale(0, ANIM_TIME);
        TWList.Add(tw);
        Send.SendMsg(SendType.MoveBoostRoot, false);
    }

    /// <summary>
    /// Kills the running show or hide tween and empties the list, so it does not grow with each
    /// show and hide.
    /// </summary>
    private void StopTW()
    {
        foreach (Tweener tw in TWList)
        {
            // DOTween's Kill does not complete the tween by default, so OnComplete callbacks of
            // killed tweens never run.
            tw.Kill();
        }
        TWList.Clear();
    }

    private void Load_SP(string str)
    {
        spIconList.Add(Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", str));
    }
}
