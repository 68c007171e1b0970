using UnityEngine;

/// <summary>
/// Hands the app's pause and resume on to PauseEvent and ResumeEvent.
/// </summary>
public class DeviceListener : MonoBehaviour
{
    public static DeviceListenerEvent PauseEvent;
    public static DeviceListenerEvent ResumeEvent;

    void OnApplicationPause(bool pause)
    {
        DeviceListenerEvent handler = pause ? PauseEvent : ResumeEvent;
        if (handler != null)
        {
            handler();
        }
    }
}
