/*
 * Manages a boost button that slides in from the left and a root that moves up or down. Init
 * caches references and parks the button at hideX and the root at the up position. OnOpen slides
 * the button in or out by the boost teach level, shows the remaining boost time, then subscribes
 * to messages; OnClose unsubscribes. The slide and the root move use separate tweens, so a
 * MoveBoostRoot message from the bonus panel can shift the root while the button is sliding. A
 * click opens BonusWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class BoostPanelProxy : MonoBehaviour
{
	#region UI
	/// <summary>
	/// Set when a slide starts, not when it ends. HideBoost checks it to skip repeat hides, and
	/// RefreshBoost checks it to avoid restarting a show.
	/// </summary>
	private bool isShowBoost=false;//是否在显示
    private Button btnBoost;
    private Text txtTime;
    private RectTransform txtDesRT;
    #endregion UI
    #region Tween
    /// <summary>
    /// Anchored X positions of the button; hidden is 142.5 units further left than shown.
    /// </summary>
    private float showX = -288.5f;
    private float hideX = -431f;
    private List<Tweener> moveTW = new List<Tweener>();
    private RectTransform boostRT;
    private RectTransform rootRT;
    /// <summary>
    /// Root Y positions: the down position is 200 units lower and is used while the bonus icon is
    /// visible.
    /// </summary>
    private float boostUpPos=-10;
    private float boostDownPos=-210;
    private Tweener upgradeTW;//广告升级图标运动tween
    #endregion

    private TeachInfo teachBoost;

    public void Init()
    {
        rootRT = gameObject.GetComponent<RectTransform>();
        btnBoost = Util.GetChildControl<Button>(gameObject, "btnBoost");
        txtTime = Util.GetChildControl<Text>(gameObject, "btnBoost/txtTime");
        boostRT = Util.GetChildControl<RectTransform>(gameObject, "btnBoost");
        txtDesRT = Util.GetChildControl<RectTransform>(gameObject, "btnBoost/txtDes");

        boostRT.anchoredPosition = new Vector2(hideX, boostRT.anchoredPosition.y);
        teachBoost = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_BOOST);
        // The root starts in the up position.
        Util.SetRectPosY(rootRT, boostUpPos);
        isShowBoost = false;
        btnBoost.enabled = false;
    }



    public void OnOpen()
    {
        // The teach check and the time display run before any handlers are registered.
        RefreshBoost();
       
        Refresh(Singleton<BonusMgr>.Instance.GetBonusInfo(BonusType.Boost));
        btnBoost.onClick.AddListener(OnBtnBoostClick);
        Send.RegisterMsg(SendType.ShowBoost, OnShowBoost);
        Send.RegisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
        Send.RegisterMsg(SendType.TeachIndexChange, OnRefreshTeach);
    }
    public void OnClose()
    {

        btnBoost.onClick.RemoveListener(OnBtnBoostClick);
        Send.UnregisterMsg(SendType.ShowBoost, OnShowBoost);
        Send.UnregisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
        Send.UnregisterMsg(SendType.TeachIndexChange, OnRefreshTeach);
    }

    private void OnRefreshTeach(params object[] _objs)
    {
        RefreshBoost();
    }

    private void RefreshBoost()
    {
        if (!teachBoost.IsEnoughLevel())
        {
            HideBoost();
            return;
        }
        else {
            // Calling ShowBoost again would snap the button back to hideX, so an already-shown
            // button is left alone.
            if (!isShowBoost)
            {
                ShowBoost();
            }
        }
    }

    private void OnMoveBoostRoot(params object[] _objs)
    {
        bool isDown = (bool)_objs[0];
        MoveUpgradePos(isDown);
    }

    private void OnShowBoost(params object[] _objs)
    {
        // The button is enabled only after the slide-in finishes, so only a fully shown button
        // ignores this message. Otherwise ShowBoost restarts from hideX, without a teach-level
        // check.
        if (btnBoost.enabled)
        {
            return;
        }
        ShowBoost();
    }

    private void OnBonusTimeChange(params object[] _objs)
    {
        // The message must carry a BonusInfo first; other bonus types are ignored.
        BonusInfo _info = (BonusInfo)_objs[0];
        if (_info.BonusType != BonusType.Boost)
        {
            return;
        }
        Refresh(_info);
    }

    private void Refresh(BonusInfo bonusInfo)
    {
        // With time left, the time text shows and the description moves up to Y 13.5. At zero or
        // below, the time is hidden and the description sits at 5.2.
        if (bonusInfo.BonusTime > 0)
        {
            txtTime.text = ToolMgr.FormatTime(bonusInfo.BonusTime, "");
            Util.SetRectPosY(txtDesRT, 13.5f);
            Util.SetActiveExten(txtTime.gameObject, true);
        }
        else
        {
            Util.SetRectPosY(txtDesRT, 5.2f);
            Util.SetActiveExten(txtTime.gameObject, false);
        }
    }
    #region Tween
    private void MoveUpgradePos(bool isDown)
    {
        // The previous root move is killed first, so opposite moves do not run together.
        if (upgradeTW != null)
        {
            upgradeTW.Kill();
        }
        float _time = 0.25f;
        // For example, isDown true moves the root to -210 over 0.25 s, and false moves it back to
        // -10.
        float _posY = isDown ? boostDownPos : boostUpPos;
        upgradeTW = rootRT.DOAnchorPosY(_posY, _time);
    }
    /// <summary>
    /// 到左侧放用的小图标
    /// </summary>
    private void ShowBoost()
    {
        float _time = 0.35f;

        // The button snaps to hideX first, so each show slides in from off-screen.
        boostRT.anchoredPosition = new Vector2(hideX, boostRT.anchoredPosition.y);
        boostRT.gameObject.SetActive(true);
        StopTW();
        isShowBoost = true;
        Tweener tw = boostRT.DOAnchorPosX(showX, _time).SetEase(Ease.InOutQuart).OnComplete(delegate()
        {
            btnBoost.enabled = true;
        });
        moveTW.Add(tw);
    }

    /// <summary>
    /// 隐藏小图标
    /// </summary>
    private void HideBoost()
    {
        // Hiding an already hidden button is a no-op, so RefreshBoost can call this freely.
        if (!isShowBoost) {
            return;
        }
        float _time = 0.35f;

        // The button is disabled at the start of the slide-out, so it cannot be clicked while
        // leaving; its GameObject stays active.
        btnBoost.enabled = false;
        isShowBoost = false;

        StopTW();

        Tweener tw = boostRT.DOAnchorPosX(hideX, _time).SetEase(Ease.InOutQuart);

        moveTW.Add(tw);
    }

    private void StopTW()
    {
        foreach (Tweener tw in moveTW)
        {
            tw.Kill();
        }
        moveTW.Clear();
    }
    #endregion Tween
    
    #region Button
    /// <summary>
    /// 点击小图标进入广告页面
    /// </summary>
    private void OnBtnBoostClick()
    {
		Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.OpenWindow<BonusWindow>();
    }
    #endregion Button
}
