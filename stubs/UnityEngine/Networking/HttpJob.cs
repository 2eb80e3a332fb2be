// Unity engine stand-in, an addition Unity hasn't: one HTTP exchange of UnityWebRequest or WWW. It runs on a task
// through HttpClient; the engine loop polls it once a frame and hands the answer to the game on a later frame.
// Simulated time doesn't pass while the network works: a poll waits for the answer, up to 2 s of real time in all for
// one request (an answer from this machine comes in milliseconds), and after that frames go on while it's pending.
// With no network (Application.internetReachability, the setting GAME_NETWORK=none) a request can't connect.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpJob
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        const int waitBudgetMs = 2000;

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly AsyncOperation op;
        readonly int startFrame;
        readonly Stopwatch waited = new Stopwatch();
        Task<HttpResponseMessage> request;
        Task<byte[]> body;

        public bool done;
        public long responseCode;
        public byte[] data;
        public string error;
        public string reason;
        public Dictionary<string, string> headers;

        public HttpJob(string method, string url, byte[] content, string contentType, int timeoutSeconds, AsyncOperation op)
        {
            this.op = op;
            startFrame = Time.frameCount;
            if (timeoutSeconds > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("no network");
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (content != null)
                {
                    message.Content = new ByteArrayContent(content);
                    if (contentType != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                }
                request = Task.Run(() => client.SendAsync(message, cancel.Token));
                body = request.ContinueWith(t => t.Result.Content.ReadAsByteArrayAsync(cancel.Token), TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
            }
            catch (Exception e)
            {
                Finish(e);
                return;
            }
            Engine.Schedule(0f, Poll);
        }

        // the answer goes to the game on a frame after the one that sent the request
        void Poll()
        {
            if (done) return;
            if (Time.frameCount == startFrame || !WaitFor(body))
            {
                Engine.Schedule(0f, Poll);
                return;
            }
            if (!body.IsCompletedSuccessfully)
            {
                Exception e = request.IsCompletedSuccessfully ? body.Exception : request.Exception;
                Finish(cancel.IsCancellationRequested || e == null ? new TimeoutException() : e.GetBaseException());
                return;
            }
            using (HttpResponseMessage response = request.Result)
            {
                responseCode = (long)response.StatusCode;
                reason = response.ReasonPhrase;
                data = body.Result;
                headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
            }
            Finish(null);
        }

        bool WaitFor(Task task)
        {
            waited.Start();
            try { return task.Wait((int)Math.Max(0, waitBudgetMs - waited.ElapsedMilliseconds)); }
            catch (AggregateException) { return true; }
            finally { waited.Stop(); }
        }

        void Finish(Exception e)
        {
            if (e != null) error = e is TimeoutException ? "Request timeout" : "Cannot connect to destination host: " + e.Message;
            done = true;
            op?.Finish();
        }

        public void Abort()
        {
            if (done) return;
            cancel.Cancel();
            error = "Request aborted";
            done = true;
            op?.Finish();
        }
    }
}
