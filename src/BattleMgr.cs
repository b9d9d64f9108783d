/*
 * Sets up the battle: Init classifies the screen by aspect ratio, finds the CameraAdapt on the
 * MainCamera-tagged object, initializes it and opens it. StartBattle then starts the other manager
 * singletons in a fixed order and flips state to Game. Init must run before InitMsg, ClearMsg or
 * StartBattle, because all three dereference cameraAdapt.
 */
using UnityEngine;

public class BattleMgr : Singleton<BattleMgr>
{

    public BattleState state;
	public DeviceType deviceType;

	CameraAdapt cameraAdapt;
	
    #region Init && Clear
    public void Init()
    {
		GetDeviceType();
		cameraAdapt = GameObject.FindWithTag("MainCamera").GetComponent<CameraAdapt>();
		cameraAdapt.Init();

		InitMsg();
	}


	public void Clear()
	{
		ClearMsg();
	}

    #endregion

    #region main thread

    public void StartBattle()
    {
		Singleton<WorldMgr>.Instance.StartBattle();
		Singleton<PlayerMgr>.Instance.StartBattle();
		Singleton<BonusMgr>.Instance.StartBattle();
		Singleton<OfflineMgr>.Instance.StartBattle();
		Singleton<TrafficLightMgr>.Instance.StartBattle();
		Singleton<TimeMgr>.Instance.StartBattle();
		cameraAdapt.StartBattle();

		// State is set last, so BonusMgr.Update, which returns early unless state is Game, skips
		// frames until every manager has started.
		state = BattleState.Game;
	}

    #endregion

    #region msg

    public void InitMsg()
    {
		cameraAdapt.OnOpen();
	}

    public void ClearMsg()
    {
		cameraAdapt.OnClose();
	}

	#endregion

	#region common function

	void GetDeviceType()
    {
		// Width over height, so portrait screens give values below 1. For example, 1536x2048 gives
		// 0.75 (Ipad), 1080x1920 gives 0.5625 (Phone) and 1125x2436 gives about 0.46 (PhoneX).
		// Exactly 0.7 counts as Phone, and exactly 0.5 counts as PhoneX.
		float aspectRatio = (float)Screen.width / Screen.height;

		if (aspectRatio > 0.7)
		{
			deviceType = DeviceType.Ipad;
		}
		else if (aspectRatio > 0.5)
		{
			deviceType = DeviceType.Phone;
		}
		else
		{
			deviceType = DeviceType.PhoneX;
		}
    }
    #endregion
}
