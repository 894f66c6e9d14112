// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        // the form-urlencoded body
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true });
        readonly Task task;
        public string url;
        public byte[] bytes = new byte[0];
        public string error;
        public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        volatile bool done;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else if (h.Value != "") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            task = send(req);
            Engine.requests.Add(this);
        }

        async Task send(HttpRequestMessage req)
        {
            try
            {
                using (HttpResponseMessage res = await client.SendAsync(req))
                {
                    foreach (var h in res.Headers.Concat(res.Content.Headers))
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    bytes = await res.Content.ReadAsByteArrayAsync();
                    if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
            done = true;
        }

        internal void wait(int ms) { task.Wait(ms); }

        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is only ever 0 or 1; Unity reports the fraction downloaded in between.
        /// </summary>
        public float progress { get { return done ? 1 : 0; } }
        public string text { get { return done ? Encoding.UTF8.GetString(bytes) : ""; } }
        /// <summary>
        /// Dispose does nothing, so a running request goes on; Unity's Dispose aborts a download
        /// still in progress.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
    }
}
