/*
 * Configures BonusInfo as the DoubleGold bonus: it restores the remaining time saved under
 * "BonusEarn" and uses a boosted value of 1 times upgradeMul, that is 2.
 */
using UnityEngine;

public class BonusEarnInfo : BonusInfo
{
	public BonusEarnInfo()
	{
		sendType = SendType.GlobalEarnChange;
		BonusType = BonusType.DoubleGold;
		saveKey = "BonusEarn";
		IconName = "icon_Price";
		TotalUpTime = BonusMgr.TOTAL_BONUS_TIME;
		m_bonusTime = LocalSave.GetFloat(saveKey, 0);
		defaultGlobalValue = 1;
		UpGlobalValue = defaultGlobalValue * upgradeMul;
		// Reads BonusTime through its getter only, so loading neither saves nor broadcasts; a
		// saved time of 0 or below starts the bonus inactive.
		isBonusUp = BonusTime > 0;
		globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
	}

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
}
