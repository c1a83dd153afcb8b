// Stand-in for the Unity engine: UnityEngine.Networking (real HTTP through HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly List<Task> InFlight = new List<Task>();
        Task _task;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => _task != null && _task.IsCompleted;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method) { this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" });
        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        public AsyncOperation SendWebRequest()
        {
            // Calling SendWebRequest again starts a second request here; Unity throws for a
            // request that was already sent.
            _task = Run();
            lock (InFlight) InFlight.Add(_task);
            // Unity returns a UnityWebRequestAsyncOperation whose webRequest property leads back
            // to the request; here it is a plain AsyncOperation that only reports whether the
            // request has ended.
            return new AsyncOperation { DoneCheck = () => isDone };
        }

        async Task Run()
        {
            try
            {
                var req = new HttpRequestMessage(new HttpMethod(method), url);
                string contentType = uploadHandler?.contentType;
                foreach (var h in _headers)
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (uploadHandler != null)
                {
                    req.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                // A timeout of zero gives a 30-second limit here, whereas in Unity zero means no
                // timeout.
                using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(30)))
                using (var resp = await Client.SendAsync(req, cts.Token).ConfigureAwait(false))
                {
                    responseCode = (long)resp.StatusCode;
                    byte[] data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    downloadHandler?.Receive(data);
                    if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                isNetworkError = true;
                error = ex.Message;
            }
        }

        /// <summary>Waits (real time) at most the given seconds for a request in flight to end.</summary>
        internal static void WaitForAny(float seconds)
        {
            Task[] tasks;
            lock (InFlight) { InFlight.RemoveAll(t => t.IsCompleted); tasks = InFlight.ToArray(); }
            if (tasks.Length > 0) Task.WaitAny(tasks, TimeSpan.FromSeconds(seconds));
        }

        static UnityWebRequest()
        {
            PlayerLoop.Pending.Add(() => { lock (InFlight) return InFlight.Exists(t => !t.IsCompleted); });
        }

        /// <summary>
        /// Dispose does nothing here, so a request in flight goes on; Unity's Dispose frees the
        /// resources the request holds.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }
}
