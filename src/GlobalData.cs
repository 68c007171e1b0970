/*
 * A lazily created singleton holds the run's score, the total score and two shop levels. The
 * private constructor reads the saved total (default 0) and levels (default 1) from PlayerPrefs on
 * first use. Changes stay in memory until saveData copies one key into PlayerPrefs, and they reach
 * storage only when its save flag calls PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// The run's score, the total score and the shop levels, kept in PlayerPrefs.
/// </summary>
public class GlobalData
{
    private static GlobalData instance = null;

    public float _currentScore;
    public int _totalScore;
    public int _shotDamageLevel;
    public int _shotRateLevel;

    public static GlobalData SharedInstance()
    {
        if (instance == null)
        {
            instance = new GlobalData();
        }
        return instance;
    }

    private GlobalData()
    {
        _totalScore = PlayerPrefs.GetInt(VariableKey.TotalScore.ToString(), 0);
        _shotDamageLevel = PlayerPrefs.GetInt(VariableKey.ShotDamageLevel.ToString(), 1);
        _shotRateLevel = PlayerPrefs.GetInt(VariableKey.ShotRateLevel.ToString(), 1);
    }

    public float getOriginShotDamage()
    {
        return ConstData.OriginShotDamage;
    }

    public float getOriginShotRate()
    {
        return ConstData.OriginShotInterval;
    }

    public void levelInit()
    {
        _currentScore = 0;
    }

    public void updateTotalScore(int score)
    {
        _totalScore += score;
    }

    public void saveData(VariableKey key, bool save)
    {
        // Any key other than TotalScore and ShotDamageLevel writes the rate level.
        int value = key == VariableKey.TotalScore ? _totalScore : key == VariableKey.ShotDamageLevel ? _shotDamageLevel : _shotRateLevel;
        PlayerPrefs.SetInt(key.ToString(), value);
        if (save)
        {
            PlayerPrefs.Save();
        }
    }
}
