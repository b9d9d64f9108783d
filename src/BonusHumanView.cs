/*
 * Shows or hides a dancing figure under the pooled BonusRoot object to follow the Boost bonus.
 * Init first loads and hides the figure, then subscribes to BonusTimeChange. InitData has to come
 * before InitMsg because the handler dereferences danceGO. Each toggle puffs smoke above every
 * child of the figure.
 */
using UnityEngine;

public class BonusHumanView : Singleton<BonusHumanView>
{
	GameObject bonusRootGO;
	GameObject danceGO;

	#region Init && Clear

	public void Init()
	{
		InitData();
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

	}
	#endregion

	#region msg

	public void InitMsg()
	{
		Send.RegisterMsg(SendType.BonusTimeChange, new BroadcastCallBack(OnBonusTimeChange));
	}

	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.BonusTimeChange, new BroadcastCallBack(OnBonusTimeChange));
	}

	#endregion

	#region Msg

	void OnBonusTimeChange(object[] _objs)
    {
		// The first payload item is the BonusInfo that BonusInfo.OnBonusTimeChange passes as the
		// sender.
		BonusInfo bonusInfo = (BonusInfo)_objs[0];

		if (bonusInfo.BonusType != BonusType.Boost)
		{
			return;
		}
		else
		{
			bool bonusUp = bonusInfo.IsBonusUp();

			// The figure changes only when its visibility disagrees with the bonus state. Active
			// bonuses broadcast every frame, so this stops the smoke from repeating every frame.
			if (!danceGO.activeSelf && bonusUp)
			{
				CreateSmokeEffect();
				danceGO.SetActive(true);
			}
			else if (danceGO.activeSelf && !bonusUp)
			{
				CreateSmokeEffect();
				danceGO.SetActive(false);
			}
		}		
	}

	void OnShowHumanBonus(object[] _objs)
    {
	}

    #endregion

    #region Data

    void InitData()
    {
		bonusRootGO = Singleton<ObjectPool>.Instance.Get("Env", "BonusRoot", false);

		// Assumes BonusRoot has a child named DanceHuman; the figure starts hidden regardless of
		// any saved Boost time, and StartBattle's broadcast corrects it.
		danceGO = Util.GetChildControl<Transform>(bonusRootGO, "DanceHuman").gameObject;
		danceGO.SetActive(false);
	}
    #endregion

    #region Common

    void CreateSmokeEffect()
    {
		if (danceGO != null)
		{
			for (int i = 0; i < danceGO.transform.childCount; i++)
			{
				Vector3 pos = danceGO.transform.GetChild(i).position;
				// The smoke spawns 5 units above each child's world position.
				Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.Smoke, pos + new Vector3(0, 5));
			}
		}
	}

	#endregion
}
