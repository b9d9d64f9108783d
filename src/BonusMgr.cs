/*
 * Owns the four bonus instances (speed, earn, exp, boost) and ticks them and three timers only
 * while BattleMgr's state is Game. A random 55–65 s countdown brings up a bonus offer chosen by
 * GetShowBonusInfo for 15 s, with progress messages. A second countdown seeded from the ad SDK
 * cooldown brings up the fly offer, and the boost offer appears while it is not already shown.
 * Boost rewards are counted, and every sixth grants diamonds. Bonus index, boost count and free
 * flags persist in LocalSave. Init must run before StartBattle, Update or any lookup, because it
 * fills the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BonusMgr : Singleton<BonusMgr>
{
	/// <summary>
	/// Order matters: GetShowBonusInfo indexes this list directly, with 0 speed, 1 earn, 2 exp and
	/// 3 boost. BONUS_COUNT of 3 keeps the rotation off boost.
	/// </summary>
	List<BonusInfo> bonusInfoList = new List<BonusInfo>();

	/// <summary>
	/// Seconds an offer stays up; it also divides the remaining time to give the progress fraction.
	/// </summary>
	float bonusDisplayTime = 15f;

	float minTime = 55f;
	float maxTime = 65f;

	float curFlyBonusTime = 0;//飞机nitro金币
	/// <summary>
	/// Grows only while the fly offer is hidden in free mode; AutoRunData pays out when it reaches
	/// AUTO_CLICK_FREE_TIME.
	/// </summary>
	float flyFreeTime;

	float curWaitTime = 0;//展示动画持续时间
	float curShowTime = 0;//每隔一定时间显示

	/// <summary>
	/// isDisplay marks an offer on screen; isShow marks the countdown to the next offer as running.
	/// </summary>
	bool isDisplay = false;
	bool isShowFlyBonus = false;

	bool isShow = true;
	bool isFlyFree;
	TeachInfo teachFly;
	TeachInfo teachBonus;
	TeachInfo teachBoost;

	/// <summary>
	/// Last amount computed by GetShowFlyNum or AutoRunData and handed to FlyWindow; it stays null
	/// until one of those runs.
	/// </summary>
	public BigNumber flyNum;

	public const float TOTAL_BONUS_TIME = 30;
	public const float AUTO_CLICK_FREE_TIME = 4;

	public const string FREE_BONUS_KEY = "Free_Bonus_Key";
	public const string FREE_FLY_KEY = "Free_Fly_Key";

	#region Init && Clear
	const int BONUS_COUNT = 3;
	const string BONUS_INDEX = "Bonus_Index";
	int m_bonusIndex;
	/// <summary>
	/// Values of 3 or more wrap to 0 and every set is saved. For example, 2 incremented gives 3,
	/// which stores 0.
	/// </summary>
	public int BonusIndex
	{
		get => m_bonusIndex;
		set
		{
			if (value >= BONUS_COUNT)
			{
				m_bonusIndex = 0;
			}
			else
			{
				m_bonusIndex = value;
			}
			LocalSave.SetInt(BONUS_INDEX, m_bonusIndex);
		}
	}

	#region BoostLogic

	public BonusInfo BoostInfo { get; private set; }
	const int MAX_BOOST_COUNT = 6;
	public const int BOOST_SUPER_COUNT = 100;
	const string BOOST_REWARD_COUNT = "BOOST_REWARD_COUNT";
	int m_boostCount;
	public bool IsShowPermanentReward {get; private set;}

	/// <summary>
	/// Reaching 6 resets the count to 0 and grants super gold; for example, the sixth boost reward
	/// pays 100 diamonds and saves 0. Every set, resets included, broadcasts BoostCountChange.
	/// </summary>
	public int BoostCount
    {
		get => m_boostCount;
        set
        {
			m_boostCount = value;
			if (m_boostCount >= MAX_BOOST_COUNT)
			{
				m_boostCount = 0;
				RewardSuperGold();
			}
			Send.SendMsg(SendType.BoostCountChange);
			LocalSave.SetInt(BOOST_REWARD_COUNT, m_boostCount);
		}
    }
    #endregion

    public void Init()
	{
		// Backing fields are loaded directly so startup neither re-saves, broadcasts nor triggers
		// super gold; with nothing saved, rotation starts at index 1, the earn bonus.
		m_bonusIndex = LocalSave.GetInt(BONUS_INDEX, 1);
		m_boostCount = LocalSave.GetInt(BOOST_REWARD_COUNT, 0);

		teachFly = Singleton<TeachMgr>.Instance.GetTeachInfo(4);
		teachBonus = Singleton<TeachMgr>.Instance.GetTeachInfo(7);
		teachBoost = Singleton<TeachMgr>.Instance.GetTeachInfo(10);

		// Both countdowns are armed before the list exists; ResetFlyTime asks the SDK for the fly
		// cooldown.
		ResetShowTime();
		ResetFlyTime();
		InitList();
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
        foreach (var item in bonusInfoList)
        {
			item.StartBattle();
        }
    }

    #endregion
    #region update

    public void Update()
	{
		// Outside Game nothing ticks, including bonus remaining time, so those timers freeze.
		if (Singleton<BattleMgr>.Instance.state != BattleState.Game)
		{
			return;
		}

		foreach (var item in bonusInfoList)
        {
			item.Update();
        }

		UpdateShowBonus();
		UpdateShowBoost();
		UpdateFlyBonusTime();
		UpdateDisplayBonusTime();
	}

	#endregion

	#region msg

	public void InitMsg()
	{
		Send.RegisterMsg(SendType.BoostOver, new BroadcastCallBack(OnBoostOver));
		Send.RegisterMsg(SendType.RewardBonus, new BroadcastCallBack(OnRewardBonus));
		Send.RegisterMsg(SendType.ShowBoostAD, new BroadcastCallBack(OnShowBoostAD));
		Send.RegisterMsg(SendType.CheckADReady, new BroadcastCallBack(OnCheckAdReady));
		Send.RegisterMsg(SendType.HideBtnBonus, new BroadcastCallBack(OnHideBtnBonus));
		Send.RegisterMsg(SendType.FreeFlyClick, new BroadcastCallBack(OnFreeflyClick));
		Send.RegisterMsg(SendType.FlyBonusClick, new BroadcastCallBack(OnFlyBonusClick));
		Send.RegisterMsg(SendType.ResetFlyBonus, new BroadcastCallBack(OnResetFlyBonus));
		Send.RegisterMsg(SendType.CollectFlyBonus, new BroadcastCallBack(OnCollectFlyBonus));
	}



	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.BoostOver, new BroadcastCallBack(OnBoostOver));
		Send.UnregisterMsg(SendType.RewardBonus, new BroadcastCallBack(OnRewardBonus));
		Send.UnregisterMsg(SendType.ShowBoostAD, new BroadcastCallBack(OnShowBoostAD));
		Send.UnregisterMsg(SendType.CheckADReady, new BroadcastCallBack(OnCheckAdReady));
		Send.UnregisterMsg(SendType.HideBtnBonus, new BroadcastCallBack(OnHideBtnBonus));
		Send.UnregisterMsg(SendType.FreeFlyClick, new BroadcastCallBack(OnFreeflyClick));
		Send.UnregisterMsg(SendType.FlyBonusClick, new BroadcastCallBack(OnFlyBonusClick));
		Send.UnregisterMsg(SendType.ResetFlyBonus, new BroadcastCallBack(OnResetFlyBonus));
		Send.UnregisterMsg(SendType.CollectFlyBonus, new BroadcastCallBack(OnCollectFlyBonus));
	}
	#endregion

	#region MsgCallBack
    void OnFreeflyClick(object[] objs)
    {
		// The free-fly flag is set only once, so FreeStateChange fires on the first click only.
		if (!HasFree(FREE_FLY_KEY))
		{
			SetHasFree(FREE_FLY_KEY);
		}

		RewardFlyBonus();
	}
	void OnRewardBonus(object[] objs)
	{
		// The payload's first item must be a BonusType.
		RewardBonus((BonusType)objs[0]);
	}

	void OnCheckAdReady(object[] objs)
	{
		// With no rewarded ad ready, the boost offer is hidden and the flag cleared, letting
		// UpdateShowBoost offer it again once an ad is ready.
		if (!Singleton<Admanager>.Instance.IsRewardADReady(true))
		{
			Send.SendMsg(SendType.HideBoost);
			IsShowPermanentReward = false;
		}
	}

	void OnShowBoostAD(object[] objs)
	{
		// BoostReward runs as the ad's success callback.
		Singleton<NORTETECMgr>.Instance.ShowAd("102", BoostReward, null);
	}
	void OnBoostOver(object[] objs)
	{
		// BoostInfo sends BoostOver when its time runs out; setting 0 stays below 6, so no super
		// gold is paid.
		BoostCount = 0;
		IsShowPermanentReward = false;
	}

	void OnCollectFlyBonus(object[] objs)
    {
		Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.collect, new Vector3(0f, 0f, 100f));
		Singleton<CurrencyMgr>.Instance.AddGold((BigNumber)objs[0], GoldType.Gold);
	}

	void OnResetFlyBonus(object[] objs)
    {
		ResetFlyTime();
    }

	void OnFlyBonusClick(object[] objs)
    {
		// The first item is the no-ad flag. When it is false and no ad is ready, nothing happens,
		// and the fly countdown stays paused until ResetFlyBonus.
		bool noAD = (bool)objs[0];
		if (noAD)//免费飞机
        {
			RewardFlyBonus();
		}
        else if (Singleton<Admanager>.Instance.IsRewardADReady(true))//有AD收益
        {
            //此时飞机已经不可见了
            Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", RewardFlyBonus, null);
        }
	}

	/// <summary>
	/// The base BonusInfo.Reward sends HideBtnBonus, but BoostInfo's override does not. The offer
	/// closes and a new 55–65 s countdown starts.
	/// </summary>
	void OnHideBtnBonus(object[] objs)
    {
		isDisplay = false;
		ResetShowTime();
	}

	#endregion

	#region Data

	/// <summary>
	/// Adding order sets the indices used by GetShowBonusInfo.
	/// </summary>
	void InitList()
	{
		var mulSpeed = new BonusSpeedInfo();
		var mulEarn = new BonusEarnInfo();
		var mulExp = new BonusExpInfo();

		BoostInfo = new BoostInfo();

		bonusInfoList.Add(mulSpeed);
		bonusInfoList.Add(mulEarn);
		bonusInfoList.Add(mulExp);
		bonusInfoList.Add(BoostInfo);
	}

	public bool IsGlobalUp(BonusType type)
	{
		return GetBonusInfo(type).IsBonusUp();
	}

	public float GetGlobalValue(BonusType type)
	{
		return GetBonusInfo(type).GetGlobalValue();
	}

	public bool CanReward(BonusType type)
	{
		return GetBonusInfo(type).CanReward();
	}

	public bool CanShowBonus(BonusType type)
	{
		return GetBonusInfo(type).CanShow();
	}

	/// <summary>
	/// Returns the first match. For types outside the four bonuses it logs an error and returns
	/// null, so the wrappers above would throw; callers must pass DoubleSpeed, DoubleGold,
	/// DoubleExp or Boost.
	/// </summary>
	public BonusInfo GetBonusInfo(BonusType type)
	{
		BonusInfo result = null;

		foreach (var info in bonusInfoList.Where(x => x.BonusType == type))
		{
			result = info;
			break;
		}

		if (result == null)
			Debug.LogError("BonusInfo is null!");

		return result;
	}

	#endregion

	#region timer

	void ResetBonusTime()
	{
		curWaitTime = bonusDisplayTime;
		isDisplay = true;
	}

	void ResetShowTime()
	{
		// The range is float, so any value from 55 to 65 seconds.
		curShowTime = Random.Range(minTime, maxTime);
		isShow = true;
	}
	/// <summary>
	/// The interval comes from the SDK cooldown.
	/// </summary>
	void ResetFlyTime()
	{
		curFlyBonusTime = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.FlyHB);
		isShowFlyBonus = true;
	}
	#endregion

	#region Update Time

	void UpdateShowBonus()
	{
		if (!isShow) return;
		// The countdown runs even while the teach gate blocks. It keeps going negative until an ad
		// is ready, then the offer appears on the first frame both hold.
		curShowTime -= Time.deltaTime;

		if (!teachBonus.CanShow()) return;

		if (!teachBonus.HasTeach())
		{
			teachBonus.SetHasTeach();
			Send.SendMsg(SendType.NexTeach);
		}

		if (curShowTime <= 0 && Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
			isShow = false;
			ResetBonusTime();
			// Picking the offer also advances the saved rotation index once the free bonus has
			// been used.
			var bonus = GetShowBonusInfo();
			GetBonusDes("bonus_displayed_", bonus.BonusType);
			HasFree(FREE_BONUS_KEY);
			Send.SendMsg(SendType.ShowBonusView, bonus);
        }

		
	}

	private void UpdateShowBoost()
    {
		if (!IsShowPermanentReward)
        {
			if (!teachBoost.CanShow()) return;

			if (!teachBoost.HasTeach())
			{
				teachBoost.SetHasTeach();
				Send.SendMsg(SendType.NexTeach);
			}

			// The offer shows once per cycle, when the boost is inactive or exactly one reward has
			// been taken. IsShowPermanentReward then blocks it until BoostOver or CheckADReady
			// clears it.
			if (BoostCount == 1 || !BoostInfo.IsBonusUp())
            {
				if (Singleton<Admanager>.Instance.IsRewardADReady(true))
				{
					Send.SendMsg(SendType.ShowBoost);
					GetBonusDes("bonus_displayed_", BonusType.Boost);
					IsShowPermanentReward = true;
				}
            }
        }

	}

	private void UpdateDisplayBonusTime()
	{
		if (curWaitTime <= 0) return;
		// Before the free-bonus flag is set, the display countdown does not advance, so the first
		// offer stays until a reward or HideBtnBonus closes it.
		if (!HasFree(FREE_BONUS_KEY)) return;

		curWaitTime -= Time.deltaTime;

		if (!teachBonus.CanShow()) return;

		if (!teachBonus.HasTeach())
		{
			teachBonus.SetHasTeach();
			Send.SendMsg(SendType.NexTeach);
		}

		if (isDisplay)
		{
			// Sends remaining over total; 7.5 s left gives 0.5.
			Send.SendMsg(SendType.RefreshBonusProgress, curWaitTime/ bonusDisplayTime);
			// Checked after the decrement, so the final frame sends a progress of 0 or below and
			// then hides.
			if (curWaitTime <= 0)
			{
				Send.SendMsg(SendType.HideBonusView);
				isDisplay = false;
				ResetShowTime();
			}
		}
	}

	private void UpdateFlyBonusTime()
	{
		if (!isShowFlyBonus)
		{
			if (isFlyFree)
			{
				flyFreeTime += Time.deltaTime;
			}
			
			return;
		}

		curFlyBonusTime -= Time.deltaTime;

		if (isShowFlyBonus && curFlyBonusTime <= 0 && Singleton<Admanager>.Instance.IsRewardADReady(true))
        {

			isFlyFree = IsFlyFree();
			Send.SendMsg(SendType.ShowFlyBonus, isFlyFree);
			// isShowFlyBonus drops to false just below, so further countdown waits for
			// ResetFlyBonus, which re-reads the cooldown anyway.
			curFlyBonusTime = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.FlyHB);

			if (!isFlyFree)
			{
				// The paid fly offer is only counted as displayed when no ultra mode is active.
				if (!Singleton<UltraMgr>.Instance.IsActiveUltra())
				{
					GetBonusDes("bonus_displayed_", BonusType.FlyBonus);
				}
			}
			else
			{
				flyFreeTime = 0;
			}

			isShowFlyBonus = false;
		}
	}

    #endregion
    /// <summary>
    /// FreeFly 判断
    /// </summary>	
    #region 
    private bool IsFlyFree()
	{
		return false;
	}


	#endregion

	#region BonusInfo

	public BonusInfo GetShowBonusInfo()
    {
		
		BonusInfo info = null;

		// Until the free bonus has been used the offer is always speed. After that, for example,
		// index 2 returns exp and the index wraps to 0.
		if (!HasFree(FREE_BONUS_KEY))
        {
			info = bonusInfoList[0];
        }
        else
        {
			info = bonusInfoList[BonusIndex];
			BonusIndex++;
        }
		return info;
	}

	#endregion

	#region fly

	void RewardFlyBonus()
	{
		BaseWindowWrapper<FlyWindow>.Instance.SetData(flyNum);
		Singleton<WindowMgr>.Instance.OpenWindow<FlyWindow>();
	}

	public BigNumber GetShowFlyNum()
	{
		// Recomputes flyNum every call; in free mode the JSON multiplier applies, with a floor of
		// 200.
		flyNum = GetFlyNum();
		if (isFlyFree)
		{
			var jsonInfo = Singleton<JsonMgr>.Instance.CurJsonInfo;
			flyNum.Times(jsonInfo.free_fly_multiplier);
			if (flyNum <= new BigNumber(200d))
			{
				flyNum = new BigNumber(200d);
			}
		}

		return flyNum;
	}
	public BigNumber GetFlyNum()
	{
		// 2% of the world's total minimum earnings, floored at 500. For example, 100,000 gives
		// 2,000, while 10,000 gives 200, which is raised to 500.
		float rate = 0.02f;
		BigNumber minPrice = new BigNumber(500f);
		var price = Singleton<WorldMgr>.Instance.GetTotalMinEarn().Times(rate);
		if (price <= minPrice)
		{
			price = minPrice;
		}


		return price;
	}

	#endregion

	#region Reward

	private void BoostReward()
	{
		BoostInfo.Reward();
		// Increments after the reward, so the sixth call triggers RewardSuperGold and resets the
		// count.
		BoostCount++;

		Singleton<WindowMgr>.Instance.OpenWindow<RewardTipWindow>();
		BaseWindowWrapper<RewardTipWindow>.Instance.SetData("icon_moregold", "Boost Up!", 1);
	}


	#endregion

	#region CommonMethod
	/// <summary>
	/// Builds key plus bonus name, then an underscore and endDes when given. ("bonus_displayed_",
	/// DoubleGold) gives "bonus_displayed_gold", and adding "click" gives
	/// "bonus_displayed_gold_click". Unlisted types add no name.
	/// </summary>
	public string GetBonusDes(string key, BonusType bonusType, string endDes = "")
	{

		string strBonusType = "";

		switch (bonusType)
		{
			case BonusType.DoubleSpeed:
				strBonusType = "speed";
				break;
			case BonusType.DoubleGold:
				strBonusType = "gold";
				break;
			case BonusType.DoubleExp:
				strBonusType = "exp";
				break;
			case BonusType.Boost:
				strBonusType = "boost";
				break;
			case BonusType.LevelUp:
				strBonusType = "levelup";
				break;
			case BonusType.Offline:
				strBonusType = "offline";
				break;
			case BonusType.FlyBonus:
				strBonusType = "fly";
				break;
			case BonusType.NewSkin:
				strBonusType = "skin";
				break;
			case BonusType.Spin:
				strBonusType = "spin";
				break;
			case BonusType.Repair:
				strBonusType = "repair";
				break;
			case BonusType.NewOrder:
				strBonusType = "new_order";
				break;
			case BonusType.AddOrderTime:
				strBonusType = "add_order_time";
				break;
			case BonusType.CollectOrderReward:
				strBonusType = "collect_order_reward";
				break;
			case BonusType.Refit:
				strBonusType = "refit";
				break;
			case BonusType.Sign:
				strBonusType = "sign";
				break;
			case BonusType.SuperUpgrade:
				strBonusType = "super_upgrade";
				break;
			default:
				break;
		}

		if (endDes != "")
		{
			strBonusType = key + strBonusType + "_" + endDes;
		}
		else
		{
			strBonusType = key + strBonusType;
		}

		return strBonusType;
	}

	public int GetBonusNum(string str)
	{
		// Increments before reading, so the first call for a key returns 1.
		SaveBonusCount(str);
		return GetBonusCount(str);
	}

	int GetBonusCount(string str)
	{
		return LocalSave.GetInt(str, 0);
	}

	int SaveBonusCount(string str)
	{
		var value = GetBonusCount(str) + 1;
		LocalSave.SetInt(str, value);
		return value;
	}
	#endregion

	#region free

	public bool HasFree(string key)
    {
		return LocalSave.GetBool(key);
    }

	public void SetHasFree(string key, bool value = true)
    {
		// Each set broadcasts FreeStateChange with the key, even when the stored value is
		// unchanged.
		LocalSave.SetBool(key, value);
		Send.SendMsg(SendType.FreeStateChange, key);
	}

    #endregion

    #region boostClick

	void RewardSuperGold()
    {
		BigNumber rewardGold = new BigNumber(BOOST_SUPER_COUNT);
		Singleton<CurrencyMgr>.Instance.AddGold(rewardGold, GoldType.Diamond);
		Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.CollectSuper, new Vector3(0f, 0f, 100f));
	}

    #endregion

    #region reward
	void RewardBonus(BonusType bonusType)
    {
        // Only the first matching bonus is rewarded; types not in the list do nothing.
        foreach (var item in bonusInfoList.Where(x=>x.BonusType == bonusType))
        {
			item.Reward();
			break;
        }
    }

    #endregion

    #region autorun

    public void AutoRunData()
	{
		// It proceeds if the fly offer is pending or free mode is on. Since flyFreeTime only grows
		// while the offer is hidden in free mode, payouts come every 4 s in that state.
		if (!isShowFlyBonus && !isFlyFree) return;

		if (flyFreeTime >= AUTO_CLICK_FREE_TIME)
        {
			flyFreeTime = 0;
			// A null flyNum falls back to the unmultiplied GetFlyNum amount.
			if (flyNum == null) flyNum = GetFlyNum();
			Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.collect, new Vector3(0f, 0f, 100f));
			Singleton<CurrencyMgr>.Instance.AddGold(flyNum, GoldType.Gold);
            if (!HasFree(FREE_FLY_KEY))
            {
				SetHasFree(FREE_FLY_KEY);
            }
			Send.SendMsg(SendType.SuperMgrClickFly);
		}
	}

	#endregion
}
