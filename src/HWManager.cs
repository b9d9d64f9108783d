/*
 * Boot object that survives scene loads. On Start it initialises the data, analytics, ad and
 * reward singletons in order; it also ticks Admanager every frame, resets ad state on focus loss,
 * and opens the rating and privacy pages.
 */
using DG.Tweening;
using MK.Glow;
using UnityEngine;

public class HWManager : SingletonMonoBehavior<HWManager>
{
    private const string appid = "";
    private const string developId = "";

    void Start()
    {
        DontDestroyOnLoad(gameObject);
 
        //初始化数据
        Singleton<JsonMgr>.Instance.Init();
        //初始化统计SDK
        Singleton<GameAnalytics>.Instance.Init();
        //初始化广告
        Singleton<Admanager>.Instance.Init();

        // HBMgr.Init reads from NORTETECMgr before NORTETECMgr.Init runs on the next line.
        SingletonMonoBehavior<HBMgr>.Instance.Init();
        Singleton<NORTETECMgr>.Instance.Init();
    }
    
    public void OpenRate()
    {
        // AndroidJavaClass binds to a Java class through JNI, so this has an effect only in an
        // Android player.
        AndroidJavaClass rm = new AndroidJavaClass("com.aar.rate.RateUtils");
        if (rm != null)
        {
            rm.CallStatic("ShowRate");
        }
    }

    private string shareUrl = "https://itunes.apple.com/cn/app/id";
    private string rateUrl = string.Format("https://itunes.apple.com/cn/app/id{0}?mt=8",appid);
    private string privacyUrl = "https://studio.example/2019/01/privacy-policy.html";
    private string selfInfoUrl = "https://config.example/gamectrl/master/ctrl.txt";

    public void OpenRateUrl()
    {
        Application.OpenURL(rateUrl);
    }

    public void OpenPrivacyUrl()
    {
        Application.OpenURL(privacyUrl);
    }
    public void OnOpenRankFail()
    {
    }

    private void Update()
    {    
        Singleton<Admanager>.Instance.OnUpdate();
    }
    
    /// <summary>
    /// Unity passes false when the app loses focus, for example when it goes to the background, and
    /// the interstitial state is reset then.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            Singleton<Admanager>.Instance.ResetShowInter();
        }
    }
}
