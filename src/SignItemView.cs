/*
 * Drives one day cell of a sign-in list. The constructor looks up the cell's child images and
 * texts once. SetData lays out the cell from a SignInfo's reference data and shows it. Refresh
 * updates only the parts that depend on sign state, and ClearData hides the cell so it can be
 * reused. SetData must run before Refresh or IsCanSigned, because both read signInfo without a
 * null check. A level-2 day is drawn wider and shifted right, and a diamond reward gets a smaller
 * icon and a visible count.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignItemView
{
    #region 参数

    //ItemGO
    private GameObject itemGO;
    //SignedGO
    private Image imgSigned;
    //ImgTitle
    private Image imgTitle;
    //ImgIcon
    private Image imgIcon;
    //imgLight
    private Image imgLight;
    //TxtDay
    private Text txtDay;
    //TxtCount
    private Text txtCount;
    //当前构建SignInfo
    private SignInfo signInfo;
    // 特殊天数ID
    private const int HIGHER_LEVEL = 2;
    // 特殊天数位置偏移
    private const float HIGHER_POS_X = 62.5f;
    // 正常尺寸
    private const float SIZE_NORMAL_X = 110f;
    // 特殊尺寸
    private const float SIZE_HIGHER_X = 236.6f;

    //颜色值 普通
    private const string TITLE_COLOR_NORMAL = "FBB104FF";
    //颜色值 当天
    private const string TITLE_COLOR_CURRENT = "FB7604FF";
    #endregion

    public SignInfo CurSignInfo => signInfo;

    /// <summary>
    /// With a null GameObject the error is logged and every control stays null, so this view cannot
    /// be used afterwards.
    /// </summary>
    public SignItemView(GameObject _itemGO)
    {
        itemGO = _itemGO;
        if (itemGO == null)
        {
            Debug.LogError("ItemGO is null!");
            return;
        }
        // Paths are relative to the item root; the signed mark, icon, light and both texts all sit
        // under imgTitle, so moving imgTitle moves them too.
        imgSigned = Util.GetChildControl<Image>(itemGO, "imgTitle/imgSigned");
        imgTitle = Util.GetChildControl<Image>(itemGO, "imgTitle");
        imgIcon = Util.GetChildControl<Image>(itemGO, "imgTitle/imgIcon");
        imgLight = Util.GetChildControl<Image>(itemGO, "imgTitle/imgBG/imgLight");
        txtDay = Util.GetChildControl<Text>(itemGO, "imgTitle/txtDay");
        txtCount = Util.GetChildControl<Text>(itemGO, "imgTitle/txtCount");
    }

    //设置数据
    public void SetData(SignInfo _signInfo)
    {
        signInfo = _signInfo;
        // The argument is stored before the check, so a null argument also drops the previous
        // info; the cell's visibility is left as it was.
        if (signInfo == null)
        {
            Debug.LogError("SignInfo is null!");
            return;
        }

        bool isHigher = signInfo.refSign.Level == HIGHER_LEVEL;

        // 如果是钻石类型，需要特殊处理
        if (signInfo.refSign.SignType == SignType.Diamond)
        {
            // Diamond icons sit at Y -15 for a level-2 day and at Y -4 otherwise, both sized 63.05
            // by 53.078; every other reward type sits at Y -15.5, sized 108.18 by 91.07.
            Util.SetRectPosY(imgIcon.rectTransform, isHigher ? -15 : -4);
            imgIcon.rectTransform.sizeDelta = new Vector2(63.05f, 53.078f);
        }
        else
        {
            Util.SetRectPosY(imgIcon.rectTransform, -15.5f);
            imgIcon.rectTransform.sizeDelta = new Vector2(108.18f, 91.07f);
        }

        // 对特殊天数设置位置
        float posX = isHigher ? HIGHER_POS_X : 0;
        // Example: a level-2 day puts imgTitle at X 62.5 with width 236.6; any other level uses X
        // 0 and width 110, and the height is kept as it was.
        Util.SetRectPosX(imgTitle.rectTransform, posX);

        // 图片
        ToolMgr.SetSprite(imgIcon, signInfo.refSign.IconName);

        // 天数
        // 不同天数的尺寸不一样
        float sizeX = signInfo.refSign.Level == HIGHER_LEVEL ? SIZE_HIGHER_X : SIZE_NORMAL_X;
        // The light behind the icon shows only for level-2 days.
        Util.SetActiveExten(imgLight.gameObject, isHigher);
        imgTitle.rectTransform.sizeDelta = new Vector2(sizeX, imgTitle.rectTransform.sizeDelta.y);

        // 数量
        txtCount.text = signInfo.refSign.RewardNum.ToString();

        // 天数文本
        txtDay.text = string.Format(RefLanguage.GetValue("Day {0}"), signInfo.refSign.DayID);

        // The state-dependent color and markers are set before the cell becomes visible.
        Refresh();
        itemGO.SetActive(true);
    }

    //清除数据 删除时候调用
    public void ClearData()
    {
        // After this call, Refresh and IsCanSigned need a new SetData first, since signInfo is
        // null.
        signInfo = null;
        itemGO.SetActive(false);
    }

    //刷新
    public void Refresh()
    {
        // 颜色
        Color color = signInfo.signState == SignState.CanSign ? ToolMgr.HexToColor(TITLE_COLOR_CURRENT) : ToolMgr.HexToColor(TITLE_COLOR_NORMAL);
        // A CanSign day gets the current-day title color; Signed and every other state get the
        // normal color.
        imgTitle.color = color;

        // 非钻石类型隐藏数量，钻石类型已经签到则隐藏
        if (signInfo.refSign.SignType != SignType.Diamond)
        {
            // The count is hidden for every non-diamond reward; for diamonds it is hidden only
            // once the day is Signed, and the signed mark shows only in that state.
            Util.SetActiveExten(txtCount.gameObject, false);
        }
        else
        {
            Util.SetActiveExten(txtCount.gameObject, signInfo.signState != SignState.Signed);
        }
        imgSigned.gameObject.SetActive(signInfo.signState == SignState.Signed);
    }

    //是否可签到,确认是不是今天的，防止ScrollView刷新
    public bool IsCanSigned()
    {
        // Reads the state stored by the last SetData; nothing is fetched again here.
        return signInfo.signState == SignState.CanSign;
    }
}
