// Stands in for UnityEngine.WWW, UnityEngine.Networking.UnityWebRequest, Social (UnityEngine.SocialPlatforms) and UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // One HTTP exchange on a shared HttpClient; done only in a later frame than the one it started in.
    internal sealed class HttpExchange
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly int startFrame = Time.frameCount;
        readonly Task task;
        public byte[] body = new byte[0];
        public string error;
        public bool networkError;

        public HttpExchange(string url, string method, byte[] postData, Dictionary<string, string> headers)
        {
            task = Run(url, method, postData, headers);
        }

        async Task Run(string url, string method, byte[] postData, Dictionary<string, string> headers)
        {
            await Task.Yield();
            try {
                var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null) {
                    foreach (var kv in headers) {
                        if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                }
                using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false)) {
                    body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) {
                networkError = true;
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        public bool Done { get { return task.IsCompleted && Time.frameCount > startFrame; } }
        public string Text { get { return Done ? Encoding.UTF8.GetString(body) : ""; } }
    }

    public class WWW
    {
        readonly HttpExchange ex;
        public WWW(string url) { ex = new HttpExchange(url, "GET", null, null); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            ex = new HttpExchange(url, postData == null ? "GET" : "POST", postData, headers);
        }

        public bool isDone { get { return ex.Done; } }
        public string text { get { return ex.Text; } }
        public string error { get { return ex.Done ? ex.error : null; } }
    }

    public static class Social
    {
        static LocalUser user = new LocalUser();
        public static SocialPlatforms.ILocalUser localUser { get { return user; } }
        internal static void Reset() { user = new LocalUser(); }

        // Signs in the player EnginePlayer.LocalUserId in a later frame ("" fails).
        sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id { get; private set; } = "";

            public void Authenticate(Action<bool> callback)
            {
                EnginePlayer.Later(() => {
                    string uid = EnginePlayer.LocalUserId;
                    authenticated = !string.IsNullOrEmpty(uid);
                    id = authenticated ? uid : "";
                    if (callback != null) callback(authenticated);
                });
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        readonly HttpExchange ex;
        internal DownloadHandler(HttpExchange ex) { this.ex = ex; }
        public string text { get { return ex == null ? "" : ex.Text; } }
    }

    // The old API: Get, then Send (its result is not used), then poll isDone.
    public class UnityWebRequest
    {
        readonly string url;
        HttpExchange ex;

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public void Send() { if (ex == null) ex = new HttpExchange(url, "GET", null, null); }

        public bool isDone { get { return ex != null && ex.Done; } }
        public bool isNetworkError { get { return isDone && ex.networkError; } }
        public DownloadHandler downloadHandler { get { return new DownloadHandler(ex); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the current frame.
        public static void LoadScene(string sceneName) { EnginePlayer.pendingScene = sceneName; }
    }
}
