/*
 * Spawns a pooled "light" particle every time seconds, at this object's position plus an offset
 * and with its rotation, under a root object created in Awake.
 */
using UnityEngine;

public class CreateEffect : MonoBehaviour
{
    [SerializeField]
    private Vector3 pos;
    [SerializeField]
    private float time = 2f;
    private Transform effectRoot;
    private float curTime;


    private void Awake()
    {
        effectRoot = new GameObject("EffectRoot").transform;
    }


    void OnEnable()
    {

    }

    private void OnDisable()
    {

    }

    private void Update()
    {
        UpdateEffect();
    }

    private void UpdateEffect()
    {
        curTime += Time.deltaTime;
        if (curTime >= time)
        {
            // Resetting to 0 drops any overshoot, so on uneven frames the intervals run slightly
            // longer than time.
            curTime = 0f;
            GameObject go = Singleton<ObjectPool>.Instance.Get("Particles", "light");
            go.transform.SetParent(effectRoot);
            go.transform.position = this.transform.position + pos;
            go.transform.rotation = this.transform.rotation;
        }
    }
}
