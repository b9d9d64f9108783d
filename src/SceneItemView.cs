/*
 * Drives a station's scene labels and effects. Init binds the car and human count texts, the
 * station tip animator, the firework object and a ClickGold helper, then refreshes and subscribes
 * to messages. ClickStationGold forwards to ClickGold, and BonusTimeChange toggles the fireworks
 * for DoubleExp. CanShowTeach re-evaluates the tip. OnUpdate must be called every frame to advance
 * ClickGold, and Clear pairs with Init to unsubscribe.
 */
using TMPro;
using UnityEngine;

public class SceneItemView : MonoBehaviour
{
	private GameObject fireGO;
	private Animator animator;

	private TextMeshPro txtCar;
	private TextMeshPro txtHuman;

	private TeachInfo teachFabric;

	private ClickGold clickGold;

	public void Init()
	{
		animator = Util.GetChildControl<Animator>(gameObject, "StationTip");
		txtCar = Util.GetChildControl<TextMeshPro>(gameObject, "txtCar");
		txtHuman = Util.GetChildControl<TextMeshPro>(gameObject, "txtHuman");
		fireGO = Util.GetChildControl<Transform>(gameObject, "FireWork").gameObject;

		GameObject clickGoldGO = Util.GetChildControl<Transform>(gameObject, "ClickGold").gameObject;
		clickGold = new ClickGold(clickGoldGO);

		// Fetched before Refresh, because RefreshStationTip reads it.
		teachFabric = TeachMgr.Instance.GetTeachInfo(TeachMgr.TEACH_FABRIC);

		fireGO.SetActive(false);

		Refresh();

		InitMsg();
	}

	public void Clear()
	{
		ClearMsg();
	}

	#region update
	public void OnUpdate()
	{
		clickGold.OnUpdate();
	}
	#endregion

	#region message
	public void InitMsg()
	{
		Send.RegisterMsg(SendType.ClickStationGold, OnClickStationGold);
		Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
		Send.RegisterMsg(SendType.CanShowTeach, OnCanShowTeach);
	}

	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.ClickStationGold, OnClickStationGold);
		Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
		Send.UnregisterMsg(SendType.CanShowTeach, OnCanShowTeach);
	}
	#endregion

	private void OnClickStationGold(params object[] _objs)
	{
		clickGold.Click();
	}

	private void OnCanShowTeach(params object[] _objs)
	{
		RefreshStationTip();
	}

	private void OnBonusTimeChange(params object[] _objs)
	{
		// Expects a BonusInfo as the first payload item. Other bonus types leave the fireworks as
		// they are.
		BonusInfo info = (BonusInfo)_objs[0];
		if (info.BonusType == BonusType.DoubleExp)
		{
			fireGO.gameObject.SetActive(info.IsBonusUp());
		}
	}

	public void Refresh()
	{
		RefreshCarCount();
		RefreshHumanCount();
		RefreshStationTip();
	}

	public void RefreshCarCount()
	{
		txtCar.text = CarMgr.Instance.GetCurCarCountDes();
	}

	public void RefreshHumanCount()
	{
		txtHuman.text = HumanMgr.Instance.GetCurHumanCountDes();
	}

	public void RefreshStationTip()
	{
		// The tip shows only when teachFabric.IsEnoughLevel() holds and WaitingMgr reports it can
		// upgrade. Its position and scale are reapplied every time it is shown.
		if (!teachFabric.IsEnoughLevel())
		{
			animator.gameObject.SetActive(false);
		}
		else
		{
			if (WaitingMgr.Instance.CanUpgrade())
			{
				animator.gameObject.SetActive(true);
				animator.gameObject.transform.localPosition = new Vector3(96, 12.7f, 17.5f);
				animator.gameObject.transform.localScale = Vector3.one * 30;
			}
			else
			{
				animator.gameObject.SetActive(false);
			}
		}
	}
}
