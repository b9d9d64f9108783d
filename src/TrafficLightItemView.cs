/*
 * View for the traffic-light prop. It caches the light's MeshRenderer, the children of "parkView"
 * and red and green materials loaded by name. It then swaps the light material and shows one
 * parking child at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficLightItemView : MonoBehaviour
{
    MeshRenderer redLightMR;
    Material redLight;
    Material greenLight;
    List<GameObject> parkViewList = new List<GameObject>();
    void Awake()
    {
        redLightMR = Util.GetChildControl<MeshRenderer>(gameObject, "readLight");
        Transform parkViewTR = Util.GetChildControl<Transform>(gameObject, "parkView");
        for (int i = 0; i < parkViewTR.childCount; i++)
        {
            parkViewList.Add(parkViewTR.GetChild(i).gameObject);
        }
        redLight = Singleton<LocalAssetMgr>.Instance.Load_Material("RedLight");
        greenLight = Singleton<LocalAssetMgr>.Instance.Load_Material("GreenLight");
    }
    public void SetParkViews(int index)
    {
        for (int i = 0; i < parkViewList.Count; i++)
        {
            // An index outside the list, such as -1, hides every parking child.
            parkViewList[i].SetActive(index == i);
        }
    }
    public void SetLight(bool isGreen)
    {
        redLightMR.material = isGreen ? greenLight : redLight;
    }
}
