using DG.Tweening;
using UnityEngine;

/// <summary>
/// 界面基类：每种界面一个实例，由 WindowMgr 创建、打开和关闭；读取根节点上的 WindowInfo 播放打开动画。
/// </summary>
public abstract class BaseWindowWrapper<T> : MonoBehaviour where T : BaseWindowWrapper<T>
{
    /// <summary>
    /// The one window of this type. It is made hidden on first use, so callers can set its data
    /// before opening it.
    /// </summary>
    public static T Instance
    {
        get { return Singleton<WindowMgr>.Instance.GetWindow<T>(); }
    }

    public bool hasOpen { get; private set; }

    private bool hasInit = false;

    protected virtual void InitCtrl() { }

    protected virtual void InitMsg() { }

    protected virtual void ClearMsg() { }

    protected virtual void OnPreOpen() { }

    protected virtual void OnOpen() { }

    protected virtual void OnClose() { }

    internal void Create()
    {
        InitCtrl();
        InitMsg();
        hasInit = true;
    }

    /// <summary>
    /// Opening an open window runs OnPreOpen and OnOpen again, without the animation.
    /// </summary>
    internal void Open()
    {
        bool playAnim = !hasOpen;
        OnPreOpen();
        gameObject.SetActive(true);
        OnOpen();
        hasOpen = true;
        if (playAnim)
        {
            PlayOpenAnim();
        }
    }

    internal void Close()
    {
        if (!hasOpen)
        {
            return;
        }
        hasOpen = false;
        OnClose();
        // OnClose may lead to the window being opened again; then it stays shown.
        if (!hasOpen)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Position, Scale and Alpha tweens from WindowInfo; Custom is left to OpenWinAnim.
    /// </summary>
    private void PlayOpenAnim()
    {
        WindowInfo info = GetComponent<WindowInfo>();
        if (info == null)
        {
            return;
        }
        OpenAnimType type = info.animType;
        if (type == OpenAnimType.Position)
        {
            transform.localPosition = info.defaultPos;
            transform.DOLocalMove(info.openPos, info.animTime);
        }
        if (type == OpenAnimType.Scale || type == OpenAnimType.ScaleAndAlpha)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(1f, info.animTime);
        }
        if (type == OpenAnimType.Alpha || type == OpenAnimType.ScaleAndAlpha)
        {
            CanvasGroup canvasGroup = gameObject.AddMissingComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1f, info.animTime);
        }
    }

    private void OnDestroy()
    {
        if (hasInit)
        {
            ClearMsg();
        }
    }
}
