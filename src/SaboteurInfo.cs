/*
 * Drives one saboteur through states. SetData starts Move, which walks it along the path over
 * saboteur_movetime seconds. Wait then counts up to saboteur_countdown, broadcasting a message
 * each frame. Destory runs a saved timer of saboteur_slowtime seconds, after which ClearData
 * returns the state to None. Update must be called every frame to advance these steps. Because
 * DestoryTime is saved, a saboteur still destroying when the game was left resumes in Destory when
 * constructed.
 */
using PathCreation;
using UnityEngine;

public class SaboteurInfo
{
	private SaboteurData saboteurData;
	public SaboteurData CurSaboteurData { get { return saboteurData; } }

	public SaboteurState CurState { get { return saboteurState; } }
	private SaboteurState saboteurState;

	private const string SABOTEUR_DESTORY_TIME = "SABOTEUR_DESTORY_TIME";

	public float DestoryTime
	{
		get { return destoryTime; }
		set
		{
			destoryTime = value;
			LocalSave.SetFloat(SABOTEUR_DESTORY_TIME, destoryTime);
		}
	}

	private float destoryTime = 0;
	private float moveTime = 0;
	private float waitTime = 0;

	private PathCreator pathCreator;
	private EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Stop;

	public SaboteurInfo(PathCreator _pathCreator)
	{
		pathCreator = _pathCreator;
		if (pathCreator == null)
		{
			Debug.LogError("pathCreator is null!");
		}

		destoryTime = LocalSave.GetFloat(SABOTEUR_DESTORY_TIME);
		saboteurState = (destoryTime > 0) ? SaboteurState.Destory : SaboteurState.None;
	}

	public void SetData()
	{
		saboteurState = SaboteurState.Move;
	}

	public void ClearData()
	{
		saboteurState = SaboteurState.None;
		DestoryTime = 0;
		moveTime = 0;

		Send.SendMsg(SendType.ClearSaboteur);
	}

	public void Update()
	{
		if (pathCreator == null)
		{
			return;
		}

		// These are separate ifs, so a state entered in this call runs its next step at once. For
		// example, a finished Wait switches to Destory and decrements its timer in the same frame.
		if (saboteurState == SaboteurState.Move)
		{
			UpdateMove();
		}

		if (saboteurState == SaboteurState.Wait)
		{
			UpdateWait();
		}

		if (saboteurState == SaboteurState.Destory)
		{
			UpdateDestory();
		}
	}

	private void UpdateMove()
	{
		moveTime += Time.deltaTime;
		// Distance is a 0-to-1 fraction of the path: with movetime 10, 5 seconds gives 0.5. The
		// Stop instruction clamps position at the path's end.
		float distance = (moveTime / Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_movetime);
		saboteurData.position = pathCreator.path.GetPoint(distance, endOfPathInstruction);
		saboteurData.rotation = pathCreator.path.GetRotation(distance, endOfPathInstruction);

		if (distance >= 1)
		{
			saboteurState = SaboteurState.Wait;
			waitTime = 0;
		}
	}

	private void UpdateWait()
	{
		if (waitTime < Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_countdown)
		{
			waitTime += Time.deltaTime;
			Send.SendMsg(SendType.SaboteurWaitDestoryTimeChange);
		}
		else
		{
			saboteurState = SaboteurState.Destory;
			DestoryTime = Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_slowtime;
			Send.SendMsg(SendType.SaboteurDestorySuccess);
			Send.SendMsg(SendType.HideSaboteur);
		}
	}

	private void UpdateDestory()
	{
		if (DestoryTime > 0)
		{
			DestoryTime -= Time.deltaTime;
		}
		else
		{
			ClearData();
		}
	}

	public float GetDestoryProgress()
	{
		return waitTime / Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_countdown;
	}

	public bool IsDestory()
	{
		return DestoryTime > 0;
	}
}
