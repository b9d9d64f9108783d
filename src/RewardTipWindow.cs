/*
 * Shows a reward icon with a localized description; the confirm button closes the window. The
 * caller supplies the sprite name, language key and icon scale through SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardTipWindow : BaseWindowWrapper<RewardTipWindow>
{
    private Button btnSure;
    private Image imgIcon;
    private Text txtDes;
    
    protected override void InitCtrl()
    {
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/content/txtDes");
    }

    protected override void OnOpen()
    {
        
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }

    private void OnBtnSureClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<RewardTipWindow>();
    }

    public void SetData(string spName, string des, float scale)
    {
        ToolMgr.SetSprite(imgIcon, spName);
        txtDes.text = RefLanguage.GetValue(des);
        // The image is first sized to its sprite's native size, then scaled evenly. For example,
        // scale 0.5 shows a 200×100 sprite at 100×50.
        imgIcon.SetNativeSize();
        imgIcon.transform.localScale = Vector3.one * scale;
    }
}
