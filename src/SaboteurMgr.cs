/*
 * Schedules and ends saboteurs. While no saboteur is active, the feature is enabled and the grade
 * reaches saboteur_level, Update counts curShowTime down from saboteur_frequency, then advances
 * the single SaboteurInfo. When the countdown ends and IsTipSaboteur is set, a tip window opens
 * instead, and a ConfirmStopSaboteur message starts the saboteur. Otherwise the saboteur starts
 * directly. Clicks, ad messages and RepairRoad clear it. IsDestory and GetDestorySpeed expose the
 * slowdown while it is in Destory.
 */
using PathCreation;
using UnityEngine;


public class SaboteurMgr : Singleton<SaboteurMgr>
{
	private float curShowTime;
	private PathCreator pathCreator;
	private SaboteurInfo saboteurInfo;

	private const string TIP_SABOTEUR = "TIP_SABOTEUR";
	private bool m_isTipSaboteur;

	private const string TIP_REPAIR = "TIP_REPAIR";
	private bool m_isTipRepair;

	public SaboteurInfo CurSaboteurInfo
	{
		get { return saboteurInfo; }
	}

	public bool IsTipSaboteur
	{
		get { return m_isTipSaboteur; }
		set
		{
			m_isTipSaboteur = value;
			LocalSave.SetBool(TIP_SABOTEUR, m_isTipSaboteur);
		}
	}

	public bool IsTipRepair
	{
		get { return m_isTipRepair; }
		set
		{
			m_isTipRepair = value;
			LocalSave.SetBool(TIP_REPAIR, m_isTipRepair);
		}
	}

	public void Init()
	{
		// Both tip flags default to true when nothing is saved, and setting one to false is saved,
		// so the tip appears once per save.
		m_isTipRepair = LocalSave.GetBool(TIP_REPAIR, true);
		m_isTipSaboteur = LocalSave.GetBool(TIP_SABOTEUR, true);

		curShowTime = Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_frequency;
		GameObject saboteurPath = Singleton<ObjectPool>.Instance.Get("Road", "SaboreturPath");
		pathCreator = saboteurPath.GetComponent<PathCreator>();
		if (pathCreator == null)
		{
			Debug.LogError("saboteur Path is null!");
		}

		saboteurInfo = new SaboteurInfo(pathCreator);

		InitMsg();
	}

	public void Clear()
	{
		ClearMsg();
	}

	public void Update()
	{
		UpdateShowSaboteur();

		UpdateSaboteur();
	}


	#region message
	public void InitMsg()
	{
		Send.RegisterMsg(SendType.RepairRoad, OnRepairRoad);
		Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);
		Send.RegisterMsg(SendType.CheckADReady, OnCheckADReady);
		Send.RegisterMsg(SendType.RewardADClose, OnRewardADClose);
		Send.RegisterMsg(SendType.ClickSaboteur, OnClickSaboteur);
		Send.RegisterMsg(SendType.ConfirmStopSaboteur, OnConfirmStopSaboteur);
	}

	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.RepairRoad, OnRepairRoad);
		Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);
		Send.UnregisterMsg(SendType.CheckADReady, OnCheckADReady);
		Send.UnregisterMsg(SendType.RewardADClose, OnRewardADClose);
		Send.UnregisterMsg(SendType.ClickSaboteur, OnClickSaboteur);
		Send.UnregisterMsg(SendType.ConfirmStopSaboteur, OnConfirmStopSaboteur);
	}
	#endregion

	private void OnRewardADClose(params object[] _objs)
	{
		ClickSaboteur();
	}

	private void OnCheckADReady(params object[] _objs)
	{
		ClickSaboteur();
	}

	private void OnJsonFinish(params object[] _objs)
	{
		curShowTime = Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_frequency;
	}

	private void OnRepairRoad(params object[] _objs)
	{
		saboteurInfo.ClearData();
	}

	private void OnConfirmStopSaboteur(params object[] _objs)
	{
		ShowSaboteur();
	}

	private void OnClickSaboteur(params object[] _objs)
	{
		ClickSaboteur();
	}

	private void UpdateSaboteur()
	{
		if (saboteurInfo != null)
		{
			saboteurInfo.Update();
		}
	}

	private void UpdateShowSaboteur()
	{
		if (saboteurInfo == null || saboteurInfo.CurState != SaboteurState.None)
		{
			return;
		}

		// A negative curShowTime is left behind when the tip window opens. It halts the countdown
		// until ShowSaboteur resets it from saboteur_frequency.
		if (!Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_enable ||
			Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_level > Singleton<GradeMgr>.Instance.CurGrade || curShowTime < 0)
		{
			return;
		}

		if (curShowTime > 0)
		{
			curShowTime -= Time.deltaTime;
		}

		if (curShowTime <= 0)
		{
			if (IsTipSaboteur)
			{
				IsTipSaboteur = false;
				Singleton<WindowMgr>.Instance.OpenWindow<TipSaboteurWindow>();
			}
			else
			{
				ShowSaboteur();
			}
		}
	}

	public void AutoRunData()
	{
		// Only a saboteur waiting at the end of its path is cleared; moving or destroying ones are
		// left alone.
		if (CurSaboteurInfo.CurState == SaboteurState.Wait)
		{
			ClickSaboteur();
		}
	}

	private void ShowSaboteur()
	{
		// The timer is reset here, but counting resumes only after the saboteur returns to None,
		// since UpdateShowSaboteur returns early for other states.
		curShowTime = Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_frequency;
		saboteurInfo.SetData();
		Send.SendMsg(SendType.ShowSaboteur, saboteurInfo);
	}

	private void ClickSaboteur()
	{
		saboteurInfo.ClearData();
		Send.SendMsg(SendType.HideSaboteur);
	}

	public float GetDestorySpeed()
	{
		if (!IsDestory())
		{
			return 1;
		}

		// Returns a speed factor: 1 normally, and during Destory 1 minus saboteur_slowspeed. For
		// example, 0.3 gives 0.7.
		return 1 - Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_slowspeed;
	}

	public bool IsDestory()
	{
		if (saboteurInfo == null)
		{
			return false;
		}

		return saboteurInfo.IsDestory();
	}
}
