/*
 * Binds one SkinInfo to its pair of scene objects, a car model and a level label, and keeps their
 * visibility, texts and HB effect in step with that skin. The constructor hides both objects.
 * SetData then shows them only if the skin is unlocked, and later Refresh calls replay the label's
 * "Show" animation.
 */
using TMPro;
using UnityEngine;

public class SkinItemView
{
    private SkinInfo skinInfo;
    public SkinInfo CurSkinInfo { get { return skinInfo; } }
    private readonly GameObject carGO;
    public GameObject CarGO { get { return carGO; } }
    private GameObject fxHB;
    private GameObject levelGO;
    private TextMeshPro txtLevel;
    private TextMeshPro txtDes;
    private Animator animatorLevel;

    public SkinItemView(GameObject _carGO, GameObject _levelGO)
    {
        carGO = _carGO;
        levelGO = _levelGO;
        animatorLevel = levelGO.GetComponent<Animator>();
        txtLevel = Util.GetChildControl<TextMeshPro>(levelGO, "txtRoot/level");
        txtDes = Util.GetChildControl<TextMeshPro>(levelGO, "txtRoot/des");
        fxHB = Util.GetChildControl<Transform>(levelGO, "HBCarFx").gameObject;
        
        carGO.SetActive(false);
        levelGO.SetActive(false);
    }

    public void SetData(SkinInfo _skinInfo)
    {
        skinInfo = _skinInfo;
        // The animation is skipped so the initial fill does not play "Show" for every skin that is
        // already unlocked.
        Refresh(true);
    }

    public void ClearData()
    {
        skinInfo = null;
        carGO.gameObject.SetActive(false);
        levelGO.gameObject.SetActive(false);
    }

    public void Refresh(bool isSkipAnim = false)
    {
        if (skinInfo == null)
        {
            Debug.LogError("SkinInfo is null!");
            return;
        }    
        if (!skinInfo.IsUnlock())
        {
            carGO.SetActive(false);
            levelGO.SetActive(false);
            return;
        }
        // Only levelGO is checked because every SetActive call in this class switches both objects
        // together.
        if (!levelGO.gameObject.activeSelf)
        {
            carGO.SetActive(true);
            levelGO.SetActive(true);
        }
        if (!isSkipAnim)
        {
            animatorLevel.SetTrigger("Show");
        }
        txtLevel.text = skinInfo.GetLevelDes();
        txtDes.text = skinInfo.GetFactorDes();

        RefreshHB();
    }

    public void RefreshHB()
    {
        // The effect stays visible while the skin's HB reward is unclaimed, and it is hidden when
        // no skin is attached.
        fxHB.gameObject.SetActive(CurSkinInfo != null && CurSkinInfo.FirstHB);
    }
}
