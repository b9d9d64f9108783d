/*
 * Binds a park GameObject to one ParkInfo, moving it to the slot's position and showing it;
 * ClearData only drops the reference and leaves the object active where it was.
 */
using UnityEngine;

public class ParkItemView
{
    private GameObject itemGO;

    public ParkInfo CurParkInfo
    {
        get;
        private set;
    }
    public ParkItemView(GameObject _itemGO)
    {
        this.itemGO = _itemGO;
    }
    public void SetData(ParkInfo _parkInfo)
    {
        this.CurParkInfo = _parkInfo;
        this.itemGO.transform.position = this.CurParkInfo.ParkPos;
        this.itemGO.SetActive(true);
    }
    public void ClearData()
    {
        this.CurParkInfo = null;
    }
}
