/*
 * On Awake, wires the child named Button to ask HBMgr for the reward window of
 * NORTETECMgr.REWARD_ID_LUCK, and removes that listener when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HBLuckEnter : MonoBehaviour
{
    private Button btnClick;
   
    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        btnClick = Util.GetChildControl<Button>(gameObject, "Button");
        InitMsg();
    }

    private void OnDestroy()
    {
        ClearMsg();
    }

    private void InitMsg()
    {
        btnClick.onClick.AddListener(OnClick);
    }

    private void ClearMsg()
    {
        btnClick.onClick.RemoveListener(OnClick);
    }

    private void OnClick()
    {
        SingletonMonoBehavior<HBMgr>.Instance.ShowHBInterAD(NORTETECMgr.REWARD_ID_LUCK);
    }
}
