// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest.Get, DownloadHandler): written from this project's
// callers, not the real code. A real HTTP GET through HttpClient, sent to UnityWebRequest.HostOverride (env GAME_WEB_HOST)
// in place of the URL's scheme and host; without an override every request fails at once as offline.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        string decoded;

        public byte[] data { get; internal set; }

        public string text
        {
            get
            {
                if (decoded == null && data != null)
                {
                    using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                        decoded = reader.ReadToEnd();
                }
                return decoded ?? "";
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool isDone => request.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests here give up after 30 seconds and end as a network error with "Request
        /// timeout". UnityWebRequest's own timeout defaults to 0, which means no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // Scheme, host and port (e.g. "http://127.0.0.1:5000") that take the place of the URL's own; null = offline.
        public static string HostOverride { get; set; } = Environment.GetEnvironmentVariable("GAME_WEB_HOST");

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => done;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation(this);
            string target = Redirect(url);
            // With no HostOverride, or with a URL that is not absolute, the request is marked done
            // with a network error before SendWebRequest returns. Unity's own requests, host
            // lookup failures included, finish asynchronously after the call.
            if (target == null)
                Fail("Cannot resolve destination host");
            else
                _ = Run(target);
            return operation;
        }

        // Keeps the path and query of the game's URL and sends them to HostOverride.
        static string Redirect(string original)
        {
            if (string.IsNullOrEmpty(HostOverride)) return null;
            if (!Uri.TryCreate(original, UriKind.Absolute, out Uri uri)) return null;
            return HostOverride.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Run(string target)
        {
            try
            {
                using (var response = await client.GetAsync(target, cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    downloadHandler.data = body;
                    responseCode = (int)response.StatusCode;
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = string.Format("HTTP/1.1 {0} {1}", responseCode, response.ReasonPhrase);
                    }
                }
                done = true;
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested)
            {
                Fail("Request aborted");
            }
            catch (OperationCanceledException)
            {
                Fail("Request timeout");
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
        }

        void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            done = true;
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }
    }
}
