/*
 * Drives a run from start through game over and continue. Start resets the level, hides the
 * continue and result panels and spawns the hero. It also subscribes to replay, death, countdown,
 * ad-continue and rating-close notifications, to app pause and resume, and to the rewarded-video
 * callback; OnDestroy undoes these. A death pauses the enemies and may offer one continue when an
 * ad is ready, and continuing resets enemies, effects and hero through GameContinue. At game over
 * the unbanked score is added to the total and saved, then either the rating prompt or an
 * interstitial and the results panel appear.
 */
using UnityEngine;
using Omen;

public delegate void DeviceListenerEvent();
public class GameLogic : MonoBehaviour, IGamePlay {

    public GameObject UIContinue;
    private int _curContinueCount;
    // The part of the run's score that a rewarded video has banked already.
    private int _bankedScore;

    public GameObject UIGameResult;

    private bool _isPriority = true;

    // Use this for initialization
    void Start () {

        GlobalData.SharedInstance().levelInit();

        if (UIContinue)
        {
            UIContinue.SetActive(false);
        }
        if (UIGameResult)
        {
            UIGameResult.SetActive(false);
        }
        enemyManager = GetComponent<EnemyManager>();
        exploseManager = GetComponent<ExploseManager>();
        popupRate = GetComponent<PopupRate>();



        NotificationDelegateCenter.DefaultCenter.addEventListener("OnGameReplay", OnGameReplay);
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnHeroDead", OnHeroDead);
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnTimeCountOver", OnTimeCountOver);
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnLookAdContinue", OnLookAdContinue);
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnUIRateClose", OnUIRateClose);



        // Two lets the first death offer a continue and the next one end the run.
        _curContinueCount = 2;
        initHero();

        DeviceListener.PauseEvent += delegate () {OnAppPause(); };
        DeviceListener.ResumeEvent += delegate () { OnAppResume(); };
        AdsController.SharedInstance.setRewardedVideoFinishedDelegate(onRewardedVideoFinished);
    }

    private void OnDestroy()
    {
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnGameReplay", OnGameReplay);
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnHeroDead", OnHeroDead);
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnTimeCountOver", OnTimeCountOver);
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnLookAdContinue", OnLookAdContinue);
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnUIRateClose", OnUIRateClose);

        // Assigning null clears every handler on these events, not only the two added in Start.
        DeviceListener.PauseEvent = null;
        DeviceListener.ResumeEvent = null;
        // Cleared so ad results no longer call into this object after it is destroyed.
        AdsController.SharedInstance.setRewardedVideoFinishedDelegate(null);
    }

    private void onRewardedVideoFinished()
    {
        // Only the part earned since the last banking is added. Example: a current score of 500
        // with 200 banked adds 300, and 500 becomes the banked mark.
        GlobalData.SharedInstance().updateTotalScore((int)GlobalData.SharedInstance()._currentScore - _bankedScore);
        _bankedScore = (int)GlobalData.SharedInstance()._currentScore;
        GlobalData.SharedInstance().saveData(VariableKey.TotalScore, true);
        NotificationDelegateCenter.DefaultCenter.dispatchEvent("OnUIReflash", null);
    }

    private void OnAppPause()
    {
        // Zeroes Omen.Timer's time scale while the app is in the background; resume sets it back
        // to 1.
        Omen.Timer.timeScale = 0.0f;
    }
    private void OnAppResume()
    {
        Omen.Timer.timeScale = 1.0f;
    }
    private void initHero()
    {
        GameObject hero = PoolManager.SharedInstance.GetObject("Hero");
        if (hero)
        {
            hero.SetActive(true);
            hero.transform.parent = gameObject.transform;
            hero.transform.position = ConstData.HeroOriginPosition;
            hero.transform.rotation = Quaternion.identity;

            Shot shot = hero.GetComponent<Shot>();
            if (shot)
            {
                // The bullet pool is found by object name each time the hero is placed.
                shot.BulletePool = GameObject.Find("HeroBulletePool");
            }
        }
    }

    public void OnGameReplay(Notification data)
    {
        GlobalData.SharedInstance().levelInit();
        // A new run has nothing banked, so the next banking counts from zero.
        _bankedScore = 0;
        UtilityHelper.updateScore(0);
        GameContinue();

    }
    public void OnHeroDead(Notification data)
    {
        if(enemyManager != null)
        {
            enemyManager.pause();
        }
        
        // Trace: 2 becomes 1 on the first death and a continue is offered. After continuing, the
        // next death makes 0 and ends the run, so a run gets at most one continue.
        if(--_curContinueCount > 0)
        {
            if (AdsController.SharedInstance.IsRewardedVideoReady() || AdsController.SharedInstance.IsInterstitialLoaded())
            {
                PopupUIContinue();
            }
            else
            {
                // With no ad ready there is no continue, so the count is reset and the run ends at
                // once.
                _curContinueCount = 2;
                OnTimeCountOver(null);
            }
        }
        else
        {
            _curContinueCount = 2;
            OnTimeCountOver(null);
        }
    }

    void OnTimeCountOver(Notification data)
    {
        _curContinueCount = 2;
        if (UIContinue)
        {
            UIContinue.SetActive(false);
        }

        // The score not banked yet is saved before the rating prompt or results screen appears.
        GlobalData.SharedInstance().updateTotalScore((int)GlobalData.SharedInstance()._currentScore - _bankedScore);
        GlobalData.SharedInstance().saveData(VariableKey.TotalScore, true);

        // If the rating prompt opens, the results panel waits for OnUIRateClose.
        bool bshowrate = false;
        if (popupRate)
        {
            bshowrate = popupRate.Rate();
        }
        if (bshowrate == false && UIGameResult)
        {
            // The 115/110 pair flips at each game over, so the interstitial's first network
            // alternates: Admob at the first game over, Unity at the next.
            if (_isPriority)
            {
                AdsController.SharedInstance.Admob_Weights = 115;
                AdsController.SharedInstance.UnityAds_Weights = 110;
            }
            else
            {
                AdsController.SharedInstance.Admob_Weights = 110;
                AdsController.SharedInstance.UnityAds_Weights = 115;
            }
            _isPriority = !_isPriority;
            AdsController.SharedInstance.ShowInterstitial();
            UIGameResult.SetActive(true);
        }
    }
    private void OnUIRateClose(Notification data)
    {
        if (UIGameResult)
        {
            UIGameResult.SetActive(true);
        }
    }
    void OnLookAdContinue(Notification data)
    {
        bool bflag = false;
        if (AdsController.SharedInstance.IsRewardedVideoReady())
        {
            // The run resumes right after the rewarded video is asked to show, without waiting for
            // its result; finishing the video only banks score through onRewardedVideoFinished.
            AdsController.SharedInstance.ShowRewardedVideo();
            bflag = true;

        }
        else
        {
            // Falls back to an interstitial, and continues only when one was shown.
            bflag = AdsController.SharedInstance.ShowInterstitial();
        }
        if (bflag)
        {
            GameContinue();
        }   
    }
    private void GameContinue()
    {
        // Enemy state and pooled enemies and effects are reset before a fresh hero is placed.
        if (enemyManager != null)
        {
            enemyManager.replay();
        }

        if (exploseManager != null)
        {
            exploseManager.replay();
        }

        if (UIContinue)
        {
            UIContinue.SetActive(false);
        }

        if (UIGameResult)
        {
            UIGameResult.SetActive(false);
        }

        initHero();
    }

    private void PopupUIContinue()
    {
        if (UIContinue)
        {
            UIContinue.SetActive(true);
        }
    }
    
    private EnemyManager enemyManager;
    private ExploseManager exploseManager;

    private PopupRate popupRate;
}
