/*
 * Acts as an on/off toggle for the music setting kept in SettingsMgr.OpenMusic. Awake finds the
 * button and its child visuals. OnEnable snaps the visuals to the stored value without animation
 * and subscribes the click handler, and OnDisable removes it. Each click flips the setting,
 * redraws with an animated knob and plays the click sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SoundProxy :MonoBehaviour
{
    #region 参数

    // Button
    private Button btnSound;
    // Image
    private Image imgSound;
    private Image imgChoose;
    private Image imgPoint;
    // Text
    private Text txtDes;

    /// <summary>
    /// Sprite names, hex colors and the language key used for the two states; the label is built
    /// from the translated button name, a colon and the translated ON or OFF.
    /// </summary>
    private string OnName = "soundOn";
    private string OffName = "soundOff";
    private string colorOn = "3CCF3CFF";
    private string colorOff = "B8D8E4FF";
    private string BtnName = "Sound";

    private Tweener pointTW;
    private const float MOVE_POINT_X = 20;
    private const float ANIM_TIME = 0.25f;

    #endregion

    #region 生命周期
    private void Awake()
    {
        btnSound = transform.GetComponent<Button>();
        imgSound = Util.GetChildControl<Image>(gameObject, "imgIcon");
        imgChoose = Util.GetChildControl<Image>(gameObject, "imgChoose");
        imgPoint = Util.GetChildControl<Image>(gameObject, "imgChoose/imgPoint");
        txtDes = Util.GetChildControl<Text>(gameObject, "txtDes");
    }
    
    private void OnEnable()
    {
        Refresh(true);
        btnSound.onClick.AddListener(OnBtnSoundClick);
    }

    private void OnDisable()
    {
        btnSound.onClick.RemoveListener(OnBtnSoundClick);
    }
    #endregion

    #region 响应事件
    // 音乐按钮点击
    private void OnBtnSoundClick()
    {
        // The setting is flipped before Refresh reads it back, so the visuals follow the new
        // value.
        if (Singleton<SettingsMgr>.Instance.OpenMusic)
        {
            Singleton<SettingsMgr>.Instance.OpenMusic = false;
        }
        else
        {
            Singleton<SettingsMgr>.Instance.OpenMusic = true;
        }
        Refresh(false);
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
    }
    #endregion

    #region 业务逻辑

    private void Refresh(bool isSkipAnim)
    {
        bool isOpen = Singleton<SettingsMgr>.Instance.OpenMusic;
        string onOff = isOpen ? "ON" : "OFF";
        txtDes.text = $"{RefLanguage.GetValue(BtnName)}: {RefLanguage.GetValue(onOff)}";
        
        string spriteName = isOpen ? OnName : OffName;
        ToolMgr.SetSprite(imgSound, spriteName);
        imgChoose.color = isOpen ? ToolMgr.HexToColor(colorOn) : ToolMgr.HexToColor(colorOff);

        // On places the knob at X -20 and off at X +20. Any running knob tween is killed first, so
        // a quick second click does not end on the old side.
        float posX = isOpen ? - MOVE_POINT_X : MOVE_POINT_X;
        if (pointTW != null)
        {
            pointTW.Kill();
        }

        if (!isSkipAnim)
        {
            pointTW = imgPoint.rectTransform.DOAnchorPosX(posX, ANIM_TIME).SetEase(Ease.InQuart);
        }
        else
        {
            // The snap path sets only X, keeping the knob's current Y.
            imgPoint.rectTransform.anchoredPosition = new Vector2(posX, imgPoint.rectTransform.anchoredPosition.y);
        }
    }
    #endregion
}
