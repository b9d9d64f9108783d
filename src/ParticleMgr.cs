/*
 * Spawns pooled particle effects by type, taking each object from the ObjectPool "Particles" group
 * under the enum's name, placing it, and starting it through a RecycleParticle component attached
 * with AddMissingComponent. Init warms the pool by creating five common effects once and handing
 * each straight back with Recycle. The three CreateParticle overloads differ only in placement:
 * local position under a Transform parent, world position with no parent, or anchored UI position
 * before moving under MainWindow's clickRootRT. ParticleType.None returns null from every
 * overload, so callers must check.
 */
using UnityEngine;

public class ParticleMgr : Singleton<ParticleMgr>
{
    public void Init()
    {
        PreLoadPrefab();
    }

    /// <summary>
    /// 预加载所有常用特效
    /// </summary>
    void PreLoadPrefab()
    {
        // Each effect is created at the origin and recycled at once, so the pool already holds an
        // instance before gameplay asks for one.
        GameObject obj = CreateParticle(ParticleType.coin, Vector3.zero);
        Singleton<ObjectPool>.Instance.Recycle(obj, false);
        obj = CreateParticle(ParticleType.moreCoin, Vector3.zero);
        Singleton<ObjectPool>.Instance.Recycle(obj, false);
        obj = CreateParticle(ParticleType.collect, Vector3.zero);
        Singleton<ObjectPool>.Instance.Recycle(obj, false);
        obj = CreateParticle(ParticleType.Smoke, Vector3.zero);
        Singleton<ObjectPool>.Instance.Recycle(obj, false);
        obj = CreateParticle(ParticleType.ribbon, Vector3.zero);
        Singleton<ObjectPool>.Instance.Recycle(obj, false);
    }

    public GameObject CreateParticle(ParticleType type, Transform parent, Vector3 spawnPos)
    {
        if (type == ParticleType.None) { return null; }
        var particleObj = Singleton<ObjectPool>.Instance.Get("Particles", type.ToString(), parent, false);
        // The position is local, so spawnPos is an offset from the parent, not a world point.
        particleObj.transform.localPosition = spawnPos;
        particleObj.AddMissingComponent<RecycleParticle>().Play();
        return particleObj;
    }

    public GameObject CreateParticle(ParticleType type, Vector3 spawnPos)
    {
        if (type == ParticleType.None) { return null; }
        GameObject particleObj = Singleton<ObjectPool>.Instance.Get("Particles", type.ToString(), false);
        RecycleParticle rp = particleObj.AddMissingComponent<RecycleParticle>();
        particleObj.transform.position = spawnPos;
        rp.Play();
        return particleObj;
    }

    public GameObject CreateParticle(ParticleType type, Vector2 spawnPos,RectTransform parent)
    {
        if (type == ParticleType.None) { return null; }
        GameObject particleObj = Singleton<ObjectPool>.Instance.Get("Particles", type.ToString(),parent, false);
        RecycleParticle rp = particleObj.AddMissingComponent<RecycleParticle>();
        particleObj.GetComponent<RectTransform>().anchoredPosition = spawnPos;
        // SetParent keeps world position by default, so the point worked out under the first
        // parent is held under the click root.
        particleObj.transform.SetParent(MainWindow.Instance.clickRootRT);
        rp.Play();
        return particleObj;
    }

}
