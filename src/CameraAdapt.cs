/*
 * Positions and zooms a world camera for each world and device type, and turns a glow effect on
 * only in world 5. Init caches the Camera and MKGlow components and must run before anything else
 * here; OnOpen and OnClose add and remove the same two message handlers. StartBattle, a world
 * change and a road unlock all lead to RefreshPos. RefreshPos reads the current world ID and that
 * world's road level, picks a field of view, and takes a fixed position from GetRoadPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraAdapt : MonoBehaviour
{
    /// <summary>
    /// Camera position for world ID 1, used for every device type.
    /// </summary>
    private Vector3 world2Pos = new Vector3(43.5f, 108.5f, 112.7f);

    private List<Vector3> worldPosList = new List<Vector3>() {
        new Vector3(50.6f,90f,96.8f),
        new Vector3(40f,99f,104f),
        new Vector3(40f,105f,110f)
        };

    private List<Vector3> world3PosList = new List<Vector3>() {
        new Vector3(47.1f,129.2f,105.5f),
        new Vector3(45.9f,122.7f,103f),
        new Vector3(39.9f,129.3f,106.6f)
        };

    private List<Vector3> world4PosList = new List<Vector3>() {
        new Vector3(47.5f,90f,96.8f),
        new Vector3(38f,105f,109),
        new Vector3(37.3f,114.3f,110)
        };

    private List<Vector3> world5PosList = new List<Vector3>() {
        new Vector3(36.8f,123.9f,111.5f),
        };

    private List<Vector3> world6PosList = new List<Vector3>() {
        new Vector3(43.4f,114.8f,107.9f),
        };

    private MK.Glow.Legacy.MKGlow effect;
    private Camera mainCamera;

    /// <summary>
    /// Field-of-view angles in degrees, chosen by device type.
    /// </summary>
    private float iphone6View = 60f;
    private float iphoneXView = 66f;
    private float ipadView1 = 55f;
    private float ipadView2 = 50f;

    public void Init()
    {
        mainCamera = GetComponent<Camera>();
        effect = GetComponent<MK.Glow.Legacy.MKGlow>();

        // The glow stays off until RefreshEffect finds world 5.
        effect.enabled = false;
    }

    public void OnOpen()
    {
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.UnlockRoad, OnUnlockRoad);
    }

    public void OnClose()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.UnlockRoad, OnUnlockRoad);
    }

    private void OnUnlockRoad(object[] _objs)
    {
        // An unlock changes the road level but not the world, so only the position is refreshed.
        RefreshPos();
    }

    private void OnStationChange(object[] _objs)
    {
        RefreshPos();
        RefreshEffect();
    }

    public void StartBattle()
    {
        // Phone and any device type not listed keep 60 degrees.
        float view = iphone6View;
        switch (Singleton<BattleMgr>.Instance.deviceType)
        {
            case DeviceType.Phone:
                view = iphone6View;
                break;
            case DeviceType.PhoneX:
                view = iphoneXView;
                break;
            case DeviceType.Ipad:
                view = ipadView1;
                break;
        }
        mainCamera.fieldOfView = view;

        // RefreshPos runs afterwards and may overwrite this angle; for example, an Ipad in world 1
        // ends at 58 degrees, not 55.
        RefreshPos();
        RefreshEffect();
    }

    private void RefreshEffect()
    {
        effect.enabled = Singleton<WorldMgr>.Instance.WorldID == 5;
    }

    private void RefreshPos()
    {
        int id = Singleton<WorldMgr>.Instance.WorldID;
        Vector3 newPos = new Vector3();
        // World 1 uses one fixed position and its own angles, and ignores the road level.
        if (id == 1)
        {
            switch (Singleton<BattleMgr>.Instance.deviceType)
            {
                case DeviceType.Phone:
                    mainCamera.fieldOfView = iphone6View;
                    break;
                case DeviceType.PhoneX:
                    mainCamera.fieldOfView = iphoneXView;
                    break;
                case DeviceType.Ipad:
                    mainCamera.fieldOfView = 58;
                    break;
            }
            transform.position = world2Pos;
            return;
        }


        // Outside world 1, PhoneX keeps 66 degrees, and every other device type, Phone included,
        // gets 55.
        if (Singleton<BattleMgr>.Instance.deviceType == DeviceType.PhoneX)
        {
            mainCamera.fieldOfView = iphoneXView;
        }
        else
        {
            mainCamera.fieldOfView = ipadView1;
            newPos = GetRoadPos(0);
        }

        // Road level 2 maps to slot 1, level 3 to slot 2, and any other level to slot 0. For
        // example, world 3 at level 2 gives world4PosList[1] = (38, 105, 109).
        int index = Singleton<RoadMgr>.Instance.GetRoadLevel(id);

        if (index == 2)
        {
            if (Singleton<BattleMgr>.Instance.deviceType == DeviceType.Ipad)
            {
                mainCamera.fieldOfView = ipadView1;
            }
            newPos = GetRoadPos(1);
        }
        else if (index == 3)
        {
            if (Singleton<BattleMgr>.Instance.deviceType == DeviceType.Ipad)
            {
                mainCamera.fieldOfView = ipadView1;
            }
            newPos = GetRoadPos(2);
        }
        else
        {
            if (Singleton<BattleMgr>.Instance.deviceType == DeviceType.Ipad)
            {
                mainCamera.fieldOfView = ipadView1;
            }
            newPos = GetRoadPos(0);
        }

        // GetRoadPos returns Vector3.zero for an index past a list's end, and in that case the
        // camera keeps its old position.
        if (newPos != Vector3.zero)
        {
            transform.position = newPos;
        }
    }

    /// <summary>
    /// World IDs 2 and 3 index their own three-entry lists. Worlds 4 and 5 ignore index and return
    /// their single entry. Any other ID indexes worldPosList.
    /// </summary>
    private Vector3 GetRoadPos(int index)
    {
        if (Singleton<WorldMgr>.Instance.WorldID == 2)
        {
            if (index >= world3PosList.Count)
            {
                Debug.LogError("Out world3PosList list count");
                return Vector3.zero;
            }
            return world3PosList[index];
        }

        if (Singleton<WorldMgr>.Instance.WorldID == 3)
        {
            if (index >= world4PosList.Count)
            {
                Debug.LogError("Out world4PosList list count");
                return Vector3.zero;
            }
            return world4PosList[index];
        }

        if (Singleton<WorldMgr>.Instance.WorldID == 4)
        {
            return world5PosList[0];
        }

        if (Singleton<WorldMgr>.Instance.WorldID == 5)
        {
            return world6PosList[0];
        }

        if (index >= worldPosList.Count)
        {
            Debug.LogError("Out worldPosList list count");
            return Vector3.zero;
        }
        return worldPosList[index];
    }
}
