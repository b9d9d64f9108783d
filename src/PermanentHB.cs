/*
 * Timed HB button: it stays hidden for showTime seconds, slides in from the left, counts down
 * hideTime seconds on its label, then slides out and starts over. A click plays a sound, pauses
 * the countdown and asks HBMgr for the ad, and the callback resumes the countdown and hides the
 * button on success. showTime is read from NORTETECMgr on Awake and again on each hide, and
 * DoubleBtnShow is sent when the button appears and when it leaves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 常驻红包
/// </summary>
public class PermanentHB : SingletonMonoBehavior<PermanentHB>
{
    /// <summary>
    /// The button starts its slide-in and ends its slide-out this far left, in local x, of its
    /// laid-out position.
    /// </summary>
    private float offsetX = -500;
    private Button button;
    private Vector3 btnPos;
    private Text txtTime;
    private bool btnShow;

    //计时相关
    //红包出现时间
    private float showTime = 120;
    private float curTime;
    /// <summary>
    /// The last whole second shown, so the label text is rebuilt only when the rounded value
    /// changes.
    /// </summary>
    private int countTime = 60;
    private float hideTime = 60;
    //弹窗开启时
    public bool pause;

    private void Awake()
    {
        button = Util.GetChildControl<Button>(gameObject, "Button");
        button.gameObject.SetActive(false);
        // Saved before any tween moves the button, so each show and hide slides relative to the
        // laid-out spot.
        btnPos = button.transform.localPosition;
        txtTime = Util.GetChildControl<Text>(gameObject, "Button/txtTime");

        showTime = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.UpLeft);

        InitMsg();
    }

    private void OnDestroy()
    {
        ClearMsg();
    }

    private void InitMsg()
    {
        button.onClick.AddListener(OnClick);
    }

    private void ClearMsg()
    {
        button.onClick.RemoveListener(OnClick);
    }

    private void OnClick()
    {
        SingletonMonoBehavior<SoundMgr>.Instance.PlaySound("click");
        pause = true;
        SingletonMonoBehavior<HBMgr>.Instance.ShowHBInterAD(NORTETECMgr.REWARD_ID_UPLEFTER, true, CallBack);
    }
    
    private void CallBack(bool success)
    {
        pause = false;
        if (success)
        {
            // On success the timer restarts, so the next hidden period runs the full showTime.
            curTime = 0;
            HideBtn();
        }
    }

    private void ShowBtn()
    {
        if (!button.gameObject.activeSelf)
        {
            button.enabled = true;
            button.transform.localPosition = btnPos + new Vector3(offsetX, 0, 0);
            button.gameObject.SetActive(true);
            button.transform.DOLocalMoveX(btnPos.x, 0.5f);
            btnShow = true;
            Send.SendMsg(SendType.DoubleBtnShow, true, false);
        }
    }

    public void HideBtn()
    {
        // Disabled at once so it cannot be clicked during the 0.5 s slide-out; the object is
        // deactivated only when the tween completes.
        button.enabled = false;
        button.transform.DOLocalMoveX(btnPos.x + offsetX, 0.5f).OnComplete(() =>
        {
            button.gameObject.SetActive(false); ;
        });
        btnShow = false;
        showTime = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.UpLeft);
        Send.SendMsg(SendType.DoubleBtnShow, false, false);
    }

    private void Update()
    {
        if (!btnShow)
        {
            curTime += Time.deltaTime;
            if(curTime >= showTime)
            {
                curTime = 0;
                // The pause flag is cleared on each show, so a new countdown never starts paused.
                pause = false;
                ShowBtn();
            }
        }
        else if(!pause)
        {
            curTime += Time.deltaTime;
            // Example: with curTime at 12.4, 60 - 12.4 = 47.6 rounds to 48, and the label reads
            // "48s".
            int secondsLeft = Mathf.RoundToInt(hideTime - curTime);
            if (secondsLeft != countTime)
            {
                countTime = secondsLeft;
                txtTime.text = countTime + "s";
            }
            // While pause is true, neither branch advances curTime, so the button stays up until
            // the ad callback clears the pause.
            if (curTime >= hideTime)
            {
                curTime = 0;
                HideBtn();
            }
        }
    }
}
