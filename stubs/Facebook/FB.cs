// Stand-in for the Facebook SDK for Unity, not the SDK: there is no Facebook app or server here. Init
// calls back at once; the login dialog signs the graph's player in with the permissions asked for;
// FB.API answers from the in-memory graph (Graph.cs, seeded from FB_GRAPH); the request, share and
// invite dialogs print what was sent and answer as they do on success. Callbacks run synchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public enum OGActionType { SEND }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IAppRequestResult : IResult { }

    public interface IShareResult : IResult { }

    public interface IAppInviteResult : IResult { }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    /// <summary>One answer of the SDK: the raw JSON text and its parsed dictionary.</summary>
    internal class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult, IAppLinkResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public Texture2D Texture { get; set; }

        public bool Cancelled
        {
            get { return ResultDictionary.ContainsKey("cancelled"); }
        }

        public string Url
        {
            get { object url; return ResultDictionary.TryGetValue("url", out url) ? url as string : null; }
        }

        internal static Result Of(object answer)
        {
            string raw = JsonSerializer.Serialize(answer);
            return new Result { RawResult = raw, ResultDictionary = (IDictionary<string, object>)Graph.Parse(raw) };
        }
    }

    /// <summary>
    /// This stub keeps only Permissions. The SDK's token also carries TokenString, UserId and
    /// ExpirationTime, so a sign-in here never expires.
    /// </summary>
    public class AccessToken
    {
        /// <summary>null while signed out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        private static long lastId = 100000000000000;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// onHideUnity and authResponse are ignored, so the hide callback never runs here. On web,
        /// the SDK calls it when its overlay covers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Graph.Load();
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// This overload drops appId and the other flags and passes the call to the overload above.
        /// The SDK would use appId in place of the app id in its settings.
        /// </summary>
        public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
            string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
        {
            Init(onInitComplete, onHideUnity, authResponse);
        }

        /// <summary>
        /// This stub only writes to the log, while the SDK sends an app-activation event to
        /// Facebook.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activation event logged");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>The dialog grants what was asked for, on top of what the player granted before.</summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var granted = (IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : new string[0])
                .Union(permissions ?? new string[0]).ToList();
            AccessToken.CurrentAccessToken = new AccessToken { Permissions = granted };
            Debug.Log("Facebook login dialog: signed in as " + Graph.Me["name"] + " with " + string.Join(", ", granted));
            callback?.Invoke(Result.Of(new Dictionary<string, object>
            {
                { "user_id", Graph.Me["id"] }, { "granted_permissions", granted }, { "declined_permissions", new string[0] }
            }));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null,
            IDictionary<string, string> formData = null)
        {
            Result result = Graph.Answer(query, method, formData);
            callback?.Invoke(result);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
            string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Request(message, to, null, null, null, data, title, " (" + actionType + " object " + objectId + ")", callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Request(message, to, filters, excludeIds, maxRecipients, data, title, "", callback);
        }

        /// <summary>
        /// Without recipients the dialog's friend picker takes every friend the filter allows (those who
        /// don't play for "app_non_users", else those who do); with nobody to pick the dialog is cancelled.
        /// </summary>
        private static void Request(string message, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, string sent,
            FacebookDelegate<IAppRequestResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback?.Invoke(Graph.Error("The request dialog needs a signed-in player.", "OAuthException", 2500));
                return;
            }
            bool appUsers = filters == null || !filters.Contains("app_non_users");
            var ids = (to ?? Graph.FriendIds(appUsers).Except(excludeIds ?? new string[0])
                .Take(maxRecipients ?? int.MaxValue)).ToList();
            if (ids.Count == 0)
            {
                Debug.Log("Facebook request dialog: \"" + title + "\" cancelled, no one to send it to");
                callback?.Invoke(Result.Of(new { cancelled = true }));
                return;
            }
            Debug.Log("Facebook request dialog: \"" + title + "\" \"" + message + "\" data \"" + data + "\"" + sent
                + " sent to " + string.Join(", ", ids));
            callback?.Invoke(Result.Of(new { request = (++lastId).ToString(), to = ids }));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("Facebook share dialog: shared " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription
                + "\" picture " + photoURL);
            callback?.Invoke(Result.Of(new { postId = Graph.Me["id"] + "_" + ++lastId }));
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("Facebook feed dialog: posted " + link + " \"" + linkName + "\" \"" + linkCaption + "\" \""
                + linkDescription + "\" picture " + picture + (string.IsNullOrEmpty(toId) ? "" : " to " + toId));
            callback?.Invoke(Result.Of(new { postId = Graph.Me["id"] + "_" + ++lastId }));
        }

        /// <summary>The app was started from the launcher, not from a link: the answer holds no url.</summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback?.Invoke(Result.Of(new Dictionary<string, object>()));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Debug.Log("Facebook app invite dialog: invited friends to " + appLinkUrl + " picture " + previewImageUrl);
                callback?.Invoke(Result.Of(new { didComplete = true }));
            }
        }
    }
}
