// Stand-in for the game's server and its CDN: a plain HTTP server on 127.0.0.1 (System.Net.HttpListener), port from the
// setting GAME_SERVER_PORT (default 5055; GAME_SERVER_URL and GAME_CDN_URL must then name the same port). The start,
// the tests and CI call Server.Start(). GET /cdn/<path> serves the file Resources/AssetBundles/<path> (the asset
// bundles, as the CDN's folder tree); POST /Cdn/getFileSize (field url = a /cdn/ address) answers that file's size
// as {"status":1,"data":bytes}. The event leaderboards: POST /Rank/submitScore (uid, rankTag, score) keeps the
// player's last score; /Rank/getUserRank (uid, rankTag) answers the rank from 1 by score, high first (-1 when not
// ranked); /Rank/getListAroundUser (uid, rankTag, up, down) answers [{"uid","score"}] around the player;
// /Rank/getListByScore (rankTag, order = Asc or Desc, min, max, count) answers at most count [{"uid","score"}] whose
// score is within min..max, by score in that order. The cloud
// tables: POST /Table/saveJsonData (uid, tableTag, data = a JSON object) merges its fields into that uid's table and
// answers the table; /Table/getAllJsonData (uid = uids with commas, tableTag) answers {uid: table} for those that
// have one. Ghost tracks: POST /Track/upload (multipart: uid, rankTag, matchIdx, file) keeps the file and answers its
// address, GET /Track/file/<name>. The older client's endpoints: GET /index/gettime answers the server's clock in
// seconds; POST /index/commit_info (uid, info = a JSON object) merges the info into the player's, /index/getname
// (uuid) answers that nick ("" when none); /index/mobile_sv (uid, tag, start, end) answers the board of rankTag tag
// as [{"r":rank,"u":uid,"i":info text,"s":score}], the player's own row first when ranked, then ranks start..end-1,
// where info holds the nick (from commit_info, else the name of the user table "U2689_"), "cid" (that table's
// country) and "car" (the carName of the table named tag). Mail, notices and activities come from the folder of the
// setting GAME_SERVER_DATA (none by default): mail.json, notice.json, activity.json, each a JSON array of items whose
// fields are those of XGlobal's MailData, NoticeData, ActivityData; POST /Email/getEmailInfo (uid) answers the mail
// less those that uid deleted through /Email/delEmailInfo (uid, id = mailId), /Notice/getNotInfo and
// /Active/getActiveInfo the others. All of it in memory, for this process.
// More of the game server's endpoints go into the route table below.
// Test-only: clockOffset (seconds) sets the server's clock off this machine's; only a test's own call changes it.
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
        public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    }

    public sealed class Answer
    {
        public int status = 200;
        public string contentType = "application/json";
        public byte[] body = new byte[0];

        public static Answer Json(string json) { return new Answer { body = Encoding.UTF8.GetBytes(json) }; }
        public static Answer File(string path) { return new Answer { contentType = "application/octet-stream", body = System.IO.File.ReadAllBytes(path) }; }
        public static Answer Bytes(byte[] body) { return new Answer { contentType = "application/octet-stream", body = body }; }
        public static Answer NotFound() { return new Answer { status = 404, contentType = "text/plain", body = Encoding.UTF8.GetBytes("Not Found") }; }
    }

    // method, path prefix, handler: the first match answers
    static readonly List<(string method, string prefix, Func<Request, Answer> handler)> routes = new List<(string, string, Func<Request, Answer>)>
    {
        ("GET", "/cdn/", CdnFile),
        ("POST", "/Cdn/getFileSize", CdnFileSize),
        ("POST", "/Rank/submitScore", RankSubmitScore),
        ("POST", "/Rank/getUserRank", RankUserRank),
        ("POST", "/Rank/getListAroundUser", RankListAroundUser),
        ("POST", "/Rank/getListByScore", RankListByScore),
        ("POST", "/Table/saveJsonData", TableSave),
        ("POST", "/Table/getAllJsonData", TableGetAll),
        ("POST", "/Track/upload", TrackUpload),
        ("GET", "/Track/file/", TrackFile),
        ("GET", "/index/gettime", ServerTime),
        ("POST", "/index/commit_info", UserInfoSave),
        ("POST", "/index/getname", UserName),
        ("POST", "/index/mobile_sv", RankBoard),
        ("POST", "/Email/getEmailInfo", Mail),
        ("POST", "/Email/delEmailInfo", MailDelete),
        ("POST", "/Notice/getNotInfo", r => Answer.Json(Given("notice.json", null))),
        ("POST", "/Active/getActiveInfo", r => Answer.Json(Given("activity.json", null))),
    };

    public static long clockOffset;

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
        else if (req.HasEntityBody && (req.ContentType ?? "").StartsWith("multipart/form-data"))
        {
            var body = new MemoryStream();
            req.InputStream.CopyTo(body);
            ReadMultipart(request, body.ToArray(), req.ContentType.Split("boundary=", 2)[1].Trim('"'));
        }
        return request;
    }

    // parts of a multipart body: a part with a filename goes to files, the others to fields
    static void ReadMultipart(Request request, byte[] body, string boundary)
    {
        byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
        int at = IndexOf(body, mark, 0);
        while (at >= 0)
        {
            int start = at + mark.Length + 2;
            int next = IndexOf(body, mark, start);
            if (next < 0) break;
            int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (headEnd < 0 || headEnd > next) break;
            string head = Encoding.UTF8.GetString(body, start, headEnd - start);
            int nameAt = head.IndexOf("name=\"", StringComparison.Ordinal) + 6;
            string name = head.Substring(nameAt, head.IndexOf('"', nameAt) - nameAt);
            byte[] value = body.Skip(headEnd + 4).Take(next - 2 - (headEnd + 4)).ToArray();
            if (head.Contains("filename=")) request.files[name] = value;
            else request.fields[name] = Encoding.UTF8.GetString(value);
            at = next;
        }
    }

    static int IndexOf(byte[] data, byte[] part, int from)
    {
        for (int i = from; i <= data.Length - part.Length; i++)
        {
            int j = 0;
            while (j < part.Length && data[i + j] == part[j]) j++;
            if (j == part.Length) return i;
        }
        return -1;
    }

    static string Field(Request request, string name)
    {
        return request.fields.TryGetValue(name, out string value) ? value : "";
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

    // ---- the event leaderboards: rankTag -> uid -> last score, kept in the order the players first came
    static readonly Dictionary<string, List<(string uid, long score)>> ranks = new Dictionary<string, List<(string, long)>>();

    static Answer RankSubmitScore(Request request)
    {
        string uid = Field(request, "uid"), rankTag = Field(request, "rankTag");
        if (uid == "" || rankTag == "" || !long.TryParse(Field(request, "score"), out long score)) return Answer.Json("{\"status\":0}");
        lock (ranks)
        {
            if (!ranks.TryGetValue(rankTag, out var list)) ranks[rankTag] = list = new List<(string, long)>();
            int at = list.FindIndex(e => e.uid == uid);
            if (at < 0) list.Add((uid, score));
            else list[at] = (uid, score);
            return Answer.Json("{\"status\":1,\"data\":" + (RankOrder(rankTag).FindIndex(e => e.uid == uid) + 1) + "}");
        }
    }

    // the board by score, high first; equal scores in the order the players first came
    static List<(string uid, long score)> RankOrder(string rankTag)
    {
        return ranks.TryGetValue(rankTag, out var list) ? list.OrderByDescending(e => e.score).ToList() : new List<(string, long)>();
    }

    static Answer RankUserRank(Request request)
    {
        lock (ranks)
        {
            int at = RankOrder(Field(request, "rankTag")).FindIndex(e => e.uid == Field(request, "uid"));
            return Answer.Json("{\"status\":1,\"data\":" + (at < 0 ? -1 : at + 1) + "}");
        }
    }

    static Answer RankListAroundUser(Request request)
    {
        int.TryParse(Field(request, "up"), out int up);
        int.TryParse(Field(request, "down"), out int down);
        lock (ranks)
        {
            var order = RankOrder(Field(request, "rankTag"));
            int at = order.FindIndex(e => e.uid == Field(request, "uid"));
            if (at < 0) return Answer.Json("{\"status\":0,\"data\":[]}");
            int from = Math.Max(0, at - up), to = Math.Min(order.Count - 1, at + down);
            var data = new List<object>();
            for (int i = from; i <= to; i++) data.Add(new Dictionary<string, object> { { "uid", order[i].uid }, { "score", order[i].score } });
            return Answer.Json(RiseJson.Serialize(new Dictionary<string, object> { { "status", 1 }, { "data", data } }));
        }
    }

    static Answer RankListByScore(Request request)
    {
        long.TryParse(Field(request, "min"), out long min);
        long.TryParse(Field(request, "max"), out long max);
        int.TryParse(Field(request, "count"), out int count);
        lock (ranks)
        {
            var order = RankOrder(Field(request, "rankTag")).Where(e => e.score >= min && e.score <= max);
            if (Field(request, "order") == "Asc") order = order.Reverse();
            var data = order.Take(count).Select(e => (object)new Dictionary<string, object> { { "uid", e.uid }, { "score", e.score } }).ToList();
            return Answer.Json(RiseJson.Serialize(new Dictionary<string, object> { { "status", 1 }, { "data", data } }));
        }
    }

    // ---- the cloud tables: tableTag -> uid -> table (a JSON object)
    static readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> tables = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

    static Answer TableSave(Request request)
    {
        string uid = Field(request, "uid"), tableTag = Field(request, "tableTag");
        var data = RiseJson.Deserialize(Field(request, "data")) as Dictionary<string, object>;
        if (uid == "" || tableTag == "" || data == null) return Answer.Json("{\"status\":0}");
        lock (tables)
        {
            if (!tables.TryGetValue(tableTag, out var byUid)) tables[tableTag] = byUid = new Dictionary<string, Dictionary<string, object>>();
            if (!byUid.TryGetValue(uid, out var table)) byUid[uid] = table = new Dictionary<string, object>();
            foreach (var field in data) table[field.Key] = field.Value;
            return Answer.Json(RiseJson.Serialize(new Dictionary<string, object> { { "status", 1 }, { "data", table } }));
        }
    }

    static Answer TableGetAll(Request request)
    {
        var data = new Dictionary<string, object>();
        lock (tables)
        {
            if (tables.TryGetValue(Field(request, "tableTag"), out var byUid))
            {
                foreach (string uid in Field(request, "uid").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (byUid.TryGetValue(uid, out var table)) data[uid] = table;
                }
            }
            return Answer.Json(RiseJson.Serialize(new Dictionary<string, object> { { "status", 1 }, { "data", data } }));
        }
    }

    // ---- ghost tracks: file name -> bytes
    static readonly Dictionary<string, byte[]> trackFiles = new Dictionary<string, byte[]>();

    static Answer TrackUpload(Request request)
    {
        string uid = Field(request, "uid");
        if (uid == "" || !request.files.TryGetValue("file", out byte[] file) || file.Length == 0) return Answer.Json("{\"status\":0}");
        string name = Uri.EscapeDataString(Field(request, "rankTag") + "_" + Field(request, "matchIdx") + "_" + uid);
        lock (trackFiles) trackFiles[name] = file;
        return Answer.Json(RiseJson.Serialize(new Dictionary<string, object> { { "status", 1 }, { "data", baseUrl + "Track/file/" + name } }));
    }

    static Answer TrackFile(Request request)
    {
        lock (trackFiles)
        {
            return trackFiles.TryGetValue(Uri.EscapeDataString(request.path), out byte[] file) ? Answer.Bytes(file) : Answer.NotFound();
        }
    }

    // ---- the server's clock
    static Answer ServerTime(Request request)
    {
        return new Answer { contentType = "text/plain", body = Encoding.UTF8.GetBytes((DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clockOffset).ToString()) };
    }

    // ---- the players' info (nick, ...): uid -> JSON object
    static readonly Dictionary<string, Dictionary<string, object>> userInfos = new Dictionary<string, Dictionary<string, object>>();

    static Answer UserInfoSave(Request request)
    {
        string uid = Field(request, "uid");
        var info = RiseJson.Deserialize(Field(request, "info")) as Dictionary<string, object>;
        if (uid == "" || info == null) return Answer.Json("{\"status\":0}");
        lock (userInfos)
        {
            if (!userInfos.TryGetValue(uid, out var kept)) userInfos[uid] = kept = new Dictionary<string, object>();
            foreach (var field in info) kept[field.Key] = field.Value;
        }
        return Answer.Json("{\"status\":1}");
    }

    static Answer UserName(Request request)
    {
        lock (userInfos)
        {
            string nick = userInfos.TryGetValue(Field(request, "uuid"), out var info) && info.TryGetValue("nick", out object n) ? n.ToString() : "";
            return new Answer { contentType = "text/plain", body = Encoding.UTF8.GetBytes(nick) };
        }
    }

    static Answer RankBoard(Request request)
    {
        int.TryParse(Field(request, "start"), out int start);
        int.TryParse(Field(request, "end"), out int end);
        string tag = Field(request, "tag"), uid = Field(request, "uid");
        var rows = new List<object>();
        lock (ranks) lock (userInfos) lock (tables)
        {
            var order = RankOrder(tag);
            int own = order.FindIndex(e => e.uid == uid);
            if (own >= 0) rows.Add(RankRow(tag, order, own));
            for (int i = Math.Max(0, start); i < Math.Min(end, order.Count); i++) rows.Add(RankRow(tag, order, i));
        }
        return Answer.Json(RiseJson.Serialize(rows));
    }

    static Dictionary<string, object> RankRow(string tag, List<(string uid, long score)> order, int at)
    {
        string uid = order[at].uid;
        var info = new Dictionary<string, object>();
        if (TableField("U2689_", uid, "name") is object name) info["nick"] = name;
        if (TableField("U2689_", uid, "country") is object country) info["cid"] = country;
        if (TableField(tag, uid, "carName") is object car) info["car"] = car;
        if (userInfos.TryGetValue(uid, out var kept)) foreach (var field in kept) info[field.Key] = field.Value;
        return new Dictionary<string, object> { { "r", at + 1 }, { "u", uid }, { "i", RiseJson.Serialize(info) }, { "s", order[at].score } };
    }

    static object TableField(string tableTag, string uid, string field)
    {
        return tables.TryGetValue(tableTag, out var byUid) && byUid.TryGetValue(uid, out var table) && table.TryGetValue(field, out object value) && value.ToString() != "" ? value : null;
    }

    // ---- mail, notices and activities: the files of the folder GAME_SERVER_DATA; mail ids that each uid deleted
    static readonly Dictionary<string, HashSet<string>> deletedMail = new Dictionary<string, HashSet<string>>();

    // the JSON array of that file in the folder, less the items that leftOut picks
    static string Given(string file, Func<Dictionary<string, object>, bool> leftOut)
    {
        string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
        string path = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, file);
        var items = path != null && System.IO.File.Exists(path) ? RiseJson.Deserialize(System.IO.File.ReadAllText(path)) as List<object> : null;
        if (items == null) return "[]";
        return RiseJson.Serialize(leftOut == null ? items : items.Where(i => !(i is Dictionary<string, object> d && leftOut(d))).ToList());
    }

    static Answer Mail(Request request)
    {
        lock (deletedMail)
        {
            deletedMail.TryGetValue(Field(request, "uid"), out var deleted);
            return Answer.Json(Given("mail.json", m => deleted != null && m.TryGetValue("mailId", out object id) && deleted.Contains(id.ToString())));
        }
    }

    static Answer MailDelete(Request request)
    {
        string uid = Field(request, "uid"), id = Field(request, "id");
        if (uid == "" || id == "") return Answer.Json("{\"status\":0}");
        lock (deletedMail)
        {
            if (!deletedMail.TryGetValue(uid, out var deleted)) deletedMail[uid] = deleted = new HashSet<string>();
            deleted.Add(id);
        }
        return Answer.Json("{\"status\":1}");
    }
}
