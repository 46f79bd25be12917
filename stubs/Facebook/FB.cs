// Stand-in for the Facebook SDK for Unity: no dialog and no server. The account that login signs in
// comes from FB_USER_ID, FB_FIRST_NAME and FB_LAST_NAME; with no FB_USER_ID, login answers Cancelled,
// as a dialog closed by the user would, and FB_LOGIN_ERROR makes it answer that error. As the SDK keeps
// its access token between runs, a login saves the account id in Facebook/AccessToken.txt under
// Application.persistentDataPath, LogOut deletes that file and Init signs the saved account in again.
// The graph API answers "me" from that account and a picture request with a blank texture; a share
// prints its title and description and answers a post id.
// Compiled with src/, whose Facebook.Unity result interfaces it implements.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IFacebook { }

    public interface IFacebookCallbackHandler { }

    public interface IAppInviteResult : IResult { }

    public class AccessToken
    {
        public AccessToken(string userId)
        {
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; }
    }

    public static class FB
    {
        static int s_Posts;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        static string TokenPath
        {
            get { return Path.Combine(Application.persistentDataPath, "Facebook", "AccessToken.txt"); }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            if (File.Exists(TokenPath))
                AccessToken.CurrentAccessToken = new AccessToken(File.ReadAllText(TokenPath));
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string error = Environment.GetEnvironmentVariable("FB_LOGIN_ERROR");
            string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
            if (!string.IsNullOrEmpty(error))
                callback(new Result { Error = error });
            else if (string.IsNullOrEmpty(userId))
                callback(new Result { Cancelled = true });
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(userId);
                Directory.CreateDirectory(Path.GetDirectoryName(TokenPath));
                File.WriteAllText(TokenPath, userId);
                callback(new Result { AccessToken = AccessToken.CurrentAccessToken });
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(TokenPath);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            if (!IsLoggedIn)
                result.Error = "An active access token must be used to query information about the current user.";
            else if (query.Contains("/picture"))
                result.Texture = new Texture2D(128, 128) { name = "picture of " + query.Split('/')[1] };
            else
            {
                Dictionary<string, string> account = new Dictionary<string, string>
                {
                    { "id", AccessToken.CurrentAccessToken.UserId },
                    { "first_name", Environment.GetEnvironmentVariable("FB_FIRST_NAME") ?? "" },
                    { "last_name", Environment.GetEnvironmentVariable("FB_LAST_NAME") ?? "" }
                };
                string fields = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7) : "id";
                foreach (string field in fields.Split(',').Where(account.ContainsKey))
                    result.ResultDictionary[field] = account[field];
            }
            callback(result);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Console.WriteLine("ShareLink: " + contentTitle + " / " + contentDescription);
            Result result = new Result { PostId = "post_" + ++s_Posts };
            result.ResultDictionary["id"] = result.PostId;
            callback?.Invoke(result);
        }

        class Result : ILoginResult, IGraphResult, IShareResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
            public string RawResult { get; }
            public bool Cancelled { get; set; }
            public AccessToken AccessToken { get; set; }
            public IList<object> ResultList { get; } = new List<object>();
            public Texture2D Texture { get; set; }
            public string PostId { get; set; }
        }
    }
}
