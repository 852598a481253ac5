// Stand-in for Unity Ads (the ad service): a rewarded video is reported to the host and finished on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) { isInitialized = true; }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Print("[ads] video shown: " + placementId);
            Engine.Post(() => options?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed));
        }
    }
}
