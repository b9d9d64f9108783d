/*
 * Lays out the children already under this object in a grid at Awake and renames them
 * titleName_index in child order; no objects are created.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParkPosSortProxy : MonoBehaviour
{
    public float addPosX = -4f;
    public float addPosZ = -8f;
    public int RowCount = 6;
    public Vector3 starPos = new Vector3(7.7f, 0f, -25.5f);
    public string titleName = "CarPos";

    private GameObject prefabGO;
    private List<GameObject> posList = new List<GameObject>();

    private void Awake()
    {
        prefabGO = this.transform.GetChild(0).gameObject;
        int count = this.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject posGO = this.transform.GetChild(i).gameObject;
            // Here the row index steps along X and the column along Z: with RowCount 6, child 7 is
            // row 1, column 1, at x = 3.7 and z = -33.5, with y taken from starPos.
            int row = i / RowCount;
            float x = starPos.x + row * addPosX;
            int column = i % RowCount;
            float z = starPos.z + column * addPosZ;
            posGO.transform.localPosition = new Vector3(x, starPos.y, z);
            posList.Add(posGO);
            posGO.SetActive(true);
        }
        for (int i = 0; i < posList.Count; i++)
        {
            posList[i].name = string.Format("{0}_{1}", titleName, i);
        }
    }
}
