/*
 * Spawns a ring of pooled flying reward icons, giving each of count icons an equal share of gain
 * and an angle step of 360/count.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

public class GainCoinCtrl : SingletonMonoBehavior<GainCoinCtrl>
{   //飞金币效果
    public void ShowFlyEffect(
        HBConfig _config,
        int gain,
        Vector3 start,
        Vector3 final,
        bool auto = false,
        int count = 15,
        bool animFly = false
    )
    {
        float size = 0.75f;
        Transform parent = UIRootTwoD.Instance.modalCanvas.transform;

        float deltaRot = 360f / count;
        for (int i = 0; i < count; i++)
        {
            var proxy = Util.AddMissingComponent<HBFlyProxy>(Singleton<ObjectPool>.Instance.Get("HB", auto ? "HBFly" : "HBTouch"));
            proxy.transform.SetParent(parent);
            proxy.Init(_config, auto);
            // Integer division: gain 100 over 15 icons gives 6 each, 90 in total. The 0.75 size
            // fills Spawn's radius argument. With count 0 the loop never runs.
            proxy.Spawn(gain / count, start, final, size, 0f, deltaRot * i, animFly: animFly);
        }
    }
}
