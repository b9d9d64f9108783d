/*
 * Plain component whose inspector values describe a window's type, animations, masking, group,
 * animation time and positions.
 */
using UnityEngine;

public class WindowInfo : MonoBehaviour
{
	public WindowType windowType;
	public OpenAnimType animType;
	public CloseAnimType closeAnim;
	public bool closeOnEmpty;
	public bool mask;
	public int group;
	public float animTime = 0.3f;
	public Vector3 defaultPos = Vector3.zero;
	public Vector3 openPos = Vector3.zero;
}
