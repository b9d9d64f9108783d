/*
 * Shows a reward popup for offline earnings, a level-up or a new world, and pays it out at one or
 * three times the amount. The caller opens the window and calls SetData, which sets the reward
 * kind, amount text and title, and whether the triple reward is free. OnOpen locks the collect
 * button, and Update unlocks or relocks it each frame once the opening animation ends. Closing
 * pays once, collecting pays triple, and both go through Collect, which dispatches by kind and
 * closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectWindow : BaseWindowWrapper<CollectWindow> 
{
    private Text txtTitle;
    private Text txtGold;
    private Image imgAD;
    private Image imgCollect;
    public List<GameObject> lightList = new List<GameObject>();
    private Button btnCollect;
    private Button btnClose;
    private CollectType collectType;
    private RectTransform txtCollectRT;
    private Animator scaleAnimator;
    private OpenWinAnim openAnim;
    /// <summary>
    /// True only for offline rewards while UltraMgr reports an active ultra; it skips the ad, hides
    /// the ad icon and keeps the button unlocked.
    /// </summary>
    private bool isFree = false;
    private const string UNLOCK_SP = "btnCollect";
    private const string LOCK_SP = "btnCollectLock";
    /// <summary>
    /// imgCollect, btnCollect and scaleAnimator are all taken from the same Root/btnCollect object.
    /// </summary>
    protected override void InitCtrl()
    {
        openAnim = GetComponent<OpenWinAnim>();
        imgAD = Util.GetChildControl<Image>(gameObject, "Root/btnCollect/imgAD");
        imgCollect = Util.GetChildControl<Image>(gameObject, "Root/btnCollect");
        txtTitle = Util.GetChildControl<Text>(gameObject, "Root/BG/txtTitle");
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnCollect = Util.GetChildControl<Button>(gameObject, "Root/btnCollect");
        scaleAnimator = Util.GetChildControl<Animator>(gameObject, "Root/btnCollect");
        txtCollectRT = Util.GetChildControl<RectTransform>(gameObject, "Root/btnCollect/txtCollect");

    }
    protected override void OnOpen()
    {
        // The button starts locked, and only Update unlocks it after the open animation completes.
        scaleAnimator.enabled = false;
        ToolMgr.SetSprite(btnCollect.image, LOCK_SP, "UI", false);
        HideLight();
    }
    protected override void OnClose()
    {
        base.OnClose();
        if (collectType == CollectType.LevelUp)
        {
            Singleton<NORTETECMgr>.Instance.GetLvRewardConfig(Singleton<GradeMgr>.Instance.CurGrade);
        }
    }
    void Update()
    {
        // Until the open animation finishes, the button's scale animation stays off and no lock
        // decision is made.
        if (!openAnim.IsComplete)
        {
            scaleAnimator.enabled = false;
            return;
        }
        // btnCollect.enabled doubles as the current lock state, so SetActive runs only on a
        // change: unlock when an ad is ready or the reward is free, and relock when neither holds.
        if (!btnCollect.enabled &&(Singleton<Admanager>.Instance.IsRewardADReady(true) || isFree))
        {
            SetActive(true);
        }
        else if (btnCollect.enabled && !isFree && !Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
            SetActive(false);
        }
    }
    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnCollect.onClick.AddListener(OnBtnCollectClick);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnCollect.onClick.RemoveListener(OnBtnCollectClick);
    }
    public void SetData(CollectType _collectType, BigNumber _num)
    {
        // Disabling it here makes Update treat the button as locked and check readiness again.
        btnCollect.enabled = false;
        collectType = _collectType;
        txtGold.text = "+" + _num.ToString();
        string msg = "";
        // Every kind but NewWorld keeps the triple label; msg and btnLanStr are keys for the
        // RefLanguage lookups below.
        string btnLanStr = "Collect x3";
        BonusType bonusType = BonusType.Offline;
        switch (collectType)
        {
            case CollectType.Offline:
                {
                    msg = "Welcome Back";
                    bonusType = BonusType.Offline;
                    isFree = Singleton<UltraMgr>.Instance.IsActiveUltra();   
                }
                break;
            case CollectType.LevelUp:
                {
                    isFree = false;
                    bonusType = BonusType.LevelUp;
                    msg = "Level Up";
                }
                break;
            case CollectType.NewWorld:
                {
                    isFree = false;
                    msg = "新世界奖励";
                    btnLanStr = "Collect";
                }
                break;
        }
        txtCollectRT.GetComponent<Text>().text = RefLanguage.GetValue(btnLanStr);
        // The label is centred when free and shifted 35 units left otherwise, alongside the ad
        // icon that is shown only when not free.
        txtCollectRT.anchoredPosition = new Vector2(isFree ? 0 : -35, txtCollectRT.anchoredPosition.y);
        Util.SetActiveExten(imgAD.gameObject, !isFree);
        txtTitle.text = RefLanguage.GetValue(msg);
        Singleton<BonusMgr>.Instance.GetBonusDes("bonus_displayed_", bonusType, "");
    }
    /// <summary>
    /// Sets clickability, the pulse animation, the sprite and the HasAD parameter together from one
    /// flag.
    /// </summary>
    private void SetActive(bool isReady)
    {
        scaleAnimator.enabled = isReady;
        btnCollect.enabled = isReady;
        ToolMgr.SetSprite(imgCollect, isReady ? UNLOCK_SP : LOCK_SP, "UI", false);
        scaleAnimator.SetBool("HasAD", isReady);
    }
    /// <summary>
    /// mul is 1 from the close button and 3 from a free or ad-rewarded collect; NewWorld ignores it
    /// and only marks the current world's reward as shown, then every path closes the window, plays
    /// the sound and spawns the particle.
    /// </summary>
    private void Collect(int mul)
    {
        switch (collectType) 
        {
            case CollectType.LevelUp:
                {
                    Send.SendMsg(SendType.GradeUpClick, mul);
                }
                break;
            case CollectType.Offline:
                {
                    Send.SendMsg(SendType.CollectOffline, mul);
                }
                break;
            case CollectType.NewWorld:
                {
                    // WorldID must be a valid index into worldInfoList; a null entry is skipped.
                    WorldInfo curWorldData = Singleton<WorldMgr>.Instance.worldInfoList[Singleton<WorldMgr>.Instance.WorldID];
                    curWorldData?.HasShowReward(true);
                }
                break;
        }
        Singleton<WindowMgr>.Instance.CloseWindow<CollectWindow>();
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Collect, false);
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.collect, new Vector3(0,0,100));
    }
    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
        switch (collectType)
        {
            case CollectType.LevelUp:
                // When CurJsonInfo enables level-up interstitials, one is requested before the
                // single reward is paid.
                if (Singleton<JsonMgr>.Instance.CurJsonInfo.interstitials_levelup)
                {
                    Singleton<Admanager>.Instance.ShowInterAD("level_up_close");
                }
                Collect(1);
                break;
            case CollectType.Offline:
                Collect(1);
                break;
            case CollectType.NewWorld:
                {
                    WorldInfo curWorldData = Singleton<WorldMgr>.Instance.worldInfoList[Singleton<WorldMgr>.Instance.WorldID];
                    curWorldData?.HasShowReward(false);
                    Singleton<WindowMgr>.Instance.CloseWindow<CollectWindow>();
                }
                break;
        }
    }
    private void OnBtnCollectClick()
    {
        // A free reward pays triple at once, with no ad.
        if (isFree)
        {
            Reward();
            return;
        }
        string adId = "OtherAD";
        switch (collectType)
        {
            case CollectType.LevelUp:
                {
                    adId = NORTETECMgr.REWARD_ID_LEVEL.ToString();
                }
                break;
        }
        // Reward is passed as the callback, so the triple payout happens only if ShowAd invokes
        // it.
        Singleton<NORTETECMgr>.Instance.ShowAd(adId, Reward, null);
    }
    private void Reward()
    {
        Collect(3);
    }
    private void HideLight()
    {
        foreach (GameObject _obj in lightList)
        {
            _obj.SetActive(false);
        }
    }
}
