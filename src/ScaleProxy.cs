/*
 * Pulses the object's uniform scale between minScale and maxScale at speed units per second,
 * starting from its X scale at Awake.
 */
using UnityEngine;

public class ScaleProxy : MonoBehaviour
{
    public float maxScale = 1;

    public float minScale = 1;

    public float speed = 1;

    private float curScale = 0;

    private Vector3 startScale;

    private bool isScaleUp = true;

    void Awake()
    {
        startScale = this.transform.localScale;
        curScale = startScale.x;
    }

    void Update()
    {
        if (isScaleUp)
        {
            curScale += Time.deltaTime * speed;
            this.transform.localScale = new Vector3(curScale, curScale, curScale);
            // The direction flips only after a bound is passed, so the scale can overshoot
            // maxScale or minScale by up to one frame's step.
            if (curScale >= maxScale) isScaleUp = false;
        }
        else
        {
            curScale -= Time.deltaTime * speed;
            this.transform.localScale = new Vector3(curScale, curScale, curScale);
            if (curScale <= minScale) isScaleUp = true;
        }
    }
}
