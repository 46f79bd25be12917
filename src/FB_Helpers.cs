using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's calls into the Facebook SDK. Start initialises Facebook and raises InitFinished when it
/// is done.
/// </summary>
public class FB_Helpers : MonoBehaviour
{
    public static UnityAction InitFinished;

    void Start()
    {
        if (FB.IsInitialized)
            OnInitComplete();
        else
            FB.Init(OnInitComplete);
    }

    void OnInitComplete()
    {
        if (InitFinished != null)
            InitFinished();
    }

    public static bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public static string GetUserID()
    {
        return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : string.Empty;
    }

    /// <summary>
    /// Asks for the public profile, and the friends list too when bWithFriends is set.
    /// </summary>
    public static void LoginFacebook(bool bWithFriends, FacebookDelegate<ILoginResult> callback)
    {
        List<string> permissions = new List<string>() { "public_profile" };
        if (bWithFriends)
            permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, callback);
    }

    public static void GetAPIData(string fields, FacebookDelegate<IGraphResult> callback)
    {
        FB.API("me?fields=" + fields, HttpMethod.GET, callback);
    }

    public static bool IsResultGood(IResult result)
    {
        return string.IsNullOrEmpty(result.Error) && !result.Cancelled;
    }

    public static void LogoutFB()
    {
        FB.LogOut();
    }

    /// <summary>
    /// Waits for the SDK, then asks for the user's picture; the callback gets it as result.Texture.
    /// </summary>
    public static IEnumerator GetFBPictureAPI(GameObject target, string userId, FacebookDelegate<IGraphResult> callback)
    {
        while (!FB.IsInitialized)
            yield return null;

        FB.API("/" + userId + "/picture?type=square&width=128&height=128", HttpMethod.GET, callback);
    }

    public static void SharePostOnUserTimeLine(ShareLink link, FacebookDelegate<IShareResult> callback)
    {
        FB.ShareLink(null, link.contentTitle, link.contentDescription, null, callback);
    }
}
