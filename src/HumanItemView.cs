/*
 * Renders one human by copying, each frame, the position and rotation of the hidden GameObject
 * that a HumanInfo moves. It also drives the Animator and a Nitro effect from that info's state
 * and speed. Init must run first to find the child objects. SetData binds an info and shows the
 * view, and the view deactivates itself once the bound info's SearchKey becomes empty.
 */
using UnityEngine;

public class HumanItemView : MonoBehaviour
{
    private HumanInfo humanInfo;
    private Animator animator;
    private GameObject nitroGO;
    private GameObject humanGO;

    /// <summary>
    /// 更新路径的索引，因为挂在path上，而path是可以category和世界变化的，所以category和世界变化的时候，只要响应就会自动更新路径
    /// </summary>
    [HideInInspector]
    public int moveIndex = 0;

    private float curTime = 0;
    /// <summary>
    /// curTime adds up speed-scaled time while the human stands still. An Idle trigger fires when
    /// it reaches waitTime, which is a random value from 2 to 4.
    /// </summary>
    private float waitTime = 0;

    #region search
    private const string SEARCH_KEY = "Human";
    public HumanInfo CurHumanInfo
    {
        get
        {
            return humanInfo;
        }
    }
    private string m_searchKey = "";
    public string SearchKey
    {
        get
        {
            return m_searchKey;
        }
        set
        {
            m_searchKey = value;
        }
    }
    private Transform manTR;
    #endregion
    #region 初始化等外部详情
    public void Init()
    {
        animator = Util.GetChildControl<Animator>(gameObject, "people");
        humanGO = Util.GetChildControl<Transform>(gameObject, "people").gameObject;
        nitroGO = Util.GetChildControl<Transform>(gameObject, "human/Nitro").gameObject;
        manTR = Util.GetChildControl<Transform>(gameObject, "people/man");
    }
    public void SetData(HumanInfo _humanInfo)
    {
        humanInfo = _humanInfo;
        SearchKey = humanInfo.SearchKey;
        Refresh();
        gameObject.SetActive(true);
        ResetWaitTime();
    }
    public void ClearData()
    {
        humanInfo = null;
        SearchKey = "";
        gameObject.SetActive(false);
    }
    public void Refresh()
    {
        SyncPos();
    }
    #endregion

    #region 内部update逻辑
    private void Update()
    {
        if (humanInfo == null)
        {
            return;
        }
        // An empty key means HumanInfo.ClearData has run, so the info is free for reuse and this
        // view must stop following it.
        if (humanInfo.SearchKey == "" && humanInfo != null)
        {
            ClearData();
            return;
        }
        SyncPos();
        UpdateAnim();
    }
    private void SyncPos()
    {
        // The body is hidden while the human is waiting to drive or waiting to leave; the root
        // transform still keeps following.
        if (humanInfo.State == HumanState.WaitOuter || humanInfo.State == HumanState.WaitDrive)
        {
            if (humanGO.activeSelf)
            {
                humanGO.SetActive(false);
            }
        }
        else
        {
            if (!humanGO.activeSelf)
            {
                humanGO.SetActive(true);
            }
        }

        moveIndex = humanInfo.moveIndex;
        transform.position = humanInfo.humanInfoGo.transform.position;
        transform.rotation = humanInfo.humanInfoGo.transform.rotation;
        if (!humanInfo.IsStopMove)
        {
            // While walking, the Z tilt of the man model is set to zero and its X and Y are kept.
            manTR.localEulerAngles = new Vector3(manTR.localEulerAngles.x, manTR.localEulerAngles.y, 0);
        }

        animator.SetBool("Walk", !humanInfo.IsStopMove);
        // At the base speed of 1.5, the animation plays at 0.5.
        animator.speed = humanInfo.GetHumanSpeed() / 3;
        // The Nitro effect shows only for a moving human that is not in WaitDrive or None, and
        // then only while the player's click speed-up is on.
        if (humanInfo.State == HumanState.WaitDrive || humanInfo.State == HumanState.None || humanInfo.IsStopMove)
        {
            nitroGO.SetActive(false);
            return;
        }
        nitroGO.SetActive(Singleton<PlayerMgr>.Instance.IsClickLeftSpeedUp());
    }
    private void UpdateAnim()
    {
        if (humanInfo.IsStopMove)
        {
            curTime += Time.deltaTime * humanInfo.GetHumanSpeed();
            if (curTime >= waitTime)
            {
                animator.SetTrigger("Idle");
                ResetWaitTime();
                curTime = 0;
            }
        }
    }
    private void ResetWaitTime()
    {
        // The float overload of Random.Range can return any value from 2 to 4 inclusive.
        waitTime = UnityEngine.Random.Range(2f, 4f);
    }
    #endregion

}
