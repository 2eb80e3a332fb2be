// Unity engine stand-in: WWW and WWWForm. A WWW starts its HTTP request (HttpJob, through HttpClient) when it is made
// and is done on a later frame of the engine loop, once the answer is in; a coroutine may yield it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpJob job;

        public WWW(string url)
        {
            job = new HttpJob("GET", url, null, null, 0, null);
        }
        public WWW(string url, WWWForm form)
        {
            job = new HttpJob("POST", url, form.data, form.contentType, 0, null);
        }

        public bool isDone { get { return job.done; } }
        public float progress { get { return job.done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !job.done; } }

        // a network failure, or an HTTP status that isn't a success, as "404 Not Found"
        public string error
        {
            get
            {
                if (!job.done) return null;
                if (job.error != null) return job.error;
                return job.responseCode >= 400 ? job.responseCode + " " + job.reason : null;
            }
        }
        public byte[] bytes { get { return job.done && job.data != null ? job.data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public void Dispose() { job.Abort(); }
    }

    public class WWWForm
    {
        const string boundary = "UnityStandInFormBoundary";
        readonly List<(string name, byte[] value, string fileName)> fields = new List<(string, byte[], string)>();
        bool hasFiles;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null)); }
        public void AddBinaryData(string fieldName, byte[] contents)
        {
            fields.Add((fieldName, contents, fieldName + ".dat"));
            hasFiles = true;
        }

        internal string contentType
        {
            get { return hasFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"; }
        }

        // url-encoded fields, or a multipart body when binary data was added
        public byte[] data
        {
            get
            {
                var s = new MemoryStream();
                void Put(string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
                for (int i = 0; i < fields.Count; i++)
                {
                    var f = fields[i];
                    if (!hasFiles)
                    {
                        Put((i > 0 ? "&" : "") + WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)));
                        continue;
                    }
                    Put("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\""
                        + (f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: application/octet-stream" : "") + "\r\n\r\n");
                    s.Write(f.value, 0, f.value.Length);
                    Put("\r\n");
                }
                if (hasFiles) Put("--" + boundary + "--\r\n");
                return s.ToArray();
            }
        }
    }
}
