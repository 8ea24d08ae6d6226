// Stands in for UnityEngine.Networking (UnityWebRequest, download handlers, the async operation): HttpClient and file://.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        internal void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D decoded;

        /// <summary>
        /// readable is ignored here; in Unity it decides whether a CPU-side copy of the pixels is
        /// kept.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    var tex = new Texture2D(2, 2);
                    if (tex.LoadImage(data)) decoded = tex;
                }
                return decoded;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly string method;
        private readonly byte[] body;
        private readonly string contentType;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private long receivedBytes, expectedBytes;

        public string url { get; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone => done;
        public float downloadProgress => done ? 1f : expectedBytes > 0 ? (float)Interlocked.Read(ref receivedBytes) / expectedBytes : 0f;

        private UnityWebRequest(string url, string method, byte[] body, string contentType)
        {
            this.url = url;
            this.method = method;
            this.body = body;
            this.contentType = contentType;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null, null);

        public static UnityWebRequest Post(string uri, WWWForm formData)
            => new UnityWebRequest(uri, "POST", formData.data, "application/x-www-form-urlencoded");

        // The request runs on a worker; Engine.Pending counts it until its result is stored.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Engine.Frame blocks until Pending is zero (for up to 30 s), so game code sees the
            // request finish between two frames; in Unity, frames keep running during the
            // download.
            Interlocked.Increment(ref Engine.Pending);
            Task.Run(async () =>
            {
                try { await Run(); }
                finally
                {
                    done = true;
                    Interlocked.Decrement(ref Engine.Pending);
                }
            });
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Run()
        {
            try
            {
                byte[] received;
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    received = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
                    responseCode = 200;
                }
                else
                {
                    using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token);
                    if (timeout > 0) linked.CancelAfter(timeout * 1000);
                    using var message = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }
                    using var response = await Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token);
                    expectedBytes = response.Content.Headers.ContentLength ?? 0;
                    using var stream = await response.Content.ReadAsStreamAsync(linked.Token);
                    using var buffer = new MemoryStream();
                    var chunk = new byte[81920];
                    for (int n; (n = await stream.ReadAsync(chunk, linked.Token)) > 0; Interlocked.Add(ref receivedBytes, n))
                        buffer.Write(chunk, 0, n);
                    received = buffer.ToArray();
                    responseCode = (long)response.StatusCode;
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                downloadHandler?.Receive(received);
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
        }

        /// <summary>
        /// This only cancels an HTTP transfer that is still running; Unity's Dispose also releases
        /// the request and, by default, its download handler.
        /// </summary>
        public void Dispose() => cancel.Cancel();
    }
}
