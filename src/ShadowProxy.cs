/*
 * Sets the shadow sprite's colour from a per-world table each time the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShadowProxy : MonoBehaviour
{
    private SpriteRenderer sr = null;
    private List<Color> colorList;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();

        colorList = new List<Color>();
        colorList.Add(ToolMgr.HexToColor("00000033"));
        colorList.Add(ToolMgr.HexToColor("00000033"));
        colorList.Add(ToolMgr.HexToColor("00000033"));
        colorList.Add(ToolMgr.HexToColor("00000033"));
        colorList.Add(ToolMgr.HexToColor("00000033"));
    }

    private void OnEnable()
    {
        int worldId = Singleton<WorldMgr>.Instance.WorldID;
        // WorldID indexes the five-entry list directly, so it must be 0 to 4 or the lookup throws.
        sr.color = colorList[worldId];
    }

    private void OnDisable()
    {
    }

}
