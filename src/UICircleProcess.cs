/*
 * Counts down a radial Image fill from full to empty over Speed time units, restarting on each
 * enable, and broadcasts "OnTimeCountOver" when it empties.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICircleProcess : MonoBehaviour
{
    [SerializeField] Transform processTrans;
    private Image processBar;
    [SerializeField] float Speed = 1f;

    void Awake()
    {
        processBar = processTrans.GetComponent<Image>();
    }

    void OnEnable()
    {
        if (processBar == null)
        {
            processBar = processTrans.GetComponent<Image>();
        }

        if (processBar)
        {
            // Resetting to full here restarts the countdown whenever the object is re-enabled.
            processBar.fillAmount = 1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (processBar.fillAmount > 0f)
        {
            // With Speed 2 and deltaTime 0.5, fill drops 0.25 per frame and empties after four
            // frames.
            processBar.fillAmount -= Omen.Timer.deltaTime / Speed;
            if (processBar.fillAmount <= 0f)
            {
                // Fill stays at zero, so the outer check stops repeat events until OnEnable
                // refills it.
                processBar.fillAmount = 0f;
                Omen.NotificationDelegateCenter.DefaultCenter.dispatchEvent("OnTimeCountOver", null);
            }
        }
    }
}
