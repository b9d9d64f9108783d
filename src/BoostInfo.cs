/*
 * Boost variant of BonusInfo: each reward adds 120 s, capped at 1800 by the base setter. On expiry
 * it sends BoostOver instead of BonusOver, so BonusMgr resets the boost count. Its Reward, unlike
 * the base, neither vibrates nor sends HideBtnBonus.
 */
using UnityEngine;

public class BoostInfo : BonusInfo
{
	const float REWARD_BOOST_TIME = 120f;
	public BoostInfo()
	{
		sendType = SendType.GlobalBoostChange;
		BonusType = BonusType.Boost;
		overSendType = SendType.BoostOver;
		saveKey = "RewardPermanent";
		TotalUpTime = REWARD_BOOST_TIME;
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

	public override float GetProgress()
	{
		// Fraction of the 1800 s cap; 900 s left gives 0.5.
		return BonusTime / maxBoostTime;
	}

	public override void Reward()
	{
		globalValue = UpGlobalValue;
		BonusTime += TotalUpTime;
		isBonusUp = true;
		Send.SendMsg(sendType);
	}
	#endregion
}
