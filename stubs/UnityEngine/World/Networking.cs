// Stand-in for the Unity engine (UnityEngine.Networking): a web request makes a real HTTP request on a background task
// and is completed on the frame loop; offline (or on a timeout) it reports a network error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public bool isDone { get; internal set; }
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where disposing a download handler
        /// frees its native buffer.
        /// </summary>
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";

        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();
        static bool hooked;

        Task<(long code, byte[] body)> task;
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        [Obsolete("Use SendWebRequest.")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler?.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            var cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            task = Task.Run(async () =>
            {
                using (var response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    return ((long)response.StatusCode, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
            });
            inFlight.Add(this);
            if (!hooked) { hooked = true; EngineLoop.OnUpdate += _ => CompleteFinished(); }
            return operation;
        }

        static void CompleteFinished()
        {
            foreach (var r in inFlight.ToArray())
            {
                if (!r.task.IsCompleted) continue;
                inFlight.Remove(r);
                if (r.task.Status == TaskStatus.RanToCompletion)
                {
                    var (code, body) = r.task.Result;
                    bool ok = code < 400;
                    // A failed status becomes an error text with the bare code: a 404 gives
                    // "HTTP/1.1 404", where Unity gives the full status line with its reason
                    // phrase ("HTTP/1.1 404 Not Found").
                    r.Finish(ok ? Result.Success : Result.ProtocolError, code, body, ok ? null : "HTTP/1.1 " + code);
                }
                else
                {
                    var e = r.task.Exception?.GetBaseException();
                    r.Finish(Result.ConnectionError, 0, null, r.task.IsCanceled || e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
                }
            }
        }

        void Finish(Result outcome, long code, byte[] body, string message)
        {
            result = outcome; responseCode = code; error = message;
            if (downloadHandler != null)
            {
                downloadHandler.data = body;
                downloadHandler.isDone = true;
                (downloadHandler as DownloadHandlerTexture)?.Decode();
            }
            operation.Complete();
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, which frees the request's native
        /// resources and, by default, disposes its upload and download handlers.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Downloads an image and decodes it into a texture when the request completes.</summary>
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal void Decode()
        {
            if (data == null) return;
            var t = new Texture2D(2, 2);
            if (t.LoadImage(data)) texture = t;
        }

        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null); }
    }
}
