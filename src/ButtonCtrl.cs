/*
 * UI button handlers. The rate and privacy clicks open their pages through the HWManager
 * singleton; the more and rank clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCtrl : MonoBehaviour
{
    public void OnMoreClick()
    {
        
    }
    public void OnRateClick()
    {
        SingletonMonoBehavior<HWManager>.Instance.OpenRateUrl();
    }
    public void OnPrivacyClick()
    {
        SingletonMonoBehavior<HWManager>.Instance.OpenPrivacyUrl();
    }
    public void OnRankClick()
    {
        
    }
}
