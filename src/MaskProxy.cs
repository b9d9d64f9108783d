/*
 * Shows at most one of two hand-pointer images, left or right, in response to messages. Init must
 * run first to find both images and hide them; OnOpen and OnClose add and remove the two message
 * handlers as a pair, and the handlers then switch which image is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskProxy : MonoBehaviour
{
    private GameObject leftGO = null;
    private GameObject rightGO = null;

    public void Init()
    {
        leftGO = Util.GetChildControl<Image>(this.gameObject, "maskLeft").gameObject;
        rightGO = Util.GetChildControl<Image>(this.gameObject, "maskRight").gameObject;

        leftGO.SetActive(false);
        rightGO.SetActive(false);
    }

    public void OnOpen()
    {
        Send.RegisterMsg(SendType.ShowClickHand, OnShowClickHand);
        Send.RegisterMsg(SendType.HideClickHand, OnHideClickHand);
    }

    public void OnClose()
    {
        Send.UnregisterMsg(SendType.ShowClickHand, OnShowClickHand);
        Send.UnregisterMsg(SendType.HideClickHand, OnHideClickHand);
    }

    private void OnShowClickHand(params object[] _objs)
    {
        // The first payload item must be a ClickType, or the cast throws. A value other than the
        // three listed cases leaves both images as they were.
        ClickType clickType = (ClickType)_objs[0];
        switch (clickType)
        {
            case ClickType.None:
                leftGO.SetActive(false);
                rightGO.SetActive(false);
                break;
            case ClickType.Left:
                leftGO.SetActive(true);
                rightGO.SetActive(false);
                break;
            case ClickType.Right:
                leftGO.SetActive(false);
                rightGO.SetActive(true);
                break;
        }
    }

    private void OnHideClickHand(params object[] _objs)
    {
        leftGO.SetActive(false);
        rightGO.SetActive(false);
    }
}
