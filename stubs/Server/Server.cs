// Stand-in for the game's server and its CDN: a plain HTTP server on 127.0.0.1 (System.Net.HttpListener), port from the
// setting GAME_SERVER_PORT (default 5055; GAME_SERVER_URL and GAME_CDN_URL must then name the same port). The start,
// the tests and CI call Server.Start(). GET /cdn/<path> serves the file Resources/AssetBundles/<path> (the asset
// bundles, as the CDN's folder tree); POST /Cdn/getFileSize (field url = a /cdn/ address) answers that file's size
// as {"status":1,"data":bytes}. More of the game server's endpoints go into the route table below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

public static class Server
{
    // a request as the routes see it: the path after the route's prefix and the fields of the query and the form
    public sealed class Request
    {
        public string path;
        public Dictionary<string, string> fields = new Dictionary<string, string>();
    }

    public sealed class Answer
    {
        public int status = 200;
        public string contentType = "application/json";
        public byte[] body = new byte[0];

        public static Answer Json(string json) { return new Answer { body = Encoding.UTF8.GetBytes(json) }; }
        public static Answer File(string path) { return new Answer { contentType = "application/octet-stream", body = System.IO.File.ReadAllBytes(path) }; }
        public static Answer NotFound() { return new Answer { status = 404, contentType = "text/plain", body = Encoding.UTF8.GetBytes("Not Found") }; }
    }

    // method, path prefix, handler: the first match answers
    static readonly List<(string method, string prefix, Func<Request, Answer> handler)> routes = new List<(string, string, Func<Request, Answer>)>
    {
        ("GET", "/cdn/", CdnFile),
        ("POST", "/Cdn/getFileSize", CdnFileSize),
    };

    static readonly object gate = new object();
    static HttpListener listener;
    static string baseUrl;

    // starts the server once for this process and returns its base address, e.g. http://127.0.0.1:5055/
    public static string Start()
    {
        lock (gate)
        {
            if (listener != null) return baseUrl;
            string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            baseUrl = "http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "5055" : port) + "/";
            var l = new HttpListener();
            l.Prefixes.Add(baseUrl);
            try { l.Start(); }
            catch (HttpListenerException e)
            {
                throw new InvalidOperationException("The server stand-in can't listen on " + baseUrl + " (" + e.Message + "): set GAME_SERVER_PORT", e);
            }
            listener = l;
            Task.Run(Listen);
            return baseUrl;
        }
    }

    static async Task Listen()
    {
        while (true)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            _ = Task.Run(() => Handle(context));
        }
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest req = context.Request;
        HttpListenerResponse res = context.Response;
        Answer answer;
        try
        {
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            var route = routes.FirstOrDefault(r => r.method == req.HttpMethod && path.StartsWith(r.prefix, StringComparison.Ordinal));
            answer = route.handler == null ? Answer.NotFound() : route.handler(Read(req, path.Substring(route.prefix.Length)));
        }
        catch (Exception e)
        {
            answer = new Answer { status = 500, contentType = "text/plain", body = Encoding.UTF8.GetBytes(e.Message) };
        }
        try
        {
            res.StatusCode = answer.status;
            res.ContentType = answer.contentType;
            res.ContentLength64 = answer.body.Length;
            res.OutputStream.Write(answer.body, 0, answer.body.Length);
            res.Close();
        }
        catch (Exception) { res.Abort(); }
    }

    static Request Read(HttpListenerRequest req, string path)
    {
        var request = new Request { path = path };
        foreach (string key in req.QueryString.AllKeys.Where(k => k != null)) request.fields[key] = req.QueryString[key];
        if (req.HasEntityBody && (req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
        {
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                request.fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
        }
        return request;
    }

    // ---- the CDN: files under Resources/AssetBundles
    static string CdnPath(string relative)
    {
        string root = Path.GetFullPath(Path.Combine(Resources.Root, "AssetBundles")) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Path.Combine(root, relative));
        return full.StartsWith(root, StringComparison.Ordinal) && System.IO.File.Exists(full) ? full : null;
    }

    static Answer CdnFile(Request request)
    {
        string file = CdnPath(request.path);
        return file == null ? Answer.NotFound() : Answer.File(file);
    }

    static Answer CdnFileSize(Request request)
    {
        string url = request.fields.TryGetValue("url", out string u) ? u : "";
        int at = url.IndexOf("/cdn/", StringComparison.Ordinal);
        string file = at < 0 ? null : CdnPath(url.Substring(at + 5));
        return Answer.Json(file == null ? "{\"status\":0,\"data\":0}" : "{\"status\":1,\"data\":" + new FileInfo(file).Length + "}");
    }
}
