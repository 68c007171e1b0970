// Stand-in for the Unity Ads service (UnityEngine.Advertisements): a placement is ready once the
// service is initialized; Show logs the placement and reports Finished. NoFill is not Unity API:
// the example and the tests set it when the ad networks have nothing to show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Shared with the AdMob stand-in: while it is on, nothing is ready or shown.
        public static bool NoFill;

        private static bool _initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
        }

        public static bool IsReady(string placementId) => _initialized && !NoFill;

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            bool ready = IsReady(placementId);
            if (ready)
            {
                Debug.Log("Unity Ads shows " + placementId);
            }
            showOptions?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
