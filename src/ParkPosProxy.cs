/*
 * Builds a grid of posCount parking spots in Awake by cloning the first child, names them
 * ParkPos_0 upward, then destroys that template.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParkPosProxy : MonoBehaviour
{
    public float addPosX = -4f;
    public float addPosZ = -8f;
    public int posCount = 24;
    public int RowCount = 6;
    public Vector3 starPos = new Vector3(7.7f, 0f, -25.5f);

    private GameObject prefabGO;
    private List<GameObject> posList = new List<GameObject>();

    private void Awake()
    {
        prefabGO = this.transform.GetChild(0).gameObject;
        prefabGO.SetActive(false);
        for (int i = 0; i < posCount; i++)
        {
            GameObject posGO = Instantiate(prefabGO, this.transform);
            // Index i fills a row of RowCount spots along X, then steps once along Z: with
            // RowCount 6, i = 8 is column 2, row 1, at x = 7.7 - 8 = -0.3 and z = -25.5 - 8 =
            // -33.5.
            int column = i % RowCount;
            float x = starPos.x + column * addPosX;
            int row = i / RowCount;
            float z = starPos.z + row * addPosZ;
            posGO.transform.localPosition = new Vector3(x, 0f, z);
            posList.Add(posGO);
            posGO.SetActive(true);
        }
        for (int i = 0; i < posList.Count; i++)
        {
            posList[i].name = "ParkPos_" + i;
        }
        Destroy(prefabGO);
    }
}
