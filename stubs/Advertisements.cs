// Stand-in for Unity Ads: always ready, prints that an ad played and answers Result, which is
// Finished unless a test sets another.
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
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId = null)
        {
            return true;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Console.WriteLine("ad played: " + (placementId ?? "interstitial"));
            if (options != null)
            {
                options.resultCallback(Result);
            }
        }
    }
}
