// The stand-in for the game's HTTP server (the PHP server behind "jhd/index.php/..."): a plain
// HttpListener on 127.0.0.1 that answers the server list, the update files, register and login for
// real, and every other action from the sample answers in answers.json (see shared/design.md,
// "The server stand-in").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServerStub
{
    /// <summary>One request as the server received it, kept so tests can check what was sent.</summary>
    public class ReceivedRequest
    {
        public string method;
        /// <summary>"Controller/action" for game actions, otherwise the path (e.g. "tempFile/Win/tempFile/files.txt").</summary>
        public string action;
        /// <summary>The form fields, URL-decoded, as sent.</summary>
        public Dictionary<string, string> form = new Dictionary<string, string>();
        /// <summary>The same fields decrypted (login key for Command/*, the session's MMKey otherwise); plain ones as sent.</summary>
        public Dictionary<string, string> values = new Dictionary<string, string>();
        public string cookie;
        public int status;
    }

    /// <summary>An account, kept in memory while the server runs.</summary>
    public class Account
    {
        public int id;
        public string uname, pwd, channel, deviceUnique, nickName, headGid;
    }

    public class GameServer
    {
        /// <summary>The version that getServers announces; a higher one than the client's (1.0) forces an update.</summary>
        public string version = "1.0";
        public int port;
        public string baseAddress;
        public readonly string dataDir;
        /// <summary>Where each request line is logged; null logs nothing.</summary>
        public TextWriter log;
        /// <summary>Every request answered, in order (lock it while reading from another thread).</summary>
        public readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
        /// <summary>The sample answers by "Controller/action": answers.json in dataDir.</summary>
        public readonly Dictionary<string, JsonObject> answers = new Dictionary<string, JsonObject>();
        public readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        readonly Dictionary<string, List<JsonObject>> addedMessages = new Dictionary<string, List<JsonObject>>();
        readonly object gate = new object();
        readonly Random random = new Random();
        HttpListener listener;
        Thread thread;
        int nextAccountId = 1, nextOrder = 1;
        // the system messages whose items each account has claimed: "accountId|msgId"
        readonly HashSet<string> claimedMsgWps = new HashSet<string>();

        const string Prefix = "jhd/index.php/";
        static readonly string[] PlainFields = { "signId", "reqId", "sign", "pm1" };
        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public GameServer(string dataDir = null)
        {
            this.dataDir = dataDir ?? AppContext.BaseDirectory;
            loadAnswers();
        }

        void loadAnswers()
        {
            var all = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "answers.json")));
            foreach (var kv in all)
                if (kv.Value is JsonObject o)
                    answers[kv.Key] = o;
        }

        /// <summary>Replaces (or adds) the answer for an action, e.g. setAnswer("FuLi/getWishInfo", "{\"state\":\"2\"}").</summary>
        public void setAnswer(string action, string json)
        {
            lock (gate) answers[action] = (JsonObject)JsonNode.Parse(json);
        }

        /// <summary>Adds a message to the "msgs" that Chat/getMessage or Chat/getFirendMessage serve next; its id is the next free one.</summary>
        public void addMessage(string action, string msgJson)
        {
            lock (gate)
            {
                var msg = (JsonObject)JsonNode.Parse(msgJson);
                msg["id"] = (maxId(allMessages(action)) + 1).ToString();
                if (!addedMessages.ContainsKey(action)) addedMessages[action] = new List<JsonObject>();
                addedMessages[action].Add(msg);
            }
        }

        /// <summary>Forgets every session, so the next action answers state -1 (as when the login times out).</summary>
        public void dropSessions()
        {
            lock (gate) sessions.Clear();
        }

        /// <summary>The requests received so far for one action (e.g. "Command/login").</summary>
        public List<ReceivedRequest> requestsFor(string action)
        {
            lock (requests) return requests.Where(r => r.action == action).ToList();
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 picks a free port); returns the base address "http://127.0.0.1:PORT/".</summary>
        public string start(int port)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : freePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (port != 0 || attempt >= 5) throw;
                    continue;
                }
                listener = l;
                this.port = p;
                baseAddress = "http://127.0.0.1:" + p + "/";
                break;
            }
            thread = new Thread(serve) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return baseAddress;
        }

        public void stop()
        {
            var l = listener;
            listener = null;
            if (l != null) l.Close();
        }

        static int freePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        void serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    var l = listener;
                    if (l == null) return;
                    ctx = l.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => handle(ctx));
            }
        }

        void handle(HttpListenerContext ctx)
        {
            var req = new ReceivedRequest { method = ctx.Request.HttpMethod, cookie = ctx.Request.Headers["Cookie"] };
            string path = string.Join("/", Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Split('/').Where(s => s != ""));
            req.action = path.StartsWith(Prefix) ? path.Substring(Prefix.Length) : path;
            try
            {
                if (req.method == "POST")
                {
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    foreach (string pair in body.Split('&'))
                    {
                        if (pair == "") continue;
                        int eq = pair.IndexOf('=');
                        string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                        req.form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                    }
                }
                else
                {
                    var q = ctx.Request.QueryString;
                    foreach (string key in q.AllKeys) if (key != null) req.form[key] = q[key];
                }
                if (req.method == "GET") answerGet(ctx, path, req);
                else if (req.method == "POST" && path.StartsWith(Prefix)) answerAction(ctx, req);
                else send(ctx, req, 404, "text/plain", "not found: " + path);
            }
            catch (Exception e)
            {
                try { send(ctx, req, 500, "text/plain", e.ToString()); } catch (Exception) { }
            }
        }

        void send(HttpListenerContext ctx, ReceivedRequest req, int status, string type, string text)
        {
            sendBytes(ctx, req, status, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        void sendBytes(HttpListenerContext ctx, ReceivedRequest req, int status, string type, byte[] data)
        {
            req.status = status;
            lock (requests) requests.Add(req); // recorded complete, before the client has its answer
            var w = log;
            if (w != null)
            {
                string fields = string.Join(" ", (req.values.Count > 0 ? req.values : req.form).Select(kv => kv.Key + "=" + (kv.Key == "pwd" ? "***" : kv.Value)));
                lock (w) w.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + req.method + " " + req.action + (fields == "" ? "" : " {" + fields + "}") + " -> " + status + " (" + data.Length + " bytes)");
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        void sendJson(HttpListenerContext ctx, ReceivedRequest req, JsonNode json)
        {
            send(ctx, req, 200, "application/json", json.ToJsonString(JsonOut));
        }

        // ---- GET: server list, update files, payment page ----

        void answerGet(HttpListenerContext ctx, string path, ReceivedRequest req)
        {
            if (path == Prefix + "Command/getServers")
            {
                var servers = new JsonArray(
                    new JsonObject { ["id"] = "1", ["name"] = "进化岛一区", ["ip"] = baseAddress },
                    new JsonObject { ["id"] = "2", ["name"] = "进化岛二区", ["ip"] = baseAddress });
                var notices = new JsonArray(
                    new JsonObject { ["title"] = "欢迎来到进化岛", ["content"] = "造物者，欢迎你！收集细胞，创造生物，攀登食物链的顶端吧。" },
                    new JsonObject { ["title"] = "服务器说明", ["content"] = "这是本地的服务器替身：账号只保存在它运行期间。" });
                sendJson(ctx, req, new JsonObject { ["version"] = version, ["url"] = baseAddress + "download", ["servers"] = servers, ["notices"] = notices });
            }
            else if (path.StartsWith("tempFile/"))
            {
                string root = Path.GetFullPath(Path.Combine(dataDir, "tempFile")) + Path.DirectorySeparatorChar;
                string file = Path.GetFullPath(Path.Combine(root, path.Substring("tempFile/".Length)));
                if (file.StartsWith(root) && File.Exists(file))
                    sendBytes(ctx, req, 200, file.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream", File.ReadAllBytes(file));
                else
                    send(ctx, req, 404, "text/plain", "not found: " + path);
            }
            else if (path == Prefix + "AlipayJh/webAliPay")
            {
                string order = WebUtility.HtmlEncode(req.form.GetValueOrDefault("WIDout_trade_no", ""));
                string fee = WebUtility.HtmlEncode(req.form.GetValueOrDefault("WIDtotal_fee", ""));
                send(ctx, req, 200, "text/html", "<html><head><meta charset=\"utf-8\"><title>支付</title></head><body><p>订单 " + order +
                    " (" + fee + " 元) 未支付。</p><p>The order is unpaid: this server stand-in takes no payments.</p></body></html>");
            }
            else if (path == "download")
            {
                send(ctx, req, 200, "text/html", "<html><head><meta charset=\"utf-8\"></head><body><p>新版本下载 (the server stand-in has no download).</p></body></html>");
            }
            else
            {
                send(ctx, req, 404, "text/plain", "not found: " + path);
            }
        }

        // ---- POST: game actions ----

        void answerAction(HttpListenerContext ctx, ReceivedRequest req)
        {
            if (req.action == "Command/register" || req.action == "Command/login")
            {
                decryptFields(req, AppGlobal.RegAndLoginKey);
                if (req.action == "Command/register") sendJson(ctx, req, register(req));
                else login(ctx, req);
                return;
            }
            JsonObject answer;
            lock (gate)
            {
                string sid = sessionId(req.cookie);
                Account acc = sid != null && sessions.ContainsKey(sid) ? sessions[sid] : null;
                if (acc == null)
                {
                    decryptFields(req, null);
                    answer = new JsonObject { ["state"] = "-1", ["msg"] = "登录超时" };
                }
                else
                {
                    decryptFields(req, ("PHPSESSID=" + sid).Substring(("PHPSESSID=" + sid).Length - 16));
                    answer = answerFor(req, acc);
                }
            }
            sendJson(ctx, req, answer);
        }

        JsonObject answerFor(ReceivedRequest req, Account acc)
        {
            if (!answers.ContainsKey(req.action))
                return new JsonObject { ["state"] = "0", ["msg"] = "unknown action " + req.action };
            var answer = (JsonObject)answers[req.action].DeepClone();
            if (!answer.ContainsKey("state")) answer["state"] = "1";
            string v(string field) => req.values.GetValueOrDefault(field, "");
            switch (req.action)
            {
                case "UserInfo/setNickName":
                case "UserInfo/updateNickName":
                    string nick = v("nickName").Trim();
                    if (nick == "")
                        return new JsonObject { ["state"] = "0", ["msg"] = "昵称不能为空" };
                    if (accounts.Values.Any(a => a != acc && a.nickName == nick))
                        return new JsonObject { ["state"] = "0", ["msg"] = "昵称已存在" };
                    if (answer["state"].ToString() == "1")
                    {
                        acc.nickName = nick;
                        if (answer["headGid"] != null) acc.headGid = answer["headGid"].ToString();
                    }
                    break;
                case "AlipayJh/createOrder":
                    if (!float.TryParse(v("pTId"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float amount) || amount <= 0)
                        return new JsonObject { ["state"] = "0", ["msg"] = "充值金额错误" };
                    answer["orderInfo"] = new JsonObject { ["amount"] = v("pTId"), ["order_id"] = "JH" + DateTime.Now.ToString("yyyyMMddHHmmss") + (nextOrder++).ToString("D4") };
                    break;
                case "Chat/sendMessage":
                    var login = answers.GetValueOrDefault("Command/login");
                    var msg = new JsonObject
                    {
                        ["uid"] = acc.id.ToString(), ["nickName"] = acc.nickName ?? acc.uname, ["content"] = v("content"),
                        ["level"] = login?["level"]?.ToString() ?? "1", ["headGid"] = acc.headGid ?? login?["headGid"]?.ToString() ?? "1",
                        ["vipLevel"] = login?["vipLevel"]?.ToString() ?? "0"
                    };
                    msg["id"] = (maxId(allMessages("Chat/getMessage")) + 1).ToString();
                    if (!addedMessages.ContainsKey("Chat/getMessage")) addedMessages["Chat/getMessage"] = new List<JsonObject>();
                    addedMessages["Chat/getMessage"].Add(msg);
                    break;
                case "Chat/getMsgWp":
                    // The items of the system message that the id names (its wpInfo), once per account.
                    var wps = answer["wps"]?[v("id")];
                    if (wps == null || !claimedMsgWps.Add(acc.id + "|" + v("id")))
                        return new JsonObject { ["state"] = "0", ["msg"] = wps == null ? "没有可领取的物品" : "已经领取过了" };
                    answer["wps"] = wps.DeepClone();
                    answer["id"] = v("id");
                    break;
                case "Chat/getMessage":
                case "Chat/getFirendMessage":
                    // Only the messages after the id that the client sends back (msgId), as the real server does.
                    int.TryParse(v("msgId"), out int after);
                    var all = allMessages(req.action);
                    answer["msgs"] = new JsonArray(all.Where(m => idOf(m) > after).Select(m => m.DeepClone()).ToArray());
                    if (req.action == "Chat/getFirendMessage") answer["syslastId"] = Math.Max(after, maxId(all)).ToString();
                    break;
            }
            return answer;
        }

        List<JsonObject> allMessages(string action)
        {
            var list = new List<JsonObject>();
            if (answers.ContainsKey(action) && answers[action]["msgs"] is JsonArray msgs)
                list.AddRange(msgs.OfType<JsonObject>());
            if (addedMessages.ContainsKey(action)) list.AddRange(addedMessages[action]);
            return list;
        }

        static int idOf(JsonObject m)
        {
            int.TryParse(m["id"]?.ToString(), out int id);
            return id;
        }

        static int maxId(List<JsonObject> msgs)
        {
            return msgs.Count == 0 ? 0 : msgs.Max(idOf);
        }

        JsonObject register(ReceivedRequest req)
        {
            string uname = req.values.GetValueOrDefault("uname", ""), pwd = req.values.GetValueOrDefault("pwd", "");
            if (uname == "" || pwd == "")
                return new JsonObject { ["state"] = "0", ["msg"] = "账号和密码不能为空" };
            lock (gate)
            {
                if (accounts.ContainsKey(uname))
                    return new JsonObject { ["state"] = "0", ["msg"] = "该账号已被注册" };
                accounts[uname] = new Account
                {
                    id = nextAccountId++, uname = uname, pwd = pwd,
                    channel = req.values.GetValueOrDefault("channel", ""), deviceUnique = req.values.GetValueOrDefault("deviceUnique", "")
                };
            }
            return new JsonObject { ["state"] = "1", ["msg"] = "注册成功" };
        }

        void login(HttpListenerContext ctx, ReceivedRequest req)
        {
            string uname = req.values.GetValueOrDefault("uname", ""), pwd = req.values.GetValueOrDefault("pwd", "");
            JsonObject answer;
            lock (gate)
            {
                Account acc = accounts.GetValueOrDefault(uname);
                if (acc == null || acc.pwd != pwd)
                {
                    answer = new JsonObject { ["id"] = 0, ["state"] = "1" };
                }
                else
                {
                    const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
                    string sid = new string(Enumerable.Range(0, 26).Select(_ => chars[random.Next(chars.Length)]).ToArray());
                    sessions[sid] = acc;
                    ctx.Response.AppendHeader("Set-Cookie", "PHPSESSID=" + sid + "; path=/");
                    answer = answers.ContainsKey("Command/login") ? (JsonObject)answers["Command/login"].DeepClone() : new JsonObject();
                    answer["id"] = acc.id;
                    answer["nickName"] = acc.nickName;
                    if (acc.headGid != null) answer["headGid"] = acc.headGid;
                    if (!answer.ContainsKey("state")) answer["state"] = "1";
                }
            }
            sendJson(ctx, req, answer);
        }

        static string sessionId(string cookie)
        {
            if (string.IsNullOrEmpty(cookie)) return null;
            foreach (string part in cookie.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith("PHPSESSID=")) return p.Substring("PHPSESSID=".Length);
            }
            return null;
        }

        /// <summary>Fills req.values: each field decrypted with key (AES as JHCodeUtil, trailing '\0' trimmed), or as sent when it is plain or does not decrypt.</summary>
        static void decryptFields(ReceivedRequest req, string key)
        {
            foreach (var kv in req.form)
            {
                string value = kv.Value;
                if (key != null && !PlainFields.Contains(kv.Key) && value != "")
                {
                    try
                    {
                        // A '+' of the Base64 text that was not escaped arrives as a space.
                        value = JHCodeUtil.Decrypt(kv.Value.Replace(' ', '+'), key).TrimEnd('\0');
                    }
                    catch (Exception)
                    {
                        value = kv.Value;
                    }
                }
                req.values[kv.Key] = value;
            }
        }

    }
}
