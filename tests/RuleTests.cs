/*
 * Checks the lower-level rules the game relies on, each on its own object rather than through a
 * full scene: row generation by LevelMaker, rewarding by UnityAds, reuse by PoolManager, and
 * dispatch by NotificationDelegateCenter while handlers are being removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Omen;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The rules that the game rests on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ARowHasOneGreenCellAndABossColumnTwoTallInTheFirstFourCells()
    {
        LevelMaker maker = new LevelMaker();
        maker.Init();
        LevelMaker.EnemyDifficult difficult = new LevelMaker.EnemyDifficult();
        // Each kind of block gets a life range, and the first argument of generateEnemyInfo scales
        // it: a boss range of 2 to 3 with 100 gives the 200 to 300 checked below.
        difficult._lowLifeEnemy._lifeBegin = 0.8f;
        difficult._lowLifeEnemy._lifeEnd = 1f;
        difficult._normalEnemyLife._lifeBegin = 1f;
        difficult._normalEnemyLife._lifeEnd = 1.5f;
        difficult._bossLife._lifeBegin = 2f;
        difficult._bossLife._lifeEnd = 3f;
        for (int row = 0; row < 40; row++)
        {
            // Odd rows ask for a boss and even rows do not, so the rows alternate between five and
            // six cells.
            difficult._genBossLevel = row % 2;
            maker.generateEnemyInfo(100, ref difficult, 0, 0);
            // Only the first getCurrentEnemyCount entries belong to the row just generated.
            List<LevelMaker.EnemyCreateInfo> cells = maker.getEnemyInfo().Take(maker.getCurrentEnemyCount()).ToList();
            Assert.Single(cells, c => c.color.Equals(Color.green));
            Assert.Equal(5 + row % 2, cells.Count);
            if (row % 2 == 1)
            {
                // The boss is the one column holding two cells, stacked at heights 0 and 1.5.
                IGrouping<float, LevelMaker.EnemyCreateInfo> boss = cells.GroupBy(c => c.pos.x).Single(column => column.Count() == 2);
                Assert.InRange(boss.Key, 0f, 4.5f);
                Assert.Equal(new[] { 0f, 1.5f }, boss.Select(c => c.pos.y));
                Assert.All(boss, c => Assert.InRange(c.life, 200, 300));
            }
        }
    }

    [Fact]
    public void UnityAdsRewardsOnlyAFinishedVideo()
    {
        UnityAds ads = new GameObject("Ads").AddComponent<UnityAds>();
        int rewards = 0;
        ads.onRewardedVideoFinished = () => rewards++;
        // HandleShowResult is private, so it is called by reflection with skipped and failed
        // results, and neither of them may reward.
        MethodInfo handleShowResult = typeof(UnityAds).GetMethod("HandleShowResult", BindingFlags.Instance | BindingFlags.NonPublic);
        handleShowResult.Invoke(ads, new object[] { ShowResult.Skipped });
        handleShowResult.Invoke(ads, new object[] { ShowResult.Failed });
        // With no fill ShowRewardedVideo returns false and gives no reward; with fill it returns
        // true and the finished video rewards once.
        Advertisement.NoFill = true;
        Assert.False(ads.ShowRewardedVideo());
        Advertisement.NoFill = false;
        Assert.Equal(0, rewards);

        Assert.True(ads.ShowRewardedVideo());
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void PoolsReuseWhatComesBackDropTheDestroyedAndHaveNothingForAnUnknownPrefab()
    {
        Engine.Prefab("Prefabs/Crate");
        PoolManager pool = new GameObject("Pool").AddComponent<PoolManager>();
        GameObject first = pool.GetObject("Crate");
        GameObject second = pool.GetObject("Crate");
        Assert.NotSame(first, second);
        // Objects are handed out inactive, and two taken without recycling are distinct.
        Assert.False(first.activeSelf);

        // After RecycleAll the next GetObject hands back the second object. Once the first is
        // destroyed, the pool gives a live object instead; Assert.True relies on Unity's bool
        // conversion, which is false for destroyed objects.
        pool.RecycleAll("Crate");
        Assert.Same(second, pool.GetObject("Crate"));
        Object.Destroy(first);
        GameObject third = pool.GetObject("Crate");
        Assert.True(third);
        Assert.NotSame(first, third);
        Assert.Null(pool.GetObject("Nothing"));
    }

    [Fact]
    public void AHandlerRemovedDuringADispatchIsNotCalledAndTheOthersAre()
    {
        NotificationDelegateCenter center = new NotificationDelegateCenter();
        List<string> calls = new List<string>();
        NotificationDelegate first = null, second = data => calls.Add("second"), third = data => calls.Add("third");
        first = data =>
        {
            calls.Add("first");
            center.removeEventListener("E", first);
            center.removeEventListener("E", third);
        };
        center.addEventListener("E", first);
        center.addEventListener("E", second);
        center.addEventListener("E", third);
        // The first dispatch calls first, which removes itself and third, so only second follows;
        // the second dispatch calls second alone, giving first, second, second.
        center.dispatchEvent("E", null);
        center.dispatchEvent("E", null);
        Assert.Equal(new[] { "first", "second", "second" }, calls);
    }
}
