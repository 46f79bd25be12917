// Stand-in for Unity Ads (UnityEngine.Advertisements): nothing is shown; it prints that an ad ran and
// answers at once. UNITY_ADS=notready makes no ad ready; UNITY_ADS=fail makes every ad fail.
using System;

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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>What the next ad reports when it is not failing; a test may set Skipped.</summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return Environment.GetEnvironmentVariable("UNITY_ADS") != "notready";
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = Environment.GetEnvironmentVariable("UNITY_ADS") == "fail" ? ShowResult.Failed : nextResult;
            Console.WriteLine("[ad] " + placementId + " ran: " + result);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
