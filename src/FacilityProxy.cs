/*
 * Base lifecycle: Init, OnOpen and OnClose required; OnEndOpen optional.
 */
using DG.Tweening;
using UnityEngine;

public abstract class FacilityProxy : MonoBehaviour
{
    public abstract void Init();
    public abstract void OnOpen();
    public abstract void OnClose();
    public virtual void OnEndOpen()
    {

    }
}
