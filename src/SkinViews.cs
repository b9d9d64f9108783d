/*
 * Presents the skin collection scene: it makes one SkinItemView per SkinInfo from the matching
 * children of CarRoot and LevelRoot, lets the player drag the skin camera within fixed bounds, and
 * lets a tap on a car start its HB reward. Whenever a skin's level changes it plays a delivery
 * chain of DOTween tweens that share moveTW, putTW, curItemView and showCarGO. In that chain the
 * camera turns to the target car, a helicopter flies in a copy and lowers it, the real item is
 * refreshed and the copy destroyed, and then the helicopter leaves and the camera turns back.
 * CanMove blocks dragging from the start of a delivery until one second after the helicopter turns
 * away.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinViews : SingletonMonoBehavior<SkinViews>
{
    private List<SkinItemView> itemViewList = new List<SkinItemView>();
    private Transform carRootTR;
    private Transform levelRootTR;
    private Transform skinCameraTR;
    private Transform HelicopterTR;
    private Transform spawnPos;
    private GameObject showCarGO;
    private GameObject targetCarGO;
    private SkinItemView curItemView;
    private Animator spawnAnim;
    private MeshFilter spawnMF;

    private float rotateTime = 0.5f;
    private float putDownTime = 0.5f;
    private float flyTime = 2.5f;

    /// <summary>
    /// These are drag bounds on the camera's local position: x stays within [LIMIT_POS_RIGHT,
    /// LIMIT_POS_LEFT] and y within [LIMIT_POS_UP, LIMIT_POS_DOWN].
    /// </summary>
    private const float LIMIT_POS_DOWN = 6;
    private const float HELICOPTER_HEIGHT = 0.45f;
    private const float HIDE_POS_Z = -17;
    private const float LIMIT_POS_LEFT = 19.75f;
    private const float LIMIT_POS_RIGHT = 18.6f;
    private const float LIMIT_POS_UP = 5;

    private bool CanMove = true;

    private Vector3 startPos = new Vector3(19.08f,5.41f,-8.96f);
    private Vector3 localPos;
    private Vector3 originCameraPos = new Vector3(35.116f, 136.9f, 0);
    private Camera skinCamera;

    public void Init()
    {
        InitData();
        InitMsg();
    }
    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {

    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.SkinCtrlUp, OnSkinCtrlUp);
        Send.RegisterMsg(SendType.SkinCtrlDown, OnSkinCtrlDown);
        Send.RegisterMsg(SendType.NewSkinChange, OnNewSkinChange);
        Send.RegisterMsg(SendType.MoveSkinCamera, OnMoveSkinCamera);
        Send.RegisterMsg(SendType.RefreshCarHB, RefreshCarHB);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.SkinCtrlUp, OnSkinCtrlUp);
        Send.UnregisterMsg(SendType.SkinCtrlDown, OnSkinCtrlDown);
        Send.UnregisterMsg(SendType.NewSkinChange, OnNewSkinChange);
        Send.UnregisterMsg(SendType.MoveSkinCamera, OnMoveSkinCamera);
        Send.UnregisterMsg(SendType.RefreshCarHB, RefreshCarHB);
    }

    private void OnSkinCtrlUp(object[] _objs)
    {
        Vector2 vec = (Vector2)_objs[0];

        // The drag is re-based on the camera's current position before the tap is tested for a
        // car.
        localPos = skinCameraTR.localPosition;
        CheckHB(RayToClickGold(vec));    
    }

    private void OnSkinCtrlDown(object[] _objs)
    {
        localPos = skinCameraTR.localPosition;
    }

    private void OnMoveSkinCamera(object[] _objs)
    {
        if (!CanMove) return;

        Vector2 moveVec = (Vector2)_objs[0];

        // The drag vector is an offset from the position captured on touch down, not an increment,
        // and horizontal drag also lowers y by half its amount. For example, base (19, 5.5) with
        // drag (1, 0) gives x 20, clamped to 19.75, and y 5.0, which stays at 5.
        var posX = localPos.x + moveVec.x;
        var posY = localPos.y - moveVec.y - moveVec.x * 0.5f;

        posX = posX < LIMIT_POS_RIGHT ? LIMIT_POS_RIGHT : posX > LIMIT_POS_LEFT ? LIMIT_POS_LEFT : posX;
        posY = posY < LIMIT_POS_UP ? LIMIT_POS_UP : posY > LIMIT_POS_DOWN ? LIMIT_POS_DOWN : posY;

        var pos = new Vector3(posX, posY, skinCameraTR.localPosition.z);
        skinCameraTR.DOLocalMove(pos, 0.25f);
    }

    private void OnNewSkinChange(object[] _objs)
    {
        SkinInfo skinInfo = (SkinInfo)_objs[0];
        ShowHelicopter(skinInfo);
    }

    private void RefreshCarHB(object[] _objs)
    {
        for(int i = 0; i < itemViewList.Count; i++)
        {
            itemViewList[i].RefreshHB();
        }
    }
    private void InitData()
    {
        spawnAnim = Util.GetChildControl<Animator>(gameObject, "spawnAnim");
        spawnMF = Util.GetChildControl<MeshFilter>(gameObject, "spawnAnim");
        carRootTR = Util.GetChildControl<Transform>(gameObject, "CarRoot");
        levelRootTR = Util.GetChildControl<Transform>(gameObject, "LevelRoot");
        skinCameraTR = Util.GetChildControl<Transform>(gameObject, "SkinCamera");
        HelicopterTR = Util.GetChildControl<Transform>(gameObject, "Helicopter");
        spawnPos = Util.GetChildControl<Transform>(gameObject, "Helicopter/spawnPos");
        skinCamera = Util.GetChildControl<Camera>(gameObject, "SkinCamera");
        HelicopterTR.gameObject.SetActive(false);
        // This reads SkinMgr's list, so SkinMgr.Init must have filled it first; with an empty list
        // no item views are made.
        int count = Singleton<SkinMgr>.Instance.skinInfoList.Count;
        if (carRootTR.childCount < count ||
            levelRootTR.childCount < count)
        {
            Debug.LogError("skin child count out of range!");
            return;
        }
        // Children are paired with skins by index, so the i-th child of CarRoot and of LevelRoot
        // both belong to skin i.
        for (int i = 0; i < count; i++)
        {
            var skinInfo = Singleton<SkinMgr>.Instance.skinInfoList[i];
            var itemView = new SkinItemView(carRootTR.GetChild(i).gameObject, levelRootTR.GetChild(i).gameObject);
            itemViewList.Add(itemView);
            itemView.SetData(skinInfo);
        }
    }

    private SkinItemView GetSkinItemView(SkinInfo skinInfo)
    {
        // This matches by reference and returns the first view holding this SkinInfo, or null if
        // none does.
        foreach (var item in itemViewList.Where(x => x.CurSkinInfo == skinInfo))
        {
            return item;
        }
        return null;
    }

    /// <summary>
    /// A new delivery interrupts any running one: the in-flight copy is destroyed and the interrupted
    /// item is refreshed so its level still appears.
    /// </summary>
    private void ShowHelicopter(SkinInfo skinInfo)
    {
        if (putTW != null)
        {
            putTW.Kill(false);
            if (showCarGO != null)
            {
                // A destroyed object compares equal to null in Unity, so a copy already destroyed
                // at the end of an earlier drop is skipped.
                DestroyImmediate(showCarGO);
            }
        }
        if (moveTW != null)
        {
            // Kill(false) stops the tween without running its OnComplete, so the interrupted chain
            // never reaches PutDownCar.
            moveTW.Kill(false);
            if (curItemView != null)
            {
                curItemView.Refresh();
                curItemView = null;
            }
        }
        curItemView = GetSkinItemView(skinInfo);
        if(curItemView == null)
        {
            Debug.LogError("Can't find SkinItemView!");
            return;
        }
        MoveCamera(curItemView.CarGO.transform);
        targetCarGO = curItemView.CarGO;

        HelicopterTR.position = new Vector3(targetCarGO.transform.position.x, HELICOPTER_HEIGHT, HIDE_POS_Z);
        HelicopterTR.localEulerAngles = Vector3.zero;
        // DestroyImmediate removes a child at once, so taking child 0 repeatedly clears all of
        // them.
        if(spawnPos.childCount > 0)
        {
            var count = spawnPos.childCount;
            for (int x = 0; x < count; x++)
            {
                DestroyImmediate(spawnPos.GetChild(0).gameObject);
            }
        }
        // The copy is created under spawnPos and reset to zero local position and rotation and
        // unit scale, so it sits at the spawn point whatever the original's transform is.
        showCarGO = Instantiate(targetCarGO, spawnPos, false);
        showCarGO.transform.localPosition = Vector3.zero;
        showCarGO.transform.localEulerAngles = Vector3.zero;
        showCarGO.transform.localScale = Vector3.one;
        showCarGO.SetActive(true);
        HelicopterTR.gameObject.SetActive(true);
        // moveTW is reassigned at each stage, so an interrupting delivery kills whichever stage is
        // currently running.
        moveTW = HelicopterTR.DOLocalMoveZ(targetCarGO.transform.position.z, flyTime).OnComplete(()=>
        {
            moveTW = HelicopterTR.DOLocalRotate(new Vector3(0, -90), rotateTime).OnComplete(()=> 
            { 
                PutDownCar(); 
            });
        });
    }
    private void PutDownCar()
    {
        // Setting parent keeps the copy's world position, so the drop starts from where the
        // helicopter held it, and it runs alongside the helicopter's turn below.
        showCarGO.transform.parent = carRootTR;
        putTW = showCarGO.transform.DOLocalMoveY(targetCarGO.transform.position.y, putDownTime).OnComplete(() =>
        {
            // Refresh without skipping shows the real car and plays the label's "Show" animation
            // before the copy is removed.
            curItemView.Refresh();

            spawnAnim.transform.parent = targetCarGO.transform;
            spawnAnim.transform.localPosition = Vector3.zero;
            spawnAnim.transform.localEulerAngles = Vector3.zero;
            // The spawn effect takes the copy's mesh before the copy is destroyed two lines below.
            spawnMF.mesh = showCarGO.GetComponent<SpawnMeshProxy>().CurMeshFilter.mesh;
            spawnAnim.SetTrigger("Spawn");
            DestroyImmediate(showCarGO);
            curItemView = null;
            Send.SendMsg(SendType.ShowNewCarAnimOver);
        }).SetEase(Ease.InQuad);
        moveTW = HelicopterTR.DOLocalRotate(new Vector3(0, -180), rotateTime).OnComplete(()=> 
        {
            if (coMove != null)
            {
                CoDelegator.StopCoroutineEx(coMove);
            }
            // A previous delay is stopped first, so only one CoDelay can re-enable dragging.
            coMove = CoDelegator.Coroutine(CoDelay());        
            moveTW = HelicopterTR.DOLocalMoveZ(HIDE_POS_Z, flyTime).OnComplete(()=> 
            { 
                HelicopterTR.gameObject.SetActive(false);          
            }).SetEase(Ease.InOutQuad);
        });
    }

    private Coroutine coMove;
    private DG.Tweening.Tweener moveTW;
    private DG.Tweening.Tweener putTW;
    private DG.Tweening.Tweener resetTW;
    private IEnumerator CoDelay()
    {
        yield return new WaitForSeconds(1f);
        CanMove = true;
        // ResetSkinCamera is sent only when this rotation completes, and SkinMgr uses it to decide
        // whether to open the skin tip window.
        resetTW = skinCameraTR.DORotate(originCameraPos, 0.5f).OnComplete(()=> 
        {
            Send.SendMsg(SendType.ResetSkinCamera);
        });
    }
    private void MoveCamera(Transform carTR)
    {
        if(resetTW != null)
        {
            resetTW.Kill(false);
        }
        // Stopping a pending CoDelay keeps it from re-enabling dragging during the new delivery.
        if (coMove != null)
        {
            CoDelegator.StopCoroutineEx(coMove);
        }
        CanMove = false;
        skinCameraTR.DOLookAt(carTR.transform.position, 0.5f, AxisConstraint.None);
    }

    private GameObject RayToClickGold(Vector2 pos)
    {
        float maxDistance = 300;
        Ray inputRay = skinCamera.ScreenPointToRay(pos);
        RaycastHit hit;
        // Only colliders on the "Skin" layer within 300 units can be hit.
        LayerMask layer = 1 << LayerMask.NameToLayer("Skin");
        if (!Physics.Raycast(inputRay, out hit, maxDistance, layer)) return null;
        return hit.transform.gameObject;
    }

    private void CheckHB(GameObject clickCar)
    {
        for(int i = 0; i < itemViewList.Count; i++)
        {
            // Only a hit whose transform is exactly a car's root object matches, and the
            // null-conditional skips a view with no skin attached.
            if(itemViewList[i].CarGO == clickCar)
            {
                itemViewList[i].CurSkinInfo?.ShowHB();
            }
        }
    }
}
