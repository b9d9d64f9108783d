/*
 * Shows the progress and outcome of a purchase restore. OnOpen resets the timer and shows the
 * waiting text with the loading image. A PurchaseRestoreResult message replaces the text with a
 * localized success line or a two-line failure text, and swaps the loader for the confirm button.
 * If no result arrives within WAIT_OUT_TIME seconds, Update swaps in the button anyway and leaves
 * the waiting text. The confirm button closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

//恢复购买提示界面
public class RestoreTipWindow : BaseWindowWrapper<RestoreTipWindow>
{
    private Text txtDes;
    //情况，加载和提示
    private Image imgLoad;
    private Button btnSure;

    /// <summary>
    /// Seconds spent waiting since the window opened.
    /// </summary>
    private float time;
    private const float WAIT_OUT_TIME = 10;

    private const string STR_WAIT = "Waiting for server...";
    private const string STR_SUCCESS = "Purchase restored!";
    private const string STR_FAIL1 = "No purchase found.";
    private const string STR_FAIL2 = "Please check your Apple ID.";

    protected override void InitCtrl()
    {
        imgLoad = Util.GetChildControl<Image>(gameObject, "Root/BG/imgLoad");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/BG/txtDes");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        imgLoad.gameObject.SetActiveExten(false);
        btnSure.gameObject.SetActiveExten(false);
    }

    protected override void OnOpen()
    {
        time = 0;
        // The waiting text is shown as written, while the result texts pass through RefLanguage.
        SetDes(STR_WAIT);
        SetWaitState(true);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private void Update()
    {
        // A visible confirm button means the wait has already ended, by a result or by timeout, so
        // the timer stops counting.
        if (btnSure.gameObject.activeSelf)
        {
            return;
        }

        time += Time.deltaTime;
        // Example: at 60 frames per second deltaTime is about 0.0167, so time reaches 10 after
        // about 600 frames and the wait ends.
        if(time >= WAIT_OUT_TIME)
        {
            time = 0;
            SetWaitState(false);
        }
    }

    protected override void InitMsg()
    {
        Send.RegisterMsg(SendType.PurchaseRestoreResult, OnPurchaseRestoreResult);
        btnSure.onClick.AddListener(OnBtnClick);
    }

    protected override void ClearMsg()
    {
        Send.UnregisterMsg(SendType.PurchaseRestoreResult, OnPurchaseRestoreResult);
        btnSure.onClick.RemoveListener(OnBtnClick);
    }

    private void OnPurchaseRestoreResult(object[] _objs)
    {
        // The first payload element is read as a bool success flag. On failure the two failure
        // lines are joined with a newline.
        string _value = (bool)_objs[0] ? RefLanguage.GetValue(STR_SUCCESS) : 
            RefLanguage.GetValue(STR_FAIL1) + "\n" + RefLanguage.GetValue(STR_FAIL2);
        SetDes(_value);
        SetWaitState(false);
    }

    private void SetWaitState(bool wait)
    {
        imgLoad.gameObject.SetActiveExten(wait);
        btnSure.gameObject.SetActiveExten(!wait);
    }

    private void SetDes(string str)
    {
        txtDes.text = str;
    }

    private void OnBtnClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<RestoreTipWindow>();
    }
}
