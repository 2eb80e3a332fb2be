// Unity engine stand-in: UnityWebRequest and DownloadHandler do real HTTP through HttpClient (HttpJob); the
// AsyncOperation of Send finishes on a later frame of the engine loop, once the answer is in.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string method;
        byte[] body;
        string contentType;
        HttpJob job;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandler { request = this };
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { body = formData.data, contentType = formData.contentType };
        }

        public string url { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            job = new HttpJob(method, url, body, contentType, timeout, op);
            return op;
        }

        public bool isDone { get { return job != null && job.done; } }
        [Obsolete("UnityWebRequest.isError has been renamed to isNetworkError for clarity.")]
        public bool isError { get { return isDone && job.error != null; } }
        public long responseCode { get { return isDone ? job.responseCode : -1; } }
        public ulong downloadedBytes { get { return isDone && job.data != null ? (ulong)job.data.Length : 0; } }
        internal byte[] data { get { return isDone ? job.data : null; } }

        public Dictionary<string, string> GetResponseHeaders() { return isDone ? job.headers : null; }

        public void Dispose() { job?.Abort(); }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest request;
        public byte[] data { get { return request?.data; } }
        public string text { get { byte[] d = data; return d == null ? null : Encoding.UTF8.GetString(d); } }
    }
}
