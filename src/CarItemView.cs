/*
 * Mirrors one CarInfo in the scene. Each frame it copies the info object's position and rotation
 * and the drift angle, then switches visual layers on or off from the car's state and the global
 * bonuses. Init must run first, to find the child nodes and collect the normal and skin model
 * lists. SetData then binds an info, picks the skin and material, and shows the view; while it is
 * bound, Update drives the spawn animation and toggles the drift trail, click trail, nitro effect
 * and gold model. ClearData unbinds the info, lets go of any trails and hides the object, and its
 * cleared SaveKey lets CarViews reuse the view.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CarItemView : MonoBehaviour
{

    /// <summary>
    /// Copied from the bound CarInfo; CarViews finds a car's view by this key and treats a view
    /// with a cleared key as free.
    /// </summary>
    public string SaveKey { get; private set; } = "";
    public CarState carState;
    /// <summary>
    /// Latches the drift state, so that ShowTrail and ClearTrail each run once per drift and not on
    /// every frame.
    /// </summary>
    private bool AlreadyDrift =false;
    private float DriftTime { get; set; }
    private Transform carRootTR;
    private Transform trailTR;
    private Transform clickTrailTR;
    private Transform nitroTR;
    private Transform normalTR;
    private Transform skinTR;
    List<Transform> normalList = new List<Transform>();
    List<Transform> skinList = new List<Transform>();

    private GameObject skinGO;
    private GameObject vipGO;
    private GameObject shinyTrail;
    private CarTrail carTrail;
    private CarTrail clickTrail;
    private Animator spawnAnim;
    private MeshFilter spawnFilter;
    /// <summary>
    /// SyncPos divides this by the global speed while drifting, so with a speed of 2 DriftTime
    /// becomes 0.25; SetDrift only tests whether the result is positive.
    /// </summary>
    private float trailTime = 0.5f; //单位s
    public CarInfo CurCarInfo { get; private set; } = null;

    /// <summary>
    /// Called once per view before any SetData. The ResetData call inside it ends in
    /// SetGoldCar(false), and the short-circuit there keeps CurCarInfo unread, so this works before
    /// an info is bound.
    /// </summary>
    public void Init()
    {
        spawnAnim = Util.GetChildControl<Animator>(this.gameObject, "spawnAnim");
        spawnFilter = Util.GetChildControl<MeshFilter>(this.gameObject, "spawnAnim");
        vipGO= Util.GetChildControl<Transform>(this.gameObject, "Vip").gameObject;
        trailTR = Util.GetChildControl<Transform>(this.gameObject, "Trail");
        clickTrailTR = Util.GetChildControl<Transform>(this.gameObject, "ClickEffect");
        carRootTR = Util.GetChildControl<Transform>(this.gameObject, "Car");
        shinyTrail= Util.GetChildControl<Transform>(this.gameObject, "Vip/Car_vip/Shine/shinyTrail").gameObject;
        normalTR = Util.GetChildControl<Transform>(this.gameObject, "Car/noraml");
        skinTR = Util.GetChildControl<Transform>(this.gameObject, "Car/skin");
        nitroTR = Util.GetChildControl<Transform>(carRootTR.gameObject, "Nitro");
        spawnAnim.gameObject.SetActive(false);
        ResetData();
        // Every model variant starts hidden, and its position in the list is the skin index that
        // ShowSkin selects later.
        for (int i = 0; i < normalTR.childCount; i++)
        {
            Transform tr = normalTR.GetChild(i);
            tr.gameObject.SetActive(false);
            normalList.Add(tr);
        }
        for (int i = 0; i < skinTR.childCount; i++)
        {
            Transform tr = skinTR.GetChild(i);
            tr.gameObject.SetActive(false);
            skinList.Add(tr);
        }
        nitroTR.gameObject.SetActive(false);
    }

    public void SetData(CarInfo _carInfo)
    {
        CurCarInfo = _carInfo;
        SaveKey = CurCarInfo.SaveKey;
        // SetGoldCar reads CurCarInfo, so it has to come after the assignment above.
        SetGoldCar(CurCarInfo.CurCarType == CarType.Special);
        gameObject.SetActive(true);
        // The skin is chosen before Refresh moves the view to the car's current place.
        SetSkin();
        Refresh();
    }

    public void ClearData(bool isStationChange =false)
    {
        CurCarInfo = null;
        skinGO = null;
        SaveKey = "";
        // Runs after CurCarInfo is nulled; this works because SetGoldCar(false) does not read it.
        ResetData();
        spawnAnim.gameObject.SetActive(false);
        // The trail references are non-null only while a trail is shown, so these checks keep a
        // trail from being cleared twice; isStationChange is passed on to the trails.
        if (carTrail != null)
        {
            ClearTrail(isStationChange);
        }
        if (clickTrail!=null)
        {
            ClearClickTrail(isStationChange);
        }
        transform.position = Vector3.zero;
        gameObject.SetActive(false);
    }

    private void ResetData()
    {
        AlreadyDrift = false;
        SetGoldCar(false);
    }

    public void Refresh()
    {
        SyncPos();
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if (CurCarInfo == null)
            return;
        SyncPos();
        UpdateSpawnAnim();
    }

    private void SyncPos()
    {
        carState = CurCarInfo.CurCarState;
        transform.position = CurCarInfo.carInfoGo.transform.position;
        transform.rotation = CurCarInfo.carInfoGo.transform.rotation;
        // Only the child car root is turned, about its local Y axis, so the drift angle swings the
        // model while the view itself follows the path transform.
        carRootTR.transform.localEulerAngles =new Vector3(0,CurCarInfo.DriftAngle) ;
        if (CurCarInfo.CurCarState==CarState.Drift)
        {
            // With the 0.5 base time and a global speed of 2, this gives 0.25.
            DriftTime = trailTime / Singleton<CarMgr>.Instance.GetGlobalSpeed(Singleton<WorldMgr>.Instance.WorldID);
        }
        else
        {
            DriftTime = 0;
        }
        if (nitroTR != null)
        {
            // Nitro shows during a global double-speed bonus once GetMoveProgress reaches 0.01;
            // otherwise it shows only while SpeedUpTime is positive.
            if (Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.DoubleSpeed)&&CurCarInfo.GetMoveProgress()>=0.01f)
            {
                // A TrailRenderer keeps its old points while hidden, so they are cleared when it
                // is switched back on; this avoids a streak drawn from where the car was last
                // time.
                if (!nitroTR.gameObject.activeSelf)
                {
                    for (int i = 0; i < nitroTR.childCount; i++)
                    {
                        nitroTR.GetChild(i).GetComponent<TrailRenderer>().Clear();
                    }
                }
                nitroTR.gameObject.SetActive(true);
            }else
            {
                nitroTR.gameObject.SetActive(CurCarInfo.SpeedUpTime>0);
            }
        }
        SetDrift();
        CheckClickTrail();
        if (carTrail != null)
        {
            carTrail.SetTrailTime(CurCarInfo.GetCarSpeed());
        }
        if (clickTrail != null)
        {
            clickTrail.SetTrailTime(CurCarInfo.GetCarSpeed());
        }
        // Runs every frame, so the gold model appears for special cars or during a double-gold
        // bonus and goes away when the bonus ends.
        SetGoldCar(Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.DoubleGold)||CurCarInfo.CurCarType== CarType.Special);
    }

    /// <summary>
    /// A progress in (0,1] seeks the "spawn" clip to that normalized time on every frame, so the
    /// clip follows CarInfo and not its own clock. For example, 0.5 holds it halfway. A value of 0
    /// or less, or above 1, hides it.
    /// </summary>
    private void UpdateSpawnAnim()
    {
        float playProgress = CurCarInfo.GetSpawnAnimProgress();
        if (playProgress<=1)
        {
            if (playProgress <= 0)
            {
                spawnAnim.gameObject.SetActive(false);
            }
            else
            {
                if (!spawnAnim.gameObject.activeSelf)
                {
                    // The mesh is copied only on the frame the animator is switched on; it comes
                    // from the current skin's SpawnMeshProxy, so the spawn effect takes the car's
                    // shape.
                    if (skinGO != null)
                    {
                       spawnFilter.mesh= skinGO.GetComponent<SpawnMeshProxy>().CurMeshFilter.mesh;
                    }
                    spawnAnim.gameObject.SetActive(true);
                }
                spawnAnim.Play("spawn", -1, playProgress);
            }
        }else
        {
            spawnAnim.gameObject.SetActive(false);
        }
    }

    private void SetDrift()
    {
        if (DriftTime > 0)
        {
            if (!AlreadyDrift)
            {
                AlreadyDrift = true;
                ShowTrail();
            }
        }
        else
        {
            if (AlreadyDrift)
            {
                AlreadyDrift = false;
                ClearTrail();
            }
        }
    }

    /// <summary>
    /// The click trail exists only while PlayerMgr reports the click speed-up, and the null checks
    /// make showing and clearing happen only at the transitions.
    /// </summary>
    private void CheckClickTrail()
    {
        if (Singleton<PlayerMgr>.Instance.IsClickRightSpeedUp())
        {
            if (clickTrail==null)
            {
                ShowClickTrail();
            }
        }else
        {
            if (clickTrail != null)
            {
                ClearClickTrail();
            }
        }
    }

    /// <summary>
    /// The pooled trail is parented under trailTR, and holding the reference marks the trail as
    /// shown for SetDrift and ClearData.
    /// </summary>
    private void ShowTrail()
    {
        carTrail = Singleton<ObjectPool>.Instance.Get("Car", "Trail", trailTR, true).GetComponent<CarTrail>();
        carTrail.ShowTrail();
    }

    private void ShowClickTrail()
    {
        clickTrail = Singleton<ObjectPool>.Instance.Get("Car", "ClickTrail", clickTrailTR, true).GetComponent<CarTrail>();
        clickTrail.ShowTrail();
    }

    /// <summary>
    /// Dropping the reference makes the next drift fetch a new trail from the pool.
    /// </summary>
    private void ClearTrail(bool isStationChange = false)
    {
        carTrail.ClearTrail(isStationChange);
        carTrail = null;
    }
    private void ClearClickTrail(bool isStationChange = false)
    {
        clickTrail.ClearTrail(isStationChange);
        clickTrail = null;
    }

    private void SetSkin()
    {
        int skinIndex = 0;
        // A new-skin car uses the skin list with NewSkinInfo.SkinIndex and hides the normal group;
        // any other car uses the normal list with SkinIndex.
        if (CurCarInfo.IsNewSkin)
        {
            skinIndex = CurCarInfo.NewSkinInfo.SkinIndex;
            skinTR.gameObject.SetActive(true);
            normalTR.gameObject.SetActive(false);
            ShowSkin(skinIndex, skinList);
            // IsShowNewEffect is reset after the particle is created, so later SetData calls for
            // the same info don't play it again.
            if (CurCarInfo.IsShowNewEffect&&CurCarInfo.IsSpawn)
            {
                Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.NewSkin, this.transform, Vector3.zero);
                CurCarInfo.IsShowNewEffect = false;
            }
        }
        else
        {
            skinIndex = CurCarInfo.SkinIndex;
            skinTR.gameObject.SetActive(false);
            normalTR.gameObject.SetActive(true);
            ShowSkin(skinIndex, normalList);
        }
        // Must follow ShowSkin, because SetTransparentMat works on the skinGO that ShowSkin has
        // just set.
        if (CurCarInfo.IsTransparent)
        {
            SetTransparentMat(true) ;
        }else
        {
            SetTransparentMat(false);
        }
    }

    /// <summary>
    /// An index at or past the end logs an error and falls back to 0. With an empty list nothing is
    /// shown and skinGO stays as it was.
    /// </summary>
    private void ShowSkin(int skinIndex,List<Transform> list)
    {
        if (skinIndex >= list.Count)
        {
            Debug.LogErrorFormat("Car skin index : {0} out of range", skinIndex);
            skinIndex = 0;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (i == skinIndex)
            {
                skinGO = list[i].gameObject;
                skinGO.SetActive(true);
            }
            else
            {
                list[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The gold model and the normal car root are shown one at a time. The shine trail also needs
    /// GetMoveProgress of at least 0.01, and the &amp;&amp; keeps CurCarInfo unread when isDouble
    /// is false.
    /// </summary>
    private void SetGoldCar(bool isDouble)
    {
        vipGO.gameObject.SetActive(isDouble);
        carRootTR.gameObject.SetActive(!isDouble);
        if (isDouble&&CurCarInfo.GetMoveProgress()>=0.01f)
        {
            shinyTrail.SetActive(true);
        }
        else
        {
            shinyTrail.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps the material on the MeshRenderer of the selected skin's first child, using the two
    /// materials loaded by CarViews.Init. It does nothing until a skin has been chosen.
    /// </summary>
    public void SetTransparentMat(bool isTransparent)
    {
        if(skinGO == null)
        {
            return;
        }
        skinGO.transform.GetChild(0).GetComponent<MeshRenderer>().material = isTransparent ? Singleton<CarViews>.Instance.matTransparent : Singleton<CarViews>.Instance.matOpacity;
    }
}
