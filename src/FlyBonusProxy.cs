/*
 * Runs a flying bonus badge. On a ShowFlyBonus message it picks a random skin and flies in. It
 * then swings between random points while a 45-second countdown runs. Tapping it pauses the
 * movement and the countdown while an advert plays. A successful advert, an advert that isn't
 * ready, a super manager click, or the end of the countdown all end in StopAnim. StopAnim kills
 * the tweens, stops the swing coroutine, sends ResetFlyBonus and hides the badge.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FlyBonusProxy : MonoBehaviour
{
    public int SkinIndex { get; private set; }

    private Text txtAD;
    private Text txtGold;
    private Text txtTime;
    private Image imgIcon;

    private RectTransform adRT;
    private RectTransform rt;
    private BigNumber flyNum;
    private Button btnReward;

    private bool isFree;

    private const float ANIM_TIME = 4f;

    private const float WAIT_TIME = 3f;

    private const float REWARD_DISAPPEAR_TIME = 45;

    private Coroutine CoMove;

    private int dir = 1;

    private float startTime;

    private Image imgFill;

    /// <summary>
    /// Start point of the entry flight; Recycle flies back toward this x, mirrored by dir.
    /// </summary>
    private Vector3 spawnPos = new Vector3(4, 0, 100);


    /// <summary>
    /// Current hover target; RandomPos replaces it with a different entry from posList.
    /// </summary>
    private Vector3 repePos = new Vector3(2, 3, 100);

    private List<Vector3> posList = new List<Vector3>() {new Vector3(0, 0, 100),new Vector3(0, 2.5f, 100), new Vector3(-2,2.5f ,100 ), new Vector3(2, 2.5f,100), new Vector3(-2, 3, 100),
                new Vector3(2, 3, 100) };

    private bool isRecycle;
    private DG.Tweening.Tweener moveTW;
    private DG.Tweening.Tweener repeTW;
    private bool pause;
    /// <summary>
    /// Elapsed countdown time when the advert began, used to resume the countdown.
    /// </summary>
    private float offsetTime;

    public void Init()
    {
        btnReward = GetComponent<Button>();
        imgFill = Util.GetChildControl<Image>(this.gameObject, "ImageTimeBG/ImageTimeSlider");
        txtTime = Util.GetChildControl<Text>(this.gameObject, "ImageTimeBG/txtTime");
        txtGold = Util.GetChildControl<Text>(this.gameObject, "txtGold");
        txtAD = Util.GetChildControl<Text>(this.gameObject, "imgIcon/imgAD/txt");
        imgIcon = Util.GetChildControl<Image>(this.gameObject, "imgIcon/imgIcon");
        adRT = Util.GetChildControl<RectTransform>(this.gameObject, "imgIcon/imgAD");
        rt = GetComponent<RectTransform>();
        gameObject.SetActive(false);
        // For example, a multiplier of 0.5 shows X2, and since FloorToInt drops fractions, 0.3
        // shows X3.
        txtAD.text = "X" + Mathf.FloorToInt(1 / Singleton<JsonMgr>.Instance.CurJsonInfo.free_fly_multiplier);
    }


    public void OnOpen()
    {
        btnReward.onClick.AddListener(OnBtnRewardClick);
        Send.RegisterMsg(SendType.CheckADReady, OnCheckAd);
        Send.RegisterMsg(SendType.ShowFlyBonus, OnShowFlyBonus);
        Send.RegisterMsg(SendType.SuperMgrClickFly, OnSuperMgrClickFly);
    }



    public void OnClose()
    {
        btnReward.onClick.RemoveListener(OnBtnRewardClick);
        Send.UnregisterMsg(SendType.CheckADReady, OnCheckAd);
        Send.UnregisterMsg(SendType.ShowFlyBonus, OnShowFlyBonus);
        Send.UnregisterMsg(SendType.SuperMgrClickFly, OnSuperMgrClickFly);
    }

    private void OnSuperMgrClickFly(object[] _objs)
    {
        StopAnim();
        Send.SendMsg(SendType.CreateAutoClickEffect, rt);
    }

    private void Update()
    {
        if (pause)
        {
            return;
        }
        // Seconds since the badge appeared, with advert pauses excluded.
        float space = Time.time - startTime;
        if (space >= REWARD_DISAPPEAR_TIME)
        {
            // isRecycle makes the exit flight start only once, since Update keeps running until
            // StopAnim hides the object.
            if (!isRecycle)
            {
                isRecycle = true;
                Recycle();
                txtTime.text = ToolMgr.FormatTime(0);
                imgFill.fillAmount = 0;
            }
        }
        else
        {
            // The fill drains linearly; for example, 15 s elapsed leaves 30 s and a fill of about
            // 0.667.
            txtTime.text = ToolMgr.FormatTime(REWARD_DISAPPEAR_TIME - space);
            imgFill.fillAmount = (REWARD_DISAPPEAR_TIME - space) / REWARD_DISAPPEAR_TIME;
        }
    }

    private void OnShowFlyBonus(object[] _objs)
    {
        isFree = (bool)_objs[0];
        SetAdState(isFree);
        ShowFly();
    }

    private void OnCheckAd(object[] _objs)
    {
        if (!Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
            StopAnim();
        }
    }

    public void ShowFly()
    {
        Reset();
        LogEvent();
    }

    private void Reset()
    {
        txtGold.text = "+" + Singleton<BonusMgr>.Instance.GetShowFlyNum().ToRoundString();
        RandomPos();
        isRecycle = false;
        transform.position = spawnPos;
        startTime = Time.time;
        txtTime.text = ToolMgr.FormatTime(REWARD_DISAPPEAR_TIME);
        dir = 1;
        SetRotation(dir);
        StopMove();
        Util.SetActiveExten(gameObject, true);
        // The entry flight ends by starting the repeating swing loop.
        moveTW = transform.DOMove(repePos, 2f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            RepeMove();
        });
    }

    /// <summary>
    /// Each swing flips dir to mirror the target to the other side and lasts 4 s. The coroutine
    /// starts the next swing after 7 s, not counting time paused for an advert, which leaves a 3 s hover.
    /// </summary>
    private void RepeMove()
    {
        RandomPos();
        dir = -dir;
        SetRotation(dir);
        repeTW = transform.DOPath(GetMovePath(transform.position, new Vector3(dir * repePos.x, repePos.y, repePos.z), 5), ANIM_TIME, PathType.CatmullRom).SetEase(Ease.InOutQuad);
        if (gameObject.activeSelf)
        {
            // Unity does not start coroutines on inactive objects, so the loop continues only
            // while the badge is visible.
            CoMove = StartCoroutine(CoRepeMove());
        }
    }

    private void Recycle()
    {
        if (repeTW != null)
        {
            repeTW.Kill();
        }
        // Flies out toward the side the badge faces, then hides it.
        repeTW = transform.DOPath(GetMovePath(transform.position, new Vector3(dir * spawnPos.x, spawnPos.y, spawnPos.z), 5), 2f, PathType.CatmullRom).SetEase(Ease.InOutQuad)
            .OnComplete(() =>
            {
                StopAnim();
            });

    }

    IEnumerator CoRepeMove()
    {
        // Only unpaused time counts, so no swing starts while an advert runs.
        for (float time = 0; time < ANIM_TIME + WAIT_TIME; time += pause ? 0 : Time.deltaTime)
        {
            yield return null;
        }
        RepeMove();
    }

    private void SetRotation(int _dir)
    {
        float time = 0.25f;
        // dir 1 tilts the badge to -45 degrees and dir -1 levels it, each over 0.25 s.
        float zRotation = _dir == 1 ? -45 : 0;
        transform.DORotate(new Vector3(0, 0, zRotation), time).SetEase(Ease.InOutQuart);
    }

    private void RandomPos()
    {
        Vector3 pos = posList[Random.Range(0, posList.Count)];
        // Redraws until the target differs from the current one; posList needs at least two
        // distinct entries or this never ends.
        while (pos == repePos)
        {
            pos = posList[Random.Range(0, posList.Count)];
        }
        repePos = pos;
    }

    private void StopAnim()
    {
        if (moveTW != null)
        {
            moveTW.Kill();
        }
        if (repeTW != null)
        {
            repeTW.Kill();
        }
        StopMove();
        Send.SendMsg(SendType.ResetFlyBonus);
        Util.SetActiveExten(gameObject, false);
    }

    private void OnBtnRewardClick()
    {
        moveTW?.Pause();
        repeTW?.Pause();
        pause = true;
        SingletonMonoBehavior<HBMgr>.Instance.ShowHBInterAD(NORTETECMgr.REWARD_ID_AIRDROP, true, CallBack);
        // Elapsed time at the tap; CallBack subtracts it from the current time so the countdown
        // resumes where it stopped.
        offsetTime = Time.time - startTime;
    }

    private void CallBack(bool success)
    {
        moveTW?.Play();
        repeTW?.Play();
        pause = false;
        // For example, tapped at 10 s elapsed with a 30 s advert: startTime moves 30 s later and
        // the timer resumes at 10 s.
        startTime = Time.time - offsetTime;
        if (success)
        {
            // Only a successful advert ends the bonus; otherwise the flight simply resumes.
            StopAnim();
        }
    }

    private void LogEvent()
    {
        Singleton<BonusMgr>.Instance.GetBonusDes("bonus_displayed_", BonusType.FlyBonus, "");
    }

    public Vector3[] GetMovePath(Vector3 StartVec, Vector3 EndVec, int number)
    {
        float baseRatio = 1;
        float amplitudeRatio = 0.1f;
        float biasRatio = 0.1f;
        float staticy = EndVec.y;
        // Both ends get y scaled by 1.2 and x by a factor of 1.
        StartVec.y *= baseRatio + amplitudeRatio + biasRatio;
        EndVec.y *= baseRatio + amplitudeRatio + biasRatio;

        StartVec.x *= baseRatio - amplitudeRatio + biasRatio;
        EndVec.x *= baseRatio - amplitudeRatio + biasRatio;


        Vector3[] PosArr = new Vector3[number];
        PosArr[0] = StartVec;
        // Each middle point advances x by span / number, a fifth of the span when number is 5, and
        // z is fixed at 100.
        float stepx = (EndVec.x - StartVec.x);
        for (int i = 1; i < number; i++)
        {
            PosArr[i].x = PosArr[i - 1].x + stepx / number;
            PosArr[i].y = StartVec.y + GetRandomLength(i);
            PosArr[i].z = 100;
        }
        // The last point is replaced by the end point with its unscaled y. For example, start (2,
        // 3) to end (-2, 2.5) gives x 2, 1.2, 0.4, -0.4, -2 and y 3.6, three values of about 3.6
        // with jitter, then 2.5.
        PosArr[number - 1] = new Vector3(EndVec.x, staticy, EndVec.z);
        return PosArr;
    }
    float GetRandomLength(int i)
    {
        // Odd indices rise 0.05 to 0.15 and even ones drop, which makes the path a wave.
        if (i % 2 == 0)
        {
            return Random.Range(-0.05f, -0.15f);
        }
        return Random.Range(0.05f, 0.15f);
    }

    private void StopMove()
    {
        if (CoMove != null)
        {
            StopCoroutine(CoMove);
        }
    }

    private void SetAdState(bool isFree)
    {
        // The integer form of Random.Range excludes its upper bound, so skins 0 to 3 map to the
        // sprites flyBonus_00 to flyBonus_03.
        SkinIndex = Random.Range(0, 4);
        ToolMgr.SetSprite(imgIcon, string.Format("flyBonus_0{0}", SkinIndex), "UI");
    }
}
