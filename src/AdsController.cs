/*
 * Routes ad requests between two networks: an AdmobAds and a UnityAds component, which Start adds
 * to the shared instance's game object. Each query or show call prefers Admob only when
 * Admob_Weights is strictly greater than UnityAds_Weights. Otherwise, or when Admob cannot serve,
 * it goes to Unity. The weights come from the inspector, from remote settings through
 * RemoteUpdate, and from GameLogic, which swaps them between games. A rewarded-video callback is
 * stored and passed to both networks, so setting it before Start still reaches them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Omen;
public delegate void OnRewardedVideoFinished();

public class AdsController : MonoBehaviour
{
    private static AdsController instance = null;
    private AdmobAds _admobAds;
    private UnityAds _unityAds;
    private OnRewardedVideoFinished _onRewardedVideoFinished;

    private bool UseUnity = true;

    public int Admob_Weights = 115;
    public int UnityAds_Weights = 115;

    private int _lastAdmobWeights;

    public static AdsController SharedInstance
    {
        get {
            if (instance == null)
            {
               // Created on first access through MainComponentManger; later accesses return the
               // same object.
               instance = MainComponentManger.AddMainComponent<AdsController>();
            }
            return instance;
        }
    }
    private void Awake()
    {
    }
    public void Init()
    {

    }
    // Use this for initialization
    void Start()
    {
        _admobAds = SharedInstance.gameObject.AddComponent<AdmobAds>();
        _unityAds = SharedInstance.gameObject.AddComponent<UnityAds>();
        setRewardedVideoFinishedDelegate(_onRewardedVideoFinished);
        RemoteSettings.Updated += RemoteUpdate;

        // A network whose weight is 0 or less is not initialised here.
        if (Admob_Weights > 0)
        {
            _admobAds.Init();
        }
        if (UnityAds_Weights > 0)
        {
            _unityAds.Init();
        }
        // Kept so that RemoteUpdate logs only when the Admob weight changes.
        _lastAdmobWeights = Admob_Weights;

        Debug.Log("Admob_Weights= "+ Admob_Weights);
    }

    private void RemoteUpdate()
    {
        // Missing keys fall back to 101 each, and equal weights send every call below to Unity
        // first.
        Admob_Weights = RemoteSettings.GetInt("admob_weight", 101);
        UnityAds_Weights = RemoteSettings.GetInt("unityads_weight", 101);
        if (_lastAdmobWeights != Admob_Weights)
        {
            Debug.Log("change value" + Admob_Weights);

        }
        _lastAdmobWeights = Admob_Weights;
    }


    //广告辅助SDK
    public void RequestBanner()
    {
        this._admobAds.RequestBanner();
    }
    public bool IsRewardedVideoReady()
    {
        bool bready = false;
        // Ties go to Unity: with both weights at their default of 115, Admob is never asked.
        if (Admob_Weights > UnityAds_Weights)
        {
            bready = _admobAds.IsLoadRewardVideo();
            if (bready)
            {
                return bready;
            }
        }
        if (UseUnity)
        {
            bready =_unityAds.IsRewardedVideoReady();
        }
        return bready;
    }
    public void ShowRewardedVideo()
    {
        bool bshowadmob = false;
        if (Admob_Weights > UnityAds_Weights)
        {
            bshowadmob = _admobAds.ShowRewardedVideo();
            if (bshowadmob)
            {
                return;
            }
        }
        if(UseUnity)
        {
            _unityAds.ShowRewardedVideo();
            return;
        }
    }
    public void ShowVideo()
    {
        if (UnityAds_Weights <= 0)
        {
            return;
        }
        _unityAds.ShowVideo();
    }
    public bool IsInterstitialLoaded()
    {
        // Unlike ShowInterstitial, a favoured Admob is asked alone here, with no fallback to
        // Unity's video placement.
        if (Admob_Weights > UnityAds_Weights)
        {
            return _admobAds.IsInterstitialLoaded();
        }
        else
        {
            if (UseUnity)
            {
                return _unityAds.isVideoReady();
            }
        }
        return false;
    }
    public bool ShowInterstitial()
    {
        if (Admob_Weights > UnityAds_Weights)
        {
            bool bshowadmob = _admobAds.ShowInterstitial();
            if (bshowadmob)
            {
                return true;
            }
        }
        if (UseUnity)
        {
            // Unity's ShowVideo reports true, so this branch returns true once reached.
            return _unityAds.ShowVideo();
        }
        return false;
    }
    public void setRewardedVideoFinishedDelegate(OnRewardedVideoFinished rewardeddelegate)
    {
        // Kept, so that Start hands it on to the networks it creates.
        _onRewardedVideoFinished = rewardeddelegate;
        // Unity's object bool check is false before Start has added the components, so an early
        // call only stores the delegate.
        if (this._admobAds) {
            this._admobAds.onRewardedVideoFinished = rewardeddelegate;
        }
        if (this._unityAds)
        {
            this._unityAds.onRewardedVideoFinished = rewardeddelegate;
        }
    }
}
