/*
 * Drives the daily bonus entry button. Awake loads the saved tutorial flag and finds the button,
 * count text and finger child objects; Start sets the button's visibility and the bonus amount
 * text from the managers. A finger hint shows while the tutorial is unfinished and the grade is at
 * least 2, and it is updated on each GradeChange message. The first click while the finger is
 * shown marks the tutorial done and saves that, and every click opens the daily bonus page.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;

public class HBDailyEnter : MonoBehaviour
{
    Button btnClick;
    Text txtCount;

    Transform finger;

    const string HBDAILY_TUTORIAL_KEY = "HBDailyTourial";

    bool m_HBDailyTutorial;
    /// <summary>
    /// The setter writes through to LocalSave so the done state survives restarts. Awake assigns
    /// the backing field directly, so loading the value does not write it back.
    /// </summary>
    public bool HBDailyTutorial
    {
        get
        {
            return m_HBDailyTutorial;
        }
        set
        {
            m_HBDailyTutorial = value;
            LocalSave.SetBool(HBDAILY_TUTORIAL_KEY, value);
        }
    }




    private void Awake()
    {
        m_HBDailyTutorial = LocalSave.GetBool(HBDAILY_TUTORIAL_KEY, false);
        btnClick = Util.GetChildControl<Button>(gameObject, "button");
        txtCount = Util.GetChildControl<Text>(gameObject, "button/txtCount");
        finger = Util.GetChildControl<Transform>(gameObject, "button/Finger");

        finger.gameObject.SetActive(false);

        InitMsg();
    }
    void Start()
    {
        btnClick.gameObject.SetActive(SingletonMonoBehavior<HBMgr>.Instance.ShowHBDailyBtn);
        txtCount.text = Singleton<NORTETECMgr>.Instance.GetBonusAmount();
        // The finger shows only until the tutorial is done and only from grade 2 up; at grade 1 it
        // stays hidden.
        finger.gameObject.SetActive(!HBDailyTutorial && Singleton<GradeMgr>.Instance.CurGrade >= 2);
    }

    private void OnDestroy()
    {
        // Removes the click listener and message handler added in Awake.
        ClearMsg();
    }

    void InitMsg()
    {
        btnClick.onClick.AddListener(OnClick);
        Send.RegisterMsg(SendType.GradeChange, GradeChange);
    }

    void ClearMsg()
    {
        btnClick.onClick.RemoveListener(OnClick);
        Send.UnregisterMsg(SendType.GradeChange, GradeChange);
    }

    void GradeChange(object[] objs)
    {
        // Once the tutorial is done, grade changes never show the finger again.
        if (!HBDailyTutorial)
        {
            finger.gameObject.SetActive(Singleton<GradeMgr>.Instance.CurGrade >= 2);
        }
    }

    void OnClick()
    {
        // The tutorial completes only when clicked while the finger is visible, so clicks below
        // grade 2 leave it pending.
        if (!HBDailyTutorial && finger.gameObject.activeSelf)
        {
            HBDailyTutorial = true;
            finger.gameObject.SetActive(false);
        }

        // Sets HBMgr's canRefreshRecord before the native daily page opens.
        SingletonMonoBehavior<HBMgr>.Instance.canRefreshRecord = true;
        Singleton<NORTETECMgr>.Instance.StartLocalPage(NORTETECMgr.hbDailyPage);
    }
}
