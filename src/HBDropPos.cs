/*
 * One spawn slot: its anchor object, that object's Button, and the drop placed there, which is
 * null when the slot is free.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HBDropPos
{
    public GameObject go;  //挂载点

    Button btnClick;

    public HBDropProxy hbDrop;

    public HBDropPos(GameObject _go)
    {
        go = _go;
        btnClick = go.GetComponent<Button>();
    }
}
