// Stand-in for Unity Ads (namespace UnityEngine.Advertisements): Advertisement.Initialize/IsReady/Show,
// ShowOptions and ShowResult.
// How it behaves: Initialize prints and marks the SDK initialized; IsReady() is true from then on. Show prints
// "[ads] reward video shown" and at once calls options.resultCallback(ShowResult.Finished), as if the player
// watched to the end (before Initialize it prints "[ads] reward video not ready" and answers Failed).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool isInitialized;

        public static void Initialize(string gameId, bool testMode)
        {
            Console.WriteLine("[ads] Unity Ads initialized (game " + gameId + ", test mode " + testMode + ")");
            isInitialized = true;
        }

        public static bool IsReady() { return isInitialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Finished;
            if (isInitialized)
                Console.WriteLine("[ads] reward video shown");
            else
            {
                Console.WriteLine("[ads] reward video not ready");
                result = ShowResult.Failed;
            }
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
