/*
 * Connects saboteur messages to the single pooled saboteur view. Init fetches the pooled object,
 * adds SaboteurItemView if missing and initializes it. ShowSaboteur, HideSaboteur,
 * SaboteurWaitDestoryTimeChange and WorldChange are forwarded to the view's SetData, ClearData,
 * progress bar and ufo refresh. Update must be called every frame so the view follows the
 * SaboteurInfo.
 */
using PathCreation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SaboteurView : Singleton<SaboteurView>
{
	private SaboteurItemView itemView;

	public void Init()
	{
		GameObject saboteurGo = Singleton<ObjectPool>.Instance.Get("Human", "Saboteur");
		itemView = Util.AddMissingComponent<SaboteurItemView>(saboteurGo);
		itemView.Init();

		InitMsg();
	}

	public void Clear()
	{
		ClearMsg();
	}

	public void Update()
	{
		// Skips frames that arrive before Init has created the view.
		if (itemView == null)
		{
			return;
		}

		itemView.OnUpdate();
	}


	#region message
	public void InitMsg()
	{
		Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
		Send.RegisterMsg(SendType.ShowSaboteur, OnShowSaboteur);
		Send.RegisterMsg(SendType.HideSaboteur, OnHideSaboteur);
		Send.RegisterMsg(SendType.SaboteurWaitDestoryTimeChange, OnSaboteurWaitDestoryTimeChange);
	}

	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
		Send.UnregisterMsg(SendType.ShowSaboteur, OnShowSaboteur);
		Send.UnregisterMsg(SendType.HideSaboteur, OnHideSaboteur);
		Send.UnregisterMsg(SendType.SaboteurWaitDestoryTimeChange, OnSaboteurWaitDestoryTimeChange);
	}
	#endregion

	private void OnWorldChange(params object[] _objs)
	{
		if (itemView == null)
		{
			Debug.LogError("saboteur view is null!");
			return;
		}

		itemView.Refresh();
	}

	private void OnSaboteurWaitDestoryTimeChange(params object[] _objs)
	{
		if (itemView == null)
		{
			Debug.LogError("saboteur view is null!");
			return;
		}

		itemView.WaitDestoryTimeChange();
	}

	private void OnHideSaboteur(params object[] _objs)
	{
		if (itemView == null)
		{
			Debug.LogError("saboteur view is null!");
			return;
		}

		itemView.ClearData();
	}

	private void OnShowSaboteur(params object[] _objs)
	{
		if (itemView == null)
		{
			Debug.LogError("saboteur view is null!");
			return;
		}

		// The payload's first item must be the SaboteurInfo, as SaboteurMgr.ShowSaboteur sends it.
		itemView.SetData((SaboteurInfo)_objs[0]);
	}
}
