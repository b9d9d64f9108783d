/*
 * Exposes the canvases that WindowMgr places windows under through Instance, which stays null
 * until Awake runs on this object.
 */
using UnityEngine;

/// <summary>
/// UI 根节点：UI 相机和每种界面类型一块画布，后面的画布显示在前面的上面。
/// </summary>
public class UIRootTwoD : MonoBehaviour
{
    public static UIRootTwoD Instance { get; private set; }

    public Canvas normalCanvas;
    public Canvas modalCanvas;
    public Canvas tipsCanvas;
    public Canvas systemCanvas;

    private void Awake()
    {
        Instance = this;
    }
}
