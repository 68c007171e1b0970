using Omen;
using UnityEngine;

/// <summary>
/// Asks the player once for a rating; the panel's buttons send "OnUIRateClose".
/// </summary>
public class PopupRate : MonoBehaviour
{
    private const string RatedKey = "Rated";

    public GameObject RatePanel;

    void Start()
    {
        NotificationDelegateCenter.DefaultCenter.addEventListener("OnUIRateClose", OnUIRateClose);
    }

    private void OnDestroy()
    {
        NotificationDelegateCenter.DefaultCenter.removeEventListener("OnUIRateClose", OnUIRateClose);
    }

    // Opens the panel and returns true, unless the player has answered it before.
    public bool Rate()
    {
        if (PlayerPrefs.GetInt(RatedKey, 0) != 0 || !RatePanel)
        {
            return false;
        }
        RatePanel.SetActive(true);
        return true;
    }

    private void OnUIRateClose(Notification data)
    {
        if (RatePanel)
        {
            RatePanel.SetActive(false);
        }
        PlayerPrefs.SetInt(RatedKey, 1);
        PlayerPrefs.Save();
    }
}
