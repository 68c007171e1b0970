/*
 * Sets the run's score outright and sends OnUIReflash with no data.
 */
using Omen;

public class UtilityHelper
{
    public static void updateScore(int score)
    {
        GlobalData.SharedInstance()._currentScore = score;
        NotificationDelegateCenter.DefaultCenter.dispatchEvent("OnUIReflash", null);
    }
}
