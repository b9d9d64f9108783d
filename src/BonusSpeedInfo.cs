/*
 * Makes BonusInfo the DoubleSpeed bonus, with its time persisted under "BonusSpeed". The
 * multiplier is 2 while time remains and 1 otherwise, and activity follows the saved time.
 */
using UnityEngine;

public class BonusSpeedInfo : BonusInfo
{
	public BonusSpeedInfo()
	{
		sendType = SendType.GlobalSpeedChange;
		BonusType = BonusType.DoubleSpeed;
		saveKey = "BonusSpeed";
		IconName = "icon_Speed";
		TotalUpTime = BonusMgr.TOTAL_BONUS_TIME;
		// The field is set directly, bypassing the setter, so construction causes no save, clamp
		// or broadcast.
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
