/*
 * Flashes the road material while a saboteur exists, polling SaboteurMgr every frame. In the Wait
 * state it pulses toward the warning color every warningTime seconds. In the Destory state it
 * pulses toward the destroy color every destoryTime seconds and shows the child light effect. Each
 * pulse tweens the material to the target color and back to roadColor. A ClearSaboteur message or
 * re-enabling resets the material and timer. When WorldID is 2, a different shader property, base
 * color and color set are used.
 */
using System.Resources;
using DG.Tweening;
using UnityEngine;

public class RoadChangeColor : MonoBehaviour
{
	private MeshRenderer mr;
	private float warningTime = 1f;
	private float destoryTime = 1.5f;
	private float animTime = 0.1f;
	private Tweener colorTW;
	private const string COLOR_PROPERTY = "_Color";
	private const string WORLD3_COLOR_PROPERTY = "_TintColor";
	private GameObject lightEffect;
	private float curTime = 0;
	private Color roadColor;

	private string warningColor = "FF8B8BFF";
	private string destoryColor = "FF8B8BFF";
	private string warningColor3 = "FFDBD328";
	private string destoryColor3 = "FF8B8B28";

	private void Awake()
	{
		mr = gameObject.GetComponent<MeshRenderer>();

		var lightEffectTF = gameObject.transform.GetChild(0);
		if (lightEffectTF == null)
		{
			Debug.LogError("light effect is null!");
		}
		else
		{
			lightEffect = lightEffectTF.gameObject;
			Util.SetActiveExten(lightEffect, false);
		}

		if (mr == null)
		{
			Debug.LogError("road mershRenderer is null!");
		}

		roadColor = IsWorld3() ? ToolMgr.HexToColor("00B2FF26") : Color.white;
		ClearColor();
	}

	private void OnEnable()
	{
		ClearColor();
		Send.RegisterMsg(SendType.ClearSaboteur, OnClearSaboteur);
	}

	private void OnDisable()
	{
		Send.UnregisterMsg(SendType.ClearSaboteur, OnClearSaboteur);
	}

	private void OnClearSaboteur(params object[] _objs)
	{
		ClearColor();
	}

	void Update()
	{
		if (SaboteurMgr.Instance.CurSaboteurInfo == null || mr == null)
		{
			Util.SetActiveExten(lightEffect, false);
			return;
		}

		if (SaboteurMgr.Instance.CurSaboteurInfo.CurState == SaboteurState.Wait)
		{
			Util.SetActiveExten(lightEffect, false);
			UpdateColor(warningTime, IsWorld3() ? ToolMgr.HexToColor(warningColor3) : ToolMgr.HexToColor(warningColor));
		}
		else if (SaboteurMgr.Instance.CurSaboteurInfo.CurState == SaboteurState.Destory)
		{
			Util.SetActiveExten(lightEffect, true);
			UpdateColor(destoryTime, IsWorld3() ? ToolMgr.HexToColor(destoryColor3) : ToolMgr.HexToColor(destoryColor));
		}
		else
		{
			Util.SetActiveExten(lightEffect, false);
		}
	}

	private void UpdateColor(float changeTime, Color changeColor)
	{
		// Once curTime has passed changeTime, this returns early. No new pulse starts until the
		// back tween's OnComplete resets curTime to 0, so each cycle is changeTime plus two
		// animTime tweens of 0.1 s.
		if (curTime > changeTime)
		{
			return;
		}

		curTime += Time.deltaTime;
		if (curTime >= changeTime)
		{
			if (colorTW != null)
			{
				colorTW.Kill();
			}

			string colorProperty = IsWorld3() ? WORLD3_COLOR_PROPERTY : COLOR_PROPERTY;
			// Tweens sharedMaterial, so every renderer using this material changes color together.
			colorTW = mr.sharedMaterial.DOColor(changeColor, colorProperty, animTime).OnComplete(() =>
			{
				colorTW = mr.sharedMaterial.DOColor(roadColor, colorProperty, animTime).OnComplete(() =>
				{
					curTime = 0;
				});
			});
		}
	}

	private void ClearColor()
	{
		curTime = 0;
		string colorProperty = IsWorld3() ? WORLD3_COLOR_PROPERTY : COLOR_PROPERTY;
		// Sets the color directly with no tween, restoring the base color at once.
		mr.sharedMaterial.SetColor(colorProperty, roadColor);
	}

	private bool IsWorld3()
	{
		return WorldMgr.Instance.WorldID == 2;
	}
}
