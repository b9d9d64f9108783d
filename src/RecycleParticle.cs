using UnityEngine;

/// <summary>
/// 池中的特效：播放后过 LIFE_TIME 秒自动回收到对象池。
/// </summary>
public class RecycleParticle : MonoBehaviour
{
    private const float LIFE_TIME = 2f;

    private float leftTime;

    public void Play()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
        {
            ps.Play(true);
        }
        leftTime = LIFE_TIME;
    }

    private void Update()
    {
        if (leftTime <= 0)
        {
            return;
        }
        leftTime -= Time.deltaTime;
        if (leftTime <= 0)
        {
            Singleton<ObjectPool>.Instance.Recycle(gameObject);
        }
    }

    private void OnDisable()
    {
        // A copy recycled early by its owner starts with no time left when reused.
        leftTime = 0;
    }
}
