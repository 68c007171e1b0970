/*
 * Wraps the Unity Ads placements "video" and "rewardedVideo" for AdsController. Awake makes the
 * newest component the static instance and initialises the SDK with test mode off. Readiness
 * checks ask the SDK about one placement each. A rewarded show attaches HandleShowResult, which
 * calls the stored delegate only for a finished view.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class UnityAds : MonoBehaviour
{
    private static UnityAds instance = null;
    private string UnityAdsId = "YOUR_UNITY_ADS_GAME_ID";

    private OnRewardedVideoFinished _onRewardVideoFinished;

    private bool testflag = false;


    public OnRewardedVideoFinished onRewardedVideoFinished
    {
        get { return _onRewardVideoFinished; }
        set { _onRewardVideoFinished = value; }
    }
    public static UnityAds SharedInstance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;
        Debug.Log("ANDROID ~~~~~~~~~~~~~~~~~~~~~~~~~~" + UnityAdsId);
        Advertisement.Initialize(UnityAdsId, testflag);

    }
    // Use this for initialization
    void Start()
    {
        
    }
    public void Init()
    {
        
    }

    public bool isVideoReady()
    {
        return Advertisement.IsReady("video");
    }
    public bool IsRewardedVideoReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }
    public bool ShowRewardedVideo()
    {
        // Returns false without showing when the placement is not ready.
        if (!IsRewardedVideoReady())
        {
            return false;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
        return true;
    }
    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            if (_onRewardVideoFinished != null)
            {
                _onRewardVideoFinished();
            }
        }
        else if (result == ShowResult.Skipped)
        {
            // Skips and failures are only logged; the reward delegate is not called.
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
    public bool ShowVideo()
    {
        // Shown without a readiness check, and true is returned either way.
        Advertisement.Show("video");
        return true;
    }
}
