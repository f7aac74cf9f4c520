// Stand-in for UnityEngine's WWW and WWWForm: real HTTP to the setting GAME_SERVER (which replaces every URL's host), off-line without it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        // no proxy: the server is on loopback
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        Task<HttpResponseMessage> request;
        bool finished;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        Texture2D m_Texture;
        readonly string url;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) { Fail("off-line (GAME_SERVER not set)"); return; }
            try
            {
                var target = new Uri(server.TrimEnd('/') + new Uri(url).PathAndQuery);
                var msg = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (postData != null) msg.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                        {
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                request = client.SendAsync(msg);
            }
            catch (Exception e) { Fail(e.Message); }
        }

        void Fail(string error) { m_Error = error; finished = true; }

        // waits for the answer the first time it is asked for
        void Complete()
        {
            if (finished) return;
            finished = true;
            try
            {
                var resp = request.GetAwaiter().GetResult();
                m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { m_Error = e is TaskCanceledException ? "timed out" : e.GetBaseException().Message; }
        }

        /// <summary>
        /// Blocks until the answer is in and then says true, where Unity's isDone returns at once
        /// and stays false while the request runs.
        /// </summary>
        public bool isDone { get { Complete(); return true; } }
        public string error { get { Complete(); return m_Error; } }
        public string text { get { Complete(); return Encoding.UTF8.GetString(m_Bytes); } }
        // images are not decoded: a blank texture
        public Texture2D texture { get { Complete(); return m_Texture ?? (m_Texture = new Texture2D(8) { name = url }); } }

        /// <summary>
        /// Unity's Dispose also aborts a download still under way; here only a response that
        /// already arrived is disposed, and an unfinished request goes on.
        /// </summary>
        public void Dispose() { if (request != null && request.IsCompletedSuccessfully) request.Result.Dispose(); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
