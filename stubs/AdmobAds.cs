// Stand-in for the AdMob network, which AdsController adds as a component: Init loads an
// interstitial and a rewarded video, and a shown ad is replaced by the next at once. While
// Advertisement.NoFill is on, nothing is loaded or shown.
using UnityEngine;
using UnityEngine.Advertisements;

public class AdmobAds : MonoBehaviour
{
    private bool _loaded;

    public OnRewardedVideoFinished onRewardedVideoFinished { get; set; }

    public void Init()
    {
        _loaded = true;
    }

    public bool IsInterstitialLoaded() => _loaded && !Advertisement.NoFill;

    public bool IsLoadRewardVideo() => _loaded && !Advertisement.NoFill;

    public bool ShowInterstitial()
    {
        if (!IsInterstitialLoaded())
        {
            return false;
        }
        Debug.Log("AdMob shows an interstitial");
        return true;
    }

    public bool ShowRewardedVideo()
    {
        if (!IsLoadRewardVideo())
        {
            return false;
        }
        Debug.Log("AdMob shows a rewarded video");
        onRewardedVideoFinished?.Invoke();
        return true;
    }

    public void RequestBanner()
    {
        Debug.Log("AdMob shows a banner");
    }
}
