/*
 * Shows the saboteur model for a SaboteurInfo. Each OnUpdate copies the info's position and
 * rotation and sets the model's Destory animation flag for Move or Wait. WaitDestoryTimeChange
 * drives a fill bar from the wait progress. SetData shows the object; ClearData spawns smoke,
 * moves it back to the origin and hides it. The ufo child is shown only when WorldID is 2.
 */
using PathCreation;
using UnityEngine;
using UnityEngine.UI;

public class SaboteurItemView : MonoBehaviour
{
	private Image imgFill;
	private Animator animator;
	private GameObject ufoGO;
	private GameObject fillRootGO;

	private SaboteurInfo saboteurInfo;

	public void Init()
	{
		ufoGO = Util.GetChildControl<Transform>(gameObject, "Thief/ufo").gameObject;
		fillRootGO = Util.GetChildControl<Transform>(gameObject, "fillRoot").gameObject;
		imgFill = Util.GetChildControl<Image>(gameObject, "fillRoot/imgBG/imgFill");
		animator = Util.GetChildControl<Animator>(gameObject, "Thief/model");

		Util.SetActiveExten(fillRootGO, false);
		gameObject.SetActive(false);
		ufoGO.SetActive(false);
	}

	public void SetData(SaboteurInfo _saboteurInfo)
	{
		saboteurInfo = _saboteurInfo;

		Util.SetActiveExten(fillRootGO, false);
		Util.SetActiveExten(gameObject, true);
		Util.SetActiveExten(ufoGO, WorldMgr.Instance.WorldID == 2);
	}

	public void ClearData()
	{
		saboteurInfo = null;
		ParticleMgr.Instance.CreateParticle(ParticleType.Smoke, transform.position + new Vector3(0, 4f));
		transform.position = Vector3.zero;

		gameObject.SetActive(false);
		Util.SetActiveExten(fillRootGO, false);
	}

	public void OnUpdate()
	{
		Sync();
	}

	/// <summary>
	/// 同步数据
	/// </summary>
	private void Sync()
	{
		if (saboteurInfo == null)
		{
			return;
		}

		transform.position = saboteurInfo.CurSaboteurData.position;
		transform.rotation = saboteurInfo.CurSaboteurData.rotation;
		// Destory and None leave the animator flag as it was.
		switch (saboteurInfo.CurState)
		{
			case SaboteurState.Move:
				{
					animator.SetBool("Destory", false);
				}
				break;
			case SaboteurState.Wait:
				{
					animator.SetBool("Destory", true);
				}
				break;

			default:
				break;
		}
	}

	public void WaitDestoryTimeChange()
	{
		if (saboteurInfo == null)
		{
			return;
		}

		float progress = saboteurInfo.GetDestoryProgress();
		// The bar stays hidden until some wait time has passed. Its fill then runs from 0 up to
		// about 1.
		Util.SetActiveExten(fillRootGO, (progress > 0));
		imgFill.fillAmount = progress;
	}

	public void Refresh()
	{
		Util.SetActiveExten(ufoGO, WorldMgr.Instance.WorldID == 2);
	}
}
