using UnityEngine;

/// <summary>
/// Pulses scale between minScale and maxScale, starting from the initial x scale.
/// </summary>
public class ScaleProxy : MonoBehaviour
{
    public float maxScale = 1;

    public float minScale = 1;

    public float speed = 1;

    private float timer = 0;

    private Vector3 local;

    private bool isScale = true;

    void Awake()
    {
        local = this.transform.localScale;
        timer = local.x;
    }

    void Update()
    {
        if (isScale)
        {
            timer += Time.deltaTime * speed;
            this.transform.localScale = new Vector3(timer, timer, timer);
            // Any overshoot past a bound is kept, so the scale goes slightly beyond it for one
            // frame.
            if (timer >= maxScale) isScale = false;
        }
        else
        {
            timer -= Time.deltaTime * speed;
            this.transform.localScale = new Vector3(timer, timer, timer);
            if (timer <= minScale) isScale = true;
        }
    }
}
