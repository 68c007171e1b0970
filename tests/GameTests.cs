/*
 * Drives the whole game through a GameScene built fresh for each test, checking spawning,
 * particles, continues, countdown, game over, ads and unloading by what the scene shows
 * afterwards. The constructor clears static state so every test starts alike. Tests then advance
 * time with GameScene.Run or Engine.Step, raise game events with GameScene.Send and kill the hero
 * with HeroDies. The ad networks report what they show on the console, and Logged captures that
 * text so a test can check which network answered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Omen;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The game keeps static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each part of the game, through the scene that the example builds.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The scene under test; its roots (Enemies, Game, Effects) and its UI objects are what the
    /// assertions inspect.
    /// </summary>
    private readonly GameScene _scene;

    // Each test starts as the app does: nothing kept from an earlier scene, no prefs, ads in fill.
    public GameTests()
    {
        Engine.Unload();
        UnityEngine.Object.Destroy(GameObject.Find("Main"));
        UnityEngine.Object.Destroy(GameObject.Find("PoolManager"));
        PlayerPrefs.DeleteAll();
        Advertisement.NoFill = false;
        Timer.timeScale = 1;
        _scene = new GameScene();
        // A short first run lets the scene start up, so every test begins with the hero at its
        // origin and the first row of five blocks already spawned, as the boot and row tests
        // assert.
        GameScene.Run(0.05f);
    }

    /// <summary>
    /// These lists are rebuilt on each read, so a test can take counts before and after running the
    /// scene.
    /// </summary>
    private List<Enemy> Blocks => GameScene.Active<Enemy>(_scene.Enemies);
    private List<Shot> Heroes => GameScene.Active<Shot>(_scene.Game);
    private static GlobalData Data => GlobalData.SharedInstance();

    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs and returns everything written;
    /// the finally puts the real console back even when the action throws, so later tests are not
    /// left writing into a dead log.
    /// </summary>
    private static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void BootStartsARunWithOneHeroAndKeepsOnePoolManager()
    {
        Assert.False(_scene.UIContinue.activeSelf);
        Assert.False(_scene.UIGameResult.activeSelf);
        Shot hero = Assert.Single(Heroes);
        Assert.Equal(ConstData.HeroOriginPosition, hero.transform.position);
        Assert.Same(GameObject.Find("HeroBulletePool"), hero.BulletePool);

        // The pool manager outlives Engine.Unload: building a second scene must reuse the same
        // object instead of making another.
        GameObject pool = PoolManager.SharedInstance.gameObject;
        Engine.Unload();
        new GameScene();
        Assert.Same(pool, PoolManager.SharedInstance.gameObject);
    }

    [Fact]
    public void RowsOfFiveComeEveryTwoSecondsWithGrowingLifeAndThenABossColumn()
    {
        // With BossGenLevel at 3, the third row, arriving at four seconds, brings the boss column,
        // so the count is 5 + 5 + 6 = 16 blocks.
        _scene.Game.GetComponent<EnemyManager>().BossGenLevel = 3;
        List<Enemy> first = Blocks;
        Assert.Equal(5, first.Count);
        Assert.Single(first, b => b._color.Equals(Color.green));

        // Rows come every two seconds: at 1.9 s only the first row of five exists, and at 2.0 s
        // the second row makes ten.
        GameScene.Run(1.9f);
        Assert.Equal(5, Blocks.Count);
        GameScene.Run(0.1f);
        Assert.Equal(10, Blocks.Count);
        GameScene.Run(2f);
        Assert.Equal(16, Blocks.Count);

        // After a long step, the blocks beyond the first 16 must hold more life in total than the
        // first row did.
        Engine.Step(60f);
        Assert.True(Blocks.Skip(16).Sum(b => b._life) > first.Sum(b => b._life));
    }

    [Fact]
    public void HitsBringParticlesThatGoBackToTheirPoolsWhenTheyEnd()
    {
        GameScene.Send("OnEnemyExplose", new Vector3(1, 2, 5));
        GameScene.Send("OnEnemyHittedFlower", new Vector3(-1, 3, 5));
        // Sent with no position, this event adds no particle, so only two are active.
        GameScene.Send("OnEnemyExplose");
        List<ParticleSystem> particles = GameScene.Active<ParticleSystem>(_scene.Effects);
        Assert.Equal(2, particles.Count);
        // The event's z of 5 is not kept: the explosion lands at z 0 and the flower at z -1.
        Assert.Equal(new Vector3(1, 2, 0), particles[0].transform.position);
        Assert.Equal(new Vector3(-1, 3, -1), particles[1].transform.position);

        // After 1.1 s both effects have ended, and the pools hand back the very same objects,
        // showing they went back to their pools.
        GameScene.Run(1.1f);
        Assert.Empty(GameScene.Active<ParticleSystem>(_scene.Effects));
        Assert.Same(particles[0].gameObject, PoolManager.SharedInstance.GetObject("EnemyExplose"));
        Assert.Same(particles[1].gameObject, PoolManager.SharedInstance.GetObject("EnemyFlower"));
    }

    [Fact]
    public void TheFirstDeathOffersAContinueOnlyWithAnAdAndTheSecondEndsTheRun()
    {
        _scene.HeroDies();
        Assert.Empty(Heroes);
        Assert.True(_scene.UIContinue.activeSelf);

        // Dying again while the continue is offered ends the run, and this first game over shows
        // the rating panel before any result.
        _scene.HeroDies();
        Assert.False(_scene.UIContinue.activeSelf);
        Assert.True(_scene.RatePanel.activeSelf);

        GameScene.Send("OnUIRateClose");
        GameScene.Send("OnGameReplay");
        // With no ad in fill, the next run's first death skips the continue and goes straight to
        // the results, because the rating panel has already been shown.
        Advertisement.NoFill = true;
        _scene.HeroDies();
        Assert.False(_scene.UIContinue.activeSelf);
        Assert.True(_scene.UIGameResult.activeSelf);
    }

    [Fact]
    public void TheRingDrainsOverSpeedSecondsAndEndsTheCountdownOnce()
    {
        int over = 0;
        NotificationDelegate count = data => over++;
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnTimeCountOver", count);
        _scene.HeroDies();
        // The ring empties in one second here: at 0.5 s it is about half full and the over event
        // has not fired yet.
        GameScene.Run(0.5f);
        Assert.InRange(_scene.Ring.fillAmount, 0.49f, 0.51f);
        Assert.Equal(0, over);

        GameScene.Run(1f);
        // The listener is removed before asserting, since the static DefaultCenter outlives this
        // test and would keep calling it.
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnTimeCountOver", count);
        Assert.Equal(1, over);
        Assert.False(_scene.UIContinue.activeSelf);
    }

    [Fact]
    public void GameOverSavesTheScoreAndShowsTheRatingOnceThenResultsWithAlternatingInterstitials()
    {
        // With no fill the first death ends the run at once, so 40 plus the earlier total is saved
        // under TotalScore straight away.
        Advertisement.NoFill = true;
        UtilityHelper.updateScore(40);
        int total = Data._totalScore;
        _scene.HeroDies();
        Assert.Equal(total + 40, PlayerPrefs.GetInt("TotalScore"));
        Assert.True(_scene.RatePanel.activeSelf);
        Assert.False(_scene.UIGameResult.activeSelf);

        // Closing the rating panel is what brings up the results.
        GameScene.Send("OnUIRateClose");
        Assert.False(_scene.RatePanel.activeSelf);
        Assert.True(_scene.UIGameResult.activeSelf);

        Advertisement.NoFill = false;
        // Two more runs, each ended by two deaths with ads in fill, must log an AdMob interstitial
        // before a Unity Ads video, and the rating panel stays closed.
        string shown = Logged(() =>
        {
            for (int run = 0; run < 2; run++)
            {
                GameScene.Send("OnGameReplay");
                _scene.HeroDies();
                _scene.HeroDies();
            }
        });
        Assert.False(_scene.RatePanel.activeSelf);
        Assert.True(_scene.UIGameResult.activeSelf);
        Assert.Matches("AdMob shows an interstitial[^$]*Unity Ads shows video", shown);
    }

    [Fact]
    public void WatchingAnAdToContinueClearsTheFieldBringsAHeroAndBanksTheScore()
    {
        GameScene.Send("OnEnemyExplose", new Vector3(0, 0, 0));
        UtilityHelper.updateScore(30);
        int total = Data._totalScore;
        _scene.HeroDies();
        // Watching the rewarded video is what continues: the 30 points join the total, the blocks
        // and effects are cleared and a new hero appears.
        Assert.Contains("Unity Ads shows rewardedVideo", Logged(() => GameScene.Send("OnLookAdContinue")));
        Assert.Equal(total + 30, Data._totalScore);
        Assert.Empty(Blocks);
        Assert.Empty(GameScene.Active<ParticleSystem>(_scene.Effects));
        Assert.Single(Heroes);
        Assert.False(_scene.UIContinue.activeSelf);

        // The game over banks only the score won since the video.
        UtilityHelper.updateScore(35);
        // With the continue used, this single death ends the run and writes the saved total.
        _scene.HeroDies();
        Assert.Equal(total + 35, PlayerPrefs.GetInt("TotalScore"));
    }

    [Fact]
    public void ReplayAfterTheCountdownRanOutStartsAFreshRunThatOffersTheContinueAgain()
    {
        UtilityHelper.updateScore(25);
        _scene.HeroDies();
        // 1.1 s is past the one-second countdown, so the continue lapses and the run ends without
        // it.
        GameScene.Run(1.1f);
        GameScene.Send("OnUIRateClose");
        GameScene.Send("OnGameReplay");
        Assert.Equal(0, Data._currentScore);
        Assert.False(_scene.UIGameResult.activeSelf);
        Assert.Single(Heroes);
        // Replay has reset the score; 2.1 s later the next row has arrived, and this fresh run
        // offers the continue again on its first death.
        GameScene.Run(2.1f);
        Assert.NotEmpty(Blocks);

        _scene.HeroDies();
        Assert.True(_scene.UIContinue.activeSelf);
    }

    [Fact]
    public void WhileTheAppIsPausedNoBlocksComeAndTheCountdownStandsStill()
    {
        // While paused, three seconds bring no row and two seconds leave the ring full at 1.
        Engine.Pause(true);
        int blocks = Blocks.Count;
        GameScene.Run(3f);
        Assert.Equal(blocks, Blocks.Count);
        _scene.HeroDies();
        GameScene.Run(2f);
        Assert.Equal(1f, _scene.Ring.fillAmount);

        // Unpausing lets the countdown run again, and 1.1 s later it has ended.
        Engine.Pause(false);
        GameScene.Run(1.1f);
        Assert.False(_scene.UIContinue.activeSelf);
    }

    [Fact]
    public void AdsGoToTheNetworkWithTheLargerWeightAndTakeRemoteWeights()
    {
        // At first the rewarded video goes to Unity Ads; raising AdMob to 116 outweighs it and
        // sends rewarded videos and banners to AdMob.
        AdsController ads = AdsController.SharedInstance;
        Assert.Contains("Unity Ads shows rewardedVideo", Logged(ads.ShowRewardedVideo));
        ads.Admob_Weights = 116;
        Assert.Contains("AdMob shows a rewarded video", Logged(ads.ShowRewardedVideo));
        Assert.Contains("AdMob shows a banner", Logged(ads.RequestBanner));

        // A controller that started with AdMob switched off has nothing loaded there.
        UnityEngine.Object.Destroy(GameObject.Find("Main"));
        ads = AdsController.SharedInstance;
        ads.Admob_Weights = 0;
        GameScene.Run(0.05f);
        // Remote settings update the weights on the live controller, yet with nothing loaded on
        // AdMob the rewarded video still goes to Unity Ads.
        RemoteSettings.Set("admob_weight", 200);
        Assert.Equal(200, ads.Admob_Weights);
        Assert.Equal(101, ads.UnityAds_Weights);
        Assert.Contains("Unity Ads shows rewardedVideo", Logged(ads.ShowRewardedVideo));

        // With Unity Ads at zero and AdMob empty, a video request shows nothing and logs nothing.
        ads.UnityAds_Weights = 0;
        Assert.Equal("", Logged(ads.ShowVideo));
    }

    [Fact]
    public void AfterLeavingTheSceneItsScriptsHearNoEventsAndThePauseHooksAreCleared()
    {
        GameScene.Send("OnEnemyExplose", new Vector3(0, 0, 0));
        GameObject explosion = GameScene.Active<ParticleSystem>(_scene.Effects)[0].gameObject;
        UtilityHelper.updateScore(40);
        Engine.Unload();

        // After Engine.Unload the scene's scripts no longer react: the explosion is not reused,
        // replay leaves the score at 40, and the device pause and resume hooks are null.
        GameScene.Send("OnEnemyExplose", new Vector3(0, 0, 0));
        GameScene.Send("OnGameReplay");
        Assert.False(explosion.activeSelf);
        Assert.Equal(40, Data._currentScore);
        Assert.Null(DeviceListener.PauseEvent);
        Assert.Null(DeviceListener.ResumeEvent);
    }
}
