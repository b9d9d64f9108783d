/*
 * Sets up the DoubleExp bonus on top of BonusInfo; its saved remaining time is reloaded from
 * "BonusExp", and the multiplier goes from 1 to 2 while active.
 */
using UnityEngine;

public class BonusExpInfo : BonusInfo
{

	public BonusExpInfo()
	{
		sendType = SendType.GlobalExpChange;
		BonusType = BonusType.DoubleExp;
		saveKey = "BonusExp";
		IconName = "bonus_exp";
		TotalUpTime = BonusMgr.TOTAL_BONUS_TIME;
		// m_bonusTime is assigned directly, so the clamping, saving and messaging in the BonusTime
		// setter do not run at construction.
		m_bonusTime = LocalSave.GetFloat(saveKey, 0);
		defaultGlobalValue = 1;
		UpGlobalValue = defaultGlobalValue * upgradeMul;
		isBonusUp = BonusTime > 0;
		globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
	}

    #region Override

	public override bool CanReward()
	{
		return true;
	}

	public override bool CanShow()
	{
		return true;
	}
	public override void Reward()
	{
		base.Reward();
	}
	#endregion
}
