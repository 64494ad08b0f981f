// Stand-in for the Facebook SDK (Facebook.Unity): FB and AccessToken. Sign-in always succeeds, FB.API is
// answered by the in-memory Graph, and the dialogs succeed as if the player confirmed them.
// STUBS_OFFLINE=1: every call that needs the network fails with a connection error.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(IEnumerable<string> permissions)
        {
            Permissions = permissions.ToList();
        }
    }

    public static class FB
    {
        const string ConnectionError = "CONNECTION_FAILURE: java.net.UnknownHostException: Unable to resolve host \"graph.example\"";

        static Graph graph;
        static int lastId = 900000;

        static Graph Graph => graph ?? (graph = new Graph());

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        internal static void Reset()
        {
            graph = null;
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            // This stub calls onInitComplete at once and never calls onHideUnity, while the real
            // SDK completes Init asynchronously.
            onInitComplete?.Invoke();
        }

        public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
            string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
        {
            // The app id and every flag are dropped here, while the real SDK passes them to its
            // initialization.
            Init(onInitComplete, onHideUnity, authResponse);
        }

        /// <summary>
        /// Empty here, while the real call logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
            LogIn(permissions, callback);

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            FBResult result;
            if (OutsideServices.Offline)
                result = FBResult.Failed(ConnectionError);
            else
            {
                // There is no login dialog: every requested permission is granted and added to
                // those already held. The real SDK lets the player decline permissions or cancel.
                var granted = (AccessToken.CurrentAccessToken?.Permissions ?? new string[0]).Union(permissions ?? new string[0]).ToList();
                AccessToken.CurrentAccessToken = new AccessToken(granted);
                Console.WriteLine("[facebook] logged in as " + Graph.Name(Graph.Me) + " (" + string.Join(", ", granted) + ")");
                result = new FBResult(new Dictionary<string, object> {
                    ["user_id"] = Graph.Me, ["permissions"] = string.Join(",", granted), ["access_token"] = "EXAMPLE_TOKEN_" + Graph.Me });
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Console.WriteLine("[facebook] logged out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FBResult result;
            if (OutsideServices.Offline)
                result = FBResult.Failed(ConnectionError);
            else if (!IsLoggedIn)
                result = FBResult.Failed("An active access token must be used to query information about the current user.");
            else
            {
                string error = Graph.Answer(query, method, formData, out Dictionary<string, object> answer, out Texture2D picture);
                result = error != null ? FBResult.Failed(error) : new FBResult(answer, picture);
            }
            callback?.Invoke(result);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // Always reports no deep link, which the real SDK does only when the app was not
            // opened from one.
            callback?.Invoke(new FBResult(new Dictionary<string, object>(), url: ""));
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
            string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // data and title are dropped, and actionType and objectId only reach the printed log.
            SendRequest(message, to, null, null, null, actionType.ToString().ToLowerInvariant() + " " + objectId, callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, to, filters, excludeIds, maxRecipients, data, callback);
        }

        // The request dialog: with no recipients given, the player picks every friend the filter allows.
        static void SendRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string detail, FacebookDelegate<IAppRequestResult> callback)
        {
            if (OutsideServices.Offline)
            {
                callback?.Invoke(FBResult.Failed(ConnectionError));
                return;
            }
            List<string> recipients = to?.ToList();
            if (recipients == null || recipients.Count == 0)
                recipients = (filters != null && filters.Contains("app_non_users") ? Graph.InvitableFriends : Graph.Friends).ToList();
            recipients = recipients.Except(excludeIds ?? new string[0]).Take(maxRecipients ?? int.MaxValue).ToList();
            if (recipients.Count == 0)
            {
                Console.WriteLine("[facebook] app request \"" + message + "\": nobody to send to, dialog closed");
                callback?.Invoke(FBResult.Cancel());
                return;
            }
            Console.WriteLine("[facebook] app request \"" + message + "\"" + (string.IsNullOrEmpty(detail) ? "" : " (" + detail + ")")
                + " sent to " + string.Join(", ", recipients.Select(Graph.Name)));
            callback?.Invoke(new FBResult(new Dictionary<string, object> {
                ["request"] = (++lastId).ToString(), ["to"] = recipients.Cast<object>().ToList() }));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            // photoURL is ignored here, while the real share dialog uses it as the preview image.
            Share("share link " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\"", callback);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            // toId, picture and mediaSource are ignored here, while the real feed dialog uses them
            // for the target profile and attached media.
            Share("feed share " + link + " \"" + linkName + "\" \"" + linkCaption + "\" \"" + linkDescription + "\"", callback);
        }

        static void Share(string what, FacebookDelegate<IShareResult> callback)
        {
            if (OutsideServices.Offline)
            {
                callback?.Invoke(FBResult.Failed(ConnectionError));
                return;
            }
            Console.WriteLine("[facebook] " + what);
            callback?.Invoke(new FBResult(new Dictionary<string, object> { ["postId"] = Graph.Me + "_" + (++lastId) }));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // Only printed here, while the real SDK sends the event to Facebook's analytics.
            Console.WriteLine("[facebook] app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "")
                + (parameters == null ? "" : " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value))));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                if (OutsideServices.Offline)
                {
                    callback?.Invoke(FBResult.Failed(ConnectionError));
                    return;
                }
                // previewImageUrl is ignored here, while the real invite dialog shows it.
                Console.WriteLine("[facebook] app invite " + appLinkUrl);
                callback?.Invoke(new FBResult(new Dictionary<string, object> { ["didComplete"] = true }));
            }
        }
    }
}
