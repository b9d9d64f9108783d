/*
 * Shows the vibration setting held by SettingsMgr as a switch with an icon, a coloured track, a
 * knob and a localized label, and toggles it on click. Awake caches the child controls by path, so
 * they must exist under this object. Enabling redraws the switch at once from the stored setting
 * and subscribes the click handler, which disabling removes so that re-enabling adds no duplicate
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VibrateProxy : MonoBehaviour
{
    private Button btnVibrate;

    private Image imgVibrate;  //震动按钮图标
    private string OnName = "vibrateOn";
    private string OffName = "vibrateOff";

    private Image imgChoose; //开关按钮
    private Image imgPoint; //开关按钮小球
    private string colorOn = "3CCF3CFF";
    private string colorOff = "B8D8E4FF";

    private Text txtDes; //文本提示
    private string BtnName = "Vibrate";

    private Tweener pointTW;
    private const float MOVE_POINT_X = 20f;  //开关按钮小球移动距离
    private const float ANIM_TIME = 0.25f; //动画时间

    // Use this for initialization
    void Awake()
    {
        btnVibrate = transform.GetComponent<Button>();
        imgVibrate = Util.GetChildControl<Image>(this.gameObject, "imgIcon");
        imgChoose = Util.GetChildControl<Image>(this.gameObject, "imgChoose");
        imgPoint = Util.GetChildControl<Image>(this.gameObject, "imgChoose/imgPoint");
        txtDes = Util.GetChildControl<Text>(this.gameObject, "txtDes");
    }

    void OnEnable()
    {
        Refresh(true);
        btnVibrate.onClick.AddListener(OnBtnVibrateClick);
    }

    void OnDisable()
    {
        btnVibrate.onClick.RemoveListener(OnBtnVibrateClick);
    }

    /// <summary>
    /// 点击震动按钮
    /// </summary>
    private void OnBtnVibrateClick()
    {
        if (Singleton<SettingsMgr>.Instance.OpenVibrate)
        {
            Singleton<SettingsMgr>.Instance.OpenVibrate = false;
            ToolMgr.SetSprite(imgVibrate, OffName, "UI", false);
        }
        else
        {
            Singleton<SettingsMgr>.Instance.OpenVibrate = true;
            ToolMgr.SetSprite(imgVibrate, OnName, "UI", false);
        }

        // Redraws after the setting has flipped; passing false animates the knob instead of
        // snapping it.
        Refresh(false);
    }


    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="isSkipAnim">是否跳过动画</param>
    private void Refresh(bool isSkipAnim)
    {
        bool isOn = Singleton<SettingsMgr>.Instance.OpenVibrate;

        string des = isOn ? "ON" : "OFF";
        txtDes.text = string.Format("{0}: {1}", RefLanguage.GetValue(BtnName), RefLanguage.GetValue(des));

        string spriteName = isOn ? OnName : OffName;
        ToolMgr.SetSprite(imgVibrate, spriteName, "UI", false);

        imgChoose.color = isOn ? ToolMgr.HexToColor(colorOn) : ToolMgr.HexToColor(colorOff);

        // On puts the knob at x = -20 and off puts it at x = +20, relative to its anchor.
        float MoveX = isOn ? -MOVE_POINT_X : MOVE_POINT_X;

        if (pointTW != null)
        {
            // Stops a running tween without completing it, so a quick second click starts the new
            // tween from the knob's current position.
            pointTW.Kill(false);
        }

        if (!isSkipAnim)
        {
            pointTW = imgPoint.rectTransform.DOAnchorPosX(MoveX, ANIM_TIME).SetEase(Ease.InQuart);
        }
        else
        {
            // Snaps only x and keeps the current y.
            imgPoint.rectTransform.anchoredPosition = new Vector2(MoveX, imgPoint.rectTransform.anchoredPosition.y);
        }
    }
}
