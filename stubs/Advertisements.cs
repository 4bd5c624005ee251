// Stand-in for the Unity Ads package: a plain stand-in. No ad is shown; Show answers at once with
// the outcome a test chose (Finished by default) and records which placement was asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Test switches: set by tests, put back by Reset.
        public static bool isInitialized { get; set; } = true;
        public static bool Ready { get; set; } = true;
        public static ShowResult Result { get; set; } = ShowResult.Finished;

        // Each placement shown, in order; null for the default ad.
        public static readonly List<string> ShownPlacements = new List<string>();

        public static bool IsReady()
        {
            return Ready;
        }

        public static void Show(ShowOptions options)
        {
            Show(null, options);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShownPlacements.Add(placementId);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(Result);
            }
        }

        public static void Reset()
        {
            isInitialized = true;
            Ready = true;
            Result = ShowResult.Finished;
            ShownPlacements.Clear();
        }
    }
}
