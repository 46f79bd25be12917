using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdvertsManager : MonoBehaviour 
{
    public enum AdType
    {
        InterstitialAd,

        RewardedVideo
    };

    public enum AdResult
    {
        /// <summary>
        /// Failed to show because another ad is showing
        /// </summary>
        AnotherAdShowing,

        Finished,

        Skipped,

        /// <summary>
        /// Failed to show because an error occured
        /// </summary>
        Failed,

        /// <summary>
        /// Failed to show because no ads were available
        /// </summary>
        NotReady,
    }

    // integration IDs
    const string INTEGRATION_ID_INTERSTITIAL    = "video";
    const string INTEGRATION_ID_REWARDEDVIDEO   = "rewardedVideo";

    private static Action<bool, AdResult> _onDone;

    private static bool _isAdShowing;
   
    /// <summary>
    /// Determines whether there is an ad (of adtype) available
    /// </summary>
    /// <param name="adType">Ad type</param>
    public static bool IsAdAvailable(AdType adType)
    {
        switch (adType)
        {
            case AdType.InterstitialAd:
                integrationID = INTEGRATION_ID_INTERSTITIAL;
                break;

            case AdType.RewardedVideo:
                integrationID = INTEGRATION_ID_REWARDEDVIDEO;
                break;

            default:
                return false;
        }

        return Advertisement.IsReady(integrationID);        
    }

    /// <summary>
    /// Shows the ad and reports the result through onDone.
    /// </summary>
    /// <param name="adType">Ad type</param>
    /// <param name="onDone">On done</param>
    public static void ShowAd(AdType adType, Action<bool, AdResult> onDone)
    {
        // Stored after the busy check, so a call made while an ad is showing is answered at once and
        // the showing ad still reports to its own caller.
        if (_isAdShowing)
        {
            if (onDone != null)
                onDone(false, AdResult.AnotherAdShowing);
            return;
        }

        _onDone = onDone;            // returns result to caller

        switch (adType)
        {
            case AdType.InterstitialAd:
                integrationID = INTEGRATION_ID_INTERSTITIAL;
                break;

            case AdType.RewardedVideo: 
                integrationID = INTEGRATION_ID_REWARDEDVIDEO;
                break;

            default:
                integrationID = string.Empty;
                break;
        }
         
        ShowAdvert(integrationID);
    }

    /// <summary>
    /// Shared static state also read by ResultHandler for its log text; a later IsAdAvailable call
    /// changes it.
    /// </summary>
    private static string integrationID = string.Empty;
    private static string _strMessageText = "...";

    private static void ShowAdvert(string integrationID)
    {
        // show ad/advertisement
        if (Advertisement.IsReady(integrationID))
        {
            _strMessageText =
                "UnityAds: " + integrationID + " - Ad ready. Showing ...";
            Debug.Log(_strMessageText);

            // Cleared in ResultHandler; until then any further ShowAd call reports
            // AnotherAdShowing.
            _isAdShowing = true;
            ShowOptions options = new ShowOptions();
            options.resultCallback = ResultHandler;         // result callback
            Advertisement.Show(integrationID, options);
        }
        else
        {
            _strMessageText =
                "UnityAds: " + integrationID + " - Ad not ready.";
            Debug.Log(_strMessageText);
          
            if (_onDone != null)
                _onDone(false, AdResult.NotReady);
        }
    }

    // callback from ad
    private static void ResultHandler(ShowResult result)
    {
        Debug.Log("UnityAds: ResultHandler");
        // Cleared before the callback so the callback can start another ad.
        _isAdShowing = false;

        switch (result)
        {
            case ShowResult.Finished:                
                _strMessageText =
                    "UnityAds: " + integrationID +
                    " - Ad was successfully shown.";
                Debug.Log(_strMessageText);

                if (_onDone != null)
                    _onDone(true, AdResult.Finished);                
                break;

            case ShowResult.Skipped:
                _strMessageText =
                    "UnityAds: " + integrationID +
                    " - Ad was skipped before reaching the end.";
                Debug.Log(_strMessageText);

                if (_onDone != null)
                    _onDone(false, AdResult.Skipped);
                break;

            case ShowResult.Failed:
                _strMessageText =
                    "UnityAds: " + integrationID +
                    " - Ad has failed to be shown.";
                Debug.LogError(_strMessageText);

                if (_onDone != null)
                    _onDone(false, AdResult.Failed);
                break;
        }
    }
}
