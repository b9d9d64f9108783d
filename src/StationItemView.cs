/*
 * Drives one station row in a list: it caches the row's child widgets and button sprites once,
 * then shows whichever WorldInfo it is given. SetData loads the station icon, shows the row and
 * calls Refresh. Refresh picks one of four layouts from the station's State. ClearData hides the
 * row for reuse. Both buttons pass the click straight to the WorldInfo, so the row changes only
 * when Refresh is called again.
 */
using UnityEngine;
using UnityEngine.UI;

public class StationItemView
{
    private Image imgIcon;
    private Image imgUnlock;
    private Image imgChoose;
    private Image imgFill;
    
    private Text txtDes;
    private Text txtValue;
    private Text txtCost;
    private Text txtLocked;
    private Text txtFill;

    private Button btnUnlock;
    private Button btnChoose;

    private GameObject itemGO;
    private GameObject lockGO;
    private GameObject unlockGO;

    /// <summary>
    /// Null after ClearData; Refresh and both click handlers read it, so they are only meaningful
    /// after a SetData with a non-null value.
    /// </summary>
    private WorldInfo stationInfo;
    private Sprite spUnlock;
    private Sprite spLock;
    /// <summary>
    /// Station icon loaded in SetData and reused by every Refresh, so a refresh does not load the
    /// sprite again.
    /// </summary>
    private Sprite spStationUnlock;

    /// <summary>
    /// Hex strings passed to ToolMgr.HexToColor to tint btnChoose: strUnlock for the three unlocked
    /// states, strLock for the locked one.
    /// </summary>
    private string strUnlock = "C3EEFFFF";
    private string strLock = "E5E5E5FF";

    public StationItemView(GameObject _itemGo)
    {
        itemGO= _itemGo;
        btnChoose = itemGO.GetComponent<Button>();
        imgIcon = Util.GetChildControl<Image>(itemGO, "imgIcon");
        imgFill = Util.GetChildControl<Image>(itemGO, "lock/imgProgress/imgFill");
        // The same child as btnUnlock, so the sprite shown here is the unlock button's own face.
        imgUnlock = Util.GetChildControl<Image>(itemGO, "unlock/btnUnlock");
        imgChoose = Util.GetChildControl<Image>(itemGO, "unlock/imgChoose");

        txtDes = Util.GetChildControl<Text>(itemGO, "unlock/txtDes");
        txtCost = Util.GetChildControl<Text>(itemGO, "unlock/txtCost");
        txtValue = Util.GetChildControl<Text>(itemGO, "unlock/txtValue");
        txtLocked = Util.GetChildControl<Text>(itemGO, "lock/imgLock/Locked");
        txtFill = Util.GetChildControl<Text>(itemGO, "lock/imgProgress/txtProgress");

        btnUnlock = Util.GetChildControl<Button>(itemGO, "unlock/btnUnlock");
        lockGO = Util.GetChildControl<RectTransform>(itemGO, "lock").gameObject;
        unlockGO = Util.GetChildControl<RectTransform>(itemGO, "unlock").gameObject;

        // Loaded once per row; Refresh swaps imgUnlock between these two sprites by CanUnlock.
        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnUnlock");
        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnLock");

        btnUnlock.onClick.AddListener(OnBtnUnlockClick);
        btnChoose.onClick.AddListener(OnBtnChooseClick);
    }

    public void SetData(WorldInfo _stationInfo)
    {
        stationInfo = _stationInfo;
        // On null the row only logs and keeps whatever visibility it had before; Refresh is not
        // reached.
        if (stationInfo == null)
        {
            Debug.LogErrorFormat("set stationInfo is null!");
            return;
        }
        spStationUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", stationInfo.GetIconName(false));
        // Resets the unlock sprite before Refresh, which may replace it with spLock in the
        // CanUnlock branch.
        imgUnlock.sprite = spUnlock;
        itemGO.SetActive(true);
        Refresh();
    }

    public void ClearData()
    {
        stationInfo = null;
        itemGO.SetActive(false);
    }

    public void Refresh()
    {
        imgIcon.sprite = spStationUnlock;
        txtDes.text = stationInfo.GetWorldName();
        txtValue.text = stationInfo.GetWorldEarnValue();
 
        // InUse shows the chosen marker and disables btnChoose, so the current station cannot be
        // picked again.
        if (stationInfo.State == StationState.InUse)
        {
            btnUnlock.gameObject.SetActive(false);
            imgChoose.gameObject.SetActive(true);
            lockGO.SetActive(false);
            unlockGO.SetActive(true);
            btnChoose.enabled = false;
            txtCost.gameObject.SetActive(false);

            btnChoose.image.color = ToolMgr.HexToColor(strUnlock);
        }       
        else if(stationInfo.State == StationState.Unlock)
        {
            btnUnlock.gameObject.SetActive(false);
            imgChoose.gameObject.SetActive(false);
            lockGO.SetActive(false);
            unlockGO.SetActive(true);
            btnChoose.enabled = true;
            txtCost.gameObject.SetActive(false);

            btnChoose.image.color = ToolMgr.HexToColor(strUnlock);
        }
        else if(stationInfo.State == StationState.CanUnlock)
        {
            btnUnlock.enabled = stationInfo.CanUnlock();
            lockGO.SetActive(false);
            unlockGO.SetActive(true);
            imgChoose.gameObject.SetActive(false);

            txtCost.text = stationInfo.GetCostDes();
            txtCost.gameObject.SetActive(true);

            imgUnlock.sprite = stationInfo.CanUnlock() ? spUnlock : spLock;

            btnChoose.image.color = ToolMgr.HexToColor(strUnlock);
        }
        else
        {
            btnUnlock.enabled = stationInfo.CanUnlock();
            txtFill.text = string.Format("{0}", stationInfo.GetUnlockProgressDes());
            txtLocked.text = string.Format("{0} {1}", RefLanguage.GetValue("LV"), stationInfo.GetUnlockLevel());
            // Image.fillAmount is clamped by Unity to 0..1, so GetUnlockProgress is expected to be
            // a fraction.
            imgFill.fillAmount = stationInfo.GetUnlockProgress();

            btnChoose.image.color = ToolMgr.HexToColor(strLock);
            lockGO.SetActive(true);
            unlockGO.SetActive(false);
        }
    }

    private void OnBtnUnlockClick()
    {
        stationInfo.TryUnlock();
    }

    private void OnBtnChooseClick()
    {
        stationInfo.TryChoose();
    }
}
