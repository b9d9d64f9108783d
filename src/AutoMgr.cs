/*
 * Singleton whose Init and Clear only forward to InitMsg and ClearMsg, beside AutoData, a holder
 * of three string fields.
 */
using UnityEngine;

public class AutoMgr : Singleton<AutoMgr>
{

	#region Init && Clear

	public void Init()
	{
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

	}

	public void ClearMsg()
	{

	}
	#endregion

	#region update

	public void Update()
	{
	}

	#endregion

	#region data

	public void SaveData(string name)
    {
	}

	#endregion
}

/// <summary>
/// Each field starts null, so code reading an AutoData must handle the unset case.
/// </summary>
public class AutoData
{
	public string time = null;
	public string btnName = null;
	public string minTime = null;
}
