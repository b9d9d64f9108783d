/*
 * Abstract timed multiplier bonus. The remaining time is kept in m_bonusTime and persisted under
 * saveKey. The BonusTime setter clamps the value, switches the bonus off at zero, saves it and
 * broadcasts. While active, Update drains the time every frame, so every active frame writes
 * LocalSave and sends BonusTimeChange plus sendType. Reward turns the multiplier on and adds
 * TotalUpTime.
 */
using UnityEngine;

public abstract class BonusInfo
{
	protected string saveKey = null;
	protected const float maxBoostTime = 1800f;

	public BonusType BonusType { get; protected set; }

	public float UpGlobalValue { get; protected set; }
	public float TotalUpTime { get; protected set; }
	public string IconName { get; protected set; }

	protected int upgradeMul = 2;
	protected float globalValue = 1f;
	protected float defaultGlobalValue = 1f;
	protected float m_bonusTime;
	protected bool isBonusUp = false;
	protected SendType sendType;
	protected SendType overSendType = SendType.BonusOver;
	protected float DisplayTime { get; set; }
	public float BonusTime
	{
		get => m_bonusTime;
		set
		{
			// Caps stacked rewards at 1800 seconds; for example, 1790 plus 30 stores 1800.
			if (value > maxBoostTime)
			{
				m_bonusTime = maxBoostTime;
			}
			else
			{
				m_bonusTime = value;
			}

			// Once the time is at or below zero, isBonusUp is false and Update stops draining, so
			// the saved value may end slightly negative, such as -0.01. Subclass constructors read
			// that back as inactive.
			if (m_bonusTime <= 0)
			{
				isBonusUp = false;
				globalValue = defaultGlobalValue;
				Send.SendMsg(overSendType);
			}

			LocalSave.SetFloat(saveKey, m_bonusTime);
			OnBonusTimeChange();
		}
	}

	#region MainThread

	public abstract bool CanShow();
	public abstract bool CanReward();

	public void StartBattle()
	{
		OnBonusTimeChange();
	}


    #endregion

    #region Msg
    void OnBonusTimeChange()
    {
		// Listeners get this instance and the remaining seconds. BonusHumanView reads the first
		// item and queries IsBonusUp.
		Send.SendMsg(SendType.BonusTimeChange, this, m_bonusTime);
		Send.SendMsg(sendType);
	}

    #endregion

    #region Update

    public void Update()
	{
		if (isBonusUp)
		{
			BonusTime -= Time.deltaTime;
		}
	}

	public virtual void Reward()
	{
		globalValue = UpGlobalValue;
		// The setter broadcasts before isBonusUp becomes true on the next line. On a first reward,
		// listeners that check IsBonusUp during that broadcast still see false and only catch up
		// on the next Update broadcast.
		BonusTime += TotalUpTime;
		isBonusUp = true;
		Singleton<SettingsMgr>.Instance.PlayVibrate(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
		Send.SendMsg(sendType);
		Send.SendMsg(SendType.HideBtnBonus);
	}

	public float GetGlobalValue()
	{
		return globalValue;
	}

	public bool IsBonusUp()
    {
		return isBonusUp;
    }
	#endregion

	#region common function
	/// <summary>
	/// Base progress is 0; BoostInfo overrides it.
	/// </summary>
	public virtual float GetProgress()
    {
		return 0f;
    }
    #endregion
}
