// Plain stand-in for Unity Ads: every ad shown is reported as watched to the end.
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
        public static void Show(string placementId, ShowOptions options) { options?.resultCallback?.Invoke(ShowResult.Finished); }
    }
}
