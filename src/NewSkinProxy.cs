/*
 * Drives a button that shows the countdown to the next new car skin and, when clicked, leaves the
 * main window for the skin window. OnOpen draws the label once and then redraws it on every
 * skin-time message; OnClose removes the click listener and message handler added there.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewSkinProxy : MonoBehaviour
{
    private Button btnNewCar = null;
    private Text txtTime = null;

    public void Init()
    {
        btnNewCar = this.gameObject.GetComponent<Button>();
        txtTime = Util.GetChildControl<Text>(this.gameObject, "txtTime");
    }

    public void OnOpen()
    {
        Refresh();
        btnNewCar.onClick.AddListener(OnBtnNewCarClick);
        Send.RegisterMsg(SendType.GetNewSkinTimeChange, OnGetNewSkinTimeChange);
    }

    public void OnClose()
    {
        btnNewCar.onClick.RemoveListener(OnBtnNewCarClick);
        Send.UnregisterMsg(SendType.GetNewSkinTimeChange, OnGetNewSkinTimeChange);
    }

    private void OnGetNewSkinTimeChange(params object[] _objs)
    {
        Refresh();
    }

    private void OnBtnNewCarClick()
    {
        Send.SendMsg(SendType.OnBtnNewCarClick);
        // The click message is sent before the main window closes, and the open-new-skin message
        // only after the skin window has been opened.
        Singleton<WindowMgr>.Instance.CloseWindow<MainWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<SkinWindow>();
        Send.SendMsg(SendType.OpenNewSkin);
    }

    private void Refresh()
    {
        string getNewCar = RefLanguage.GetValue("Get New Car");
        string times = ToolMgr.Format3LengthTime(Singleton<SkinMgr>.Instance.GetNewTime) + "\n" + getNewCar;
        // When the skin is ready only the localized caption is shown; otherwise the formatted
        // remaining time sits on a line above it.
        txtTime.text = Singleton<SkinMgr>.Instance.IsNewSkinReady() ? getNewCar : times;
    }
}
