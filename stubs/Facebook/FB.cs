// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in one local player; Graph answers
// ("me?fields=...", "me/apprequests", DELETE of a request) come from that player, the friends in FBData.cs and
// the app requests sent (kept in memory); app requests and share links complete; FB.Canvas.Pay fails; app
// events are dropped. Callbacks run synchronously inside the call.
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
    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { SEND, ASKFOR, TURN }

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
            new Result(FB.D("error", FB.D("message", message, "type", type, "code", code)), message);

        public IDictionary<string, object> ResultDictionary { get; }
        public bool Cancelled => false;
        public string Error { get; }
        public string RawResult { get; }
    }

    public static class FB
    {
        static readonly List<Dictionary<string, object>> requests = new List<Dictionary<string, object>>(); // one per recipient
        static long lastId = 2000000000000000;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
        public static string AppId => "1000000000000000";

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string id = FBData.Player[0];
            AccessToken.CurrentAccessToken = new AccessToken(id);
            callback?.Invoke(new Result(D("access_token", "stand-in-token-" + id, "user_id", id,
                "granted_permissions", string.Join(",", permissions ?? new string[0]), "callback_id", "1")));
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) =>
            callback?.Invoke(new Result(D("postId", FBData.Player[0] + "_" + ++lastId, "callback_id", "1")));

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            Request(message, null, null, to, filters, excludeIds, maxRecipients, data, callback);

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            Request(message, actionType, objectId, null, filters, excludeIds, maxRecipients, data, callback);

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            Request(message, actionType, objectId, to, null, null, null, data, callback);

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
            callback?.Invoke(Graph(query ?? "", method));

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null) =>
                callback?.Invoke(Result.Fail("Canvas payments are not available (sign-in stand-in).", "FacebookApiException", 1));
        }

        // Without `to`, the player picks every friend who plays (or, with the filter "app_non_users", every invitable one).
        static void Request(string message, OGActionType? action, string objectId, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, FacebookDelegate<IAppRequestResult> callback)
        {
            if (!IsLoggedIn) { callback?.Invoke(NotLoggedIn()); return; }
            string[][] pool = filters != null && filters.Contains("app_non_users") ? FBData.InvitableFriends : FBData.Friends;
            List<string> ids = (to ?? pool.Select(p => p[0])).Except(excludeIds ?? new string[0]).ToList();
            if (maxRecipients > 0) ids = ids.Take(maxRecipients.Value).ToList();
            string request = (++lastId).ToString();
            foreach (string id in ids)
                requests.Add(D("id", request + "_" + id, "application", D("id", AppId, "name", "Word Smart"),
                    "to", D("id", id, "name", NameOf(id)), "from", D("id", FBData.Player[0], "name", NameOf(FBData.Player[0])),
                    "message", message, "data", string.IsNullOrEmpty(data) ? null : data,
                    "action_type", action?.ToString().ToLowerInvariant(),
                    "object", string.IsNullOrEmpty(objectId) ? null : D("id", objectId),
                    "created_time", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'")));
            callback?.Invoke(new Result(D("request", request, "to", ids)));
        }

        static Result Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn) return NotLoggedIn();
            int q = query.IndexOf('?');
            string path = (q < 0 ? query : query.Substring(0, q)).Trim('/'), me = FBData.Player[0];
            var args = new Dictionary<string, string>();
            if (q >= 0)
                foreach (string pair in query.Substring(q + 1).Split('&'))
                {
                    string[] kv = pair.Split('=', 2);
                    args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                }
            if (method == HttpMethod.GET && (path == "me" || path == me))
                return new Result(Person(FBData.Player, args.GetValueOrDefault("fields", "id,name"), true));
            if (method == HttpMethod.GET && (path == "me/apprequests" || path == me + "/apprequests"))
                return new Result(D("data", requests.Where(r => (string)((Dictionary<string, object>)r["to"])["id"] == me).ToList()));
            if (method == HttpMethod.DELETE)
            {
                string[] ids = path.Length > 0 ? new[] { path } : args.GetValueOrDefault("ids", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                var done = D();
                foreach (string id in ids)
                    done[id] = requests.RemoveAll(r => (string)r["id"] == id || ((string)r["id"]).StartsWith(id + "_")) > 0;
                if (ids.Length > 0 && done.Values.All(v => (bool)v))
                    return new Result(path.Length > 0 ? D("success", true) : done);
            }
            return Result.Fail("Unsupported " + method.ToString().ToLowerInvariant() + " request.", "GraphMethodException", 100);
        }

        static Result NotLoggedIn() =>
            Result.Fail("An active access token must be used to query information about the current user.", "OAuthException", 2500);

        // The fields asked for, as Graph has them: "id,name,picture.width(100),friends.fields(id,name)".
        static Dictionary<string, object> Person(string[] p, string fields, bool withFriends)
        {
            var o = D();
            foreach ((string name, string sub) in Fields(fields))
            {
                object v = name switch
                {
                    "id" => p[0],
                    "name" => p[1] + " " + p[2],
                    "first_name" => p[1],
                    "last_name" => p[2],
                    "picture" => D("data", D("is_silhouette", false, "url", "https://graph.example/" + p[0] + "/picture?width=100&height=100")),
                    "friends" when withFriends => Edge(FBData.Friends, sub),
                    "invitable_friends" when withFriends => Edge(FBData.InvitableFriends, sub),
                    _ => null,
                };
                if (v != null) o[name] = v;
            }
            return o;
        }

        static Dictionary<string, object> Edge(string[][] people, string fields) =>
            D("data", people.Select(f => Person(f, fields ?? "id,name", false)).ToList(), "summary", D("total_count", people.Length));

        static IEnumerable<(string, string)> Fields(string spec)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= spec.Length; i++)
            {
                if (i < spec.Length && spec[i] != ',') { depth += spec[i] == '(' ? 1 : spec[i] == ')' ? -1 : 0; continue; }
                if (depth > 0) continue;
                string item = spec.Substring(start, i - start).Trim();
                start = i + 1;
                int cut = item.IndexOfAny(new[] { '.', '(' }), sub = item.IndexOf(".fields(");
                if (item.Length > 0)
                    yield return (cut < 0 ? item : item.Substring(0, cut), sub < 0 ? null : item.Substring(sub + 8, item.LastIndexOf(')') - sub - 8));
            }
        }

        static string NameOf(string id) =>
            new[] { FBData.Player }.Concat(FBData.Friends).Concat(FBData.InvitableFriends).Where(p => p[0] == id).Select(p => p[1] + " " + p[2]).FirstOrDefault();

        internal static Dictionary<string, object> D(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2)
                if (kv[i + 1] != null) d[(string)kv[i]] = kv[i + 1];
            return d;
        }
    }
}
