// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in one local player; the Graph answers
// "me?fields=..." with that player and the friends in FBData.cs (any other request fails); app requests and
// share links complete; FB.Canvas.Pay fails; app events are dropped. Callbacks run synchronously inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    /// <summary>
    /// POST is absent here, though the SDK's HttpMethod has it.
    /// </summary>
    public enum HttpMethod { GET, DELETE }
    public enum OGActionType { SEND, ASKFOR }

    public interface IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IPayResult : IResult { }

    public class AccessToken
    {
        /// <summary>
        /// This token carries only UserId, unlike the SDK's AccessToken, which also has
        /// TokenString, ExpirationTime and Permissions.
        /// </summary>
        internal AccessToken(string userId) { UserId = userId; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
    }

    // One result for every kind: RawResult is Graph-shaped JSON, ResultDictionary its parse.
    internal sealed class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
    {
        static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal Result(Dictionary<string, object> data, string error = null)
        {
            RawResult = JsonSerializer.Serialize(data, Relaxed);
            ResultDictionary = MiniJSON.Json.Deserialize(RawResult) as Dictionary<string, object>;
            Error = error;
        }

        internal static Result Fail(string message, string type, int code) =>
            new Result(FB.Dict("error", FB.Dict("message", message, "type", type, "code", code)), message);

        public IDictionary<string, object> ResultDictionary { get; }
        public bool Cancelled => false;
        public string Error { get; }
        public string RawResult { get; }
    }

    public static class FB
    {
        static long lastId = 2000000000000000;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
        /// <summary>
        /// A fixed id, unlike the SDK, which returns the app id set in its Facebook settings.
        /// </summary>
        public static string AppId => "1000000000000000";

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // onHideUnity and authResponse are ignored, so onHideUnity is never called, unlike the
            // SDK, which calls it when its own UI covers the game.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        /// <summary>
        /// Every requested permission comes back granted and the login never cancels, unlike the
        /// SDK, where the player may decline permissions or cancel the dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = FBData.Player[0];
            AccessToken.CurrentAccessToken = new AccessToken(id);
            callback?.Invoke(new Result(Dict("access_token", "stand-in-token-" + id, "user_id", id,
                "granted_permissions", string.Join(",", permissions ?? new string[0]), "callback_id", "1")));
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) =>
            callback?.Invoke(new Result(Dict("postId", FBData.Player[0] + "_" + ++lastId, "callback_id", "1")));

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            Request(to, filters, callback);

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            Request(null, filters, callback);

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            Request(to, null, callback);

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
            callback?.Invoke(Graph(query, method));

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null) =>
                callback?.Invoke(Result.Fail("Canvas payments are not available (sign-in stand-in).", "FacebookApiException", 1));
        }

        // Without `to`, the player picks every friend who plays (or, with the filter "app_non_users", every invitable one).
        static void Request(IEnumerable<string> to, IEnumerable<object> filters, FacebookDelegate<IAppRequestResult> callback)
        {
            if (!IsLoggedIn) { callback?.Invoke(NotLoggedIn()); return; }
            string[][] pool = filters != null && filters.Contains("app_non_users") ? FBData.InvitableFriends : FBData.Friends;
            callback?.Invoke(new Result(Dict("request", (++lastId).ToString(), "to", (to ?? pool.Select(p => p[0])).ToList())));
        }

        // "me?fields=...": the player with every field the game asks for, friends and invitable friends included
        static Result Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn) return NotLoggedIn();
            if (method != HttpMethod.GET || query.Split('?')[0].Trim('/') != "me")
                return Result.Fail("Unsupported " + method.ToString().ToLowerInvariant() + " request.", "GraphMethodException", 100);
            Dictionary<string, object> me = Person(FBData.Player);
            me["friends"] = Dict("data", FBData.Friends.Select(Person).ToList());
            me["invitable_friends"] = Dict("data", FBData.InvitableFriends.Select(Person).ToList());
            return new Result(me);
        }

        static Result NotLoggedIn() =>
            Result.Fail("An active access token must be used to query information about the current user.", "OAuthException", 2500);

        static Dictionary<string, object> Person(string[] p) =>
            Dict("first_name", p[1], "last_name", p[2], "name", p[1] + " " + p[2], "id", p[0],
                "picture", Dict("data", Dict("url", "https://graph.example/" + p[0] + "/picture?width=100&height=100")));

        internal static Dictionary<string, object> Dict(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }
    }
}
