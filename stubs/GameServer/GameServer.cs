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

    /// <summary>An account, kept in memory while the server runs, with what the server keeps of its player.</summary>
    public class Account
    {
        public int id;
        public string uname, pwd, channel, deviceUnique, nickName, headGid;
        /// <summary>The player's creatures (by id) and items (by uwpid): Command/login's sample on the first login (creatures
        /// again at role creation), then as the answers changed them. Null until the first login.</summary>
        public Dictionary<string, JsonObject> mos, items;
        /// <summary>The values that the message poll reports, kept as the login gave them and the answers changed them.</summary>
        public string jinbi, zuanshi, tiLi, vipLevel, blId;
        /// <summary>The creatures picked for the ranked fight ("p1", "p2") and for the tower ("tower").</summary>
        public readonly Dictionary<string, string> picks = new Dictionary<string, string>();
        /// <summary>The highest id handed out; a new creature or item whose id the player holds gets the next one.</summary>
        public long lastId;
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
        readonly Dictionary<string, string> broken = new Dictionary<string, string>();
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

        /// <summary>Replaces (or adds) the answer for an action, e.g. setAnswer("FuLi/getWishInfo", "{\"state\":\"2\"}");
        /// text that isn't JSON (a broken page) is served as it is until the next JSON answer.</summary>
        public void setAnswer(string action, string json)
        {
            lock (gate)
            {
                if (!json.TrimStart().StartsWith("{")) { broken[action] = json; return; }
                answers[action] = (JsonObject)JsonNode.Parse(json);
                broken.Remove(action);
            }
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
                    new JsonObject { ["id"] = "1", ["name"] = "一区", ["ip"] = baseAddress },
                    new JsonObject { ["id"] = "2", ["name"] = "二区", ["ip"] = baseAddress });
                var notices = new JsonArray(
                    new JsonObject { ["title"] = "欢迎", ["content"] = "造物者，欢迎你！收集细胞，创造生物，攀登食物链的顶端吧。" },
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
            string page = null;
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
                    answer = broken.TryGetValue(req.action, out page) ? null : answerFor(req, acc);
                }
            }
            if (page != null) send(ctx, req, 200, "text/html", page);
            else sendJson(ctx, req, answer);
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
            if (acc.mos == null) seed(acc);
            keep(req, acc, answer);
            return answer;
        }

        // ---- the player as the server keeps it: creatures, items, and the values that the poll reports ----

        // answers that hand out new creatures, and the answer's key for them (one, or a list)
        static readonly Dictionary<string, string> Handed = new Dictionary<string, string>
        {
            ["Monster/createMonster"] = "mos", ["Monster/fanzhiMonster"] = "mos", ["Monster/buZhuaMons"] = "newMos",
            ["Shop/gouMaiMons"] = "mos", ["Option2/drawLiBao"] = "newMos", ["FuLi/fuHuaAgg"] = "newMos", ["Shop/useWuPin"] = "newMos"
        };

        // answers about the creature that the request names: the answer's key for it and the request's field
        static readonly Dictionary<string, string[]> Named = new Dictionary<string, string[]>
        {
            ["Monster/bianSe"] = new[] { "newMons", "userMid" }, ["Monster/xingGeConver"] = new[] { "newMons", "usermid" },
            ["Monster/zhuanSheng"] = new[] { "newMons", "usermid" }, ["Monster/reloadAtt"] = new[] { "newMons", "usermid" },
            ["Monster/fenPeiShuXing"] = new[] { "mos", "mid" }, ["Monster/studySk"] = new[] { "newMos", "gwId" },
            ["Monster/zhuangBei"] = new[] { "mos", "guaiId" }, ["Monster/zhuangBeiUp"] = new[] { "mos", null },
            ["Monster/addBaoZi"] = new[] { "newMons", "userMid" }, ["Monster/upBaoZi"] = new[] { "newMons", "userMid" },
            ["Monster/deleteBaoZi"] = new[] { "newMons", "userMid" }
        };

        // answers that take away the creature that the request names, and the request's field
        static readonly Dictionary<string, string> Consumed = new Dictionary<string, string>
        {
            ["Monster/xianjiMos"] = "userMid", ["Monster/fanzhiMonster"] = "umid2", ["Shop/chuShouMons"] = "userMid",
            ["Option2/unlockMonsterTuJian"] = "usermid"
        };

        // numbers that name a kind, not an amount
        static readonly string[] Kinds = { "mid", "byColor", "xingGeId" };

        // the player of a first login: Command/login's sample
        void seed(Account acc)
        {
            var login = answers.GetValueOrDefault("Command/login") ?? new JsonObject();
            acc.mos = byId(login["mos"], "id");
            acc.items = byId(login["userWupin"], "uwpid");
            string s(string key) => login[key]?.ToString() ?? "0";
            acc.jinbi = s("jinbi"); acc.zuanshi = s("zuanshi"); acc.tiLi = s("tiLi"); acc.vipLevel = s("vipLevel"); acc.blId = s("blId");
        }

        // The answer made to agree with the kept player, and the kept player changed by it: a new creature or item gets an
        // id that the player doesn't hold, a creature that the request names is the sent one, a list of the player's
        // creatures is the kept list with the request applied, and the kept values follow the answer's.
        void keep(ReceivedRequest req, Account acc, JsonObject answer)
        {
            string v(string field) => req.values.GetValueOrDefault(field, "");
            bool ok = answer["state"]?.ToString() == "1";
            string named = null;
            switch (req.action)
            {
                case "UserInfo/setNickName":
                    // role creation gives the first creatures
                    if (ok && answer["mos"] != null) acc.mos = byId(answer["mos"], "id");
                    break;
                case "Monster/xianjiMos":
                    answer["userMid"] = v("userMid");
                    break;
                case "Monster/fanzhiMonster":
                    answer["needRemoveId"] = v("umid2");
                    break;
                case "Monster/changeMonName":
                    if (ok && acc.mos.TryGetValue(v("userMid"), out var renamed)) renamed["name"] = v("nickName").Trim();
                    break;
                case "Monster/createMonster":
                    // the cells used are the player's stacks of the kinds sent
                    if (answer["needRemoveId"] is JsonArray cells)
                        for (int i = 0; i < cells.Count; i++)
                            if (stackOf(acc, v("jy" + (i + 1)), "细胞") is string cell) cells[i] = cell;
                    break;
                case "Monster/addBaoZi":
                case "Monster/upBaoZi":
                    if (answer.ContainsKey("rmWpId") && stackOf(acc, v("baoId")) is string spore) answer["rmWpId"] = spore;
                    break;
                case "Monster/studySk":
                    // the skill learnt is the sent stone's
                    string stoneSkill = acc.items.GetValueOrDefault(v("uwpId"))?["skils"]?.ToString().Split('|').Last();
                    if (stoneSkill != null && stoneSkill != "" && stoneSkill != "0") answer["stId"] = stoneSkill;
                    break;
                case "Monster/zhuangBei":
                    if (ok && acc.items.TryGetValue(v("zbId"), out var worn)) worn["guaiWuId"] = v("guaiId");
                    break;
                case "Monster/zhuangBeiUp":
                    // the creature is the one that wore the sent item
                    if (acc.items.TryGetValue(v("zbId"), out var takenOff) && takenOff["guaiWuId"]?.ToString() is string wearer && wearer != "0")
                    {
                        named = wearer;
                        if (ok) takenOff["guaiWuId"] = "0";
                    }
                    break;
                case "PkInfo/removePkPostion":
                    if (ok && acc.mos.TryGetValue(v("usGuaiWuId"), out var off)) off["pkPostion"] = "0";
                    break;
                case "PkInfo/addPkPostion":
                    // the whole list: the sent creature on the sent place, which whoever stood there leaves
                    if (ok && acc.mos.TryGetValue(v("usGuaiWuId"), out var on))
                    {
                        foreach (var m in acc.mos.Values) if (m["pkPostion"]?.ToString() == v("postion")) m["pkPostion"] = "0";
                        on["pkPostion"] = v("postion");
                    }
                    if (answer.ContainsKey("mos")) answer["mos"] = listOf(acc);
                    break;
                case "Monster/getSingerMonsterInfo":
                    // the creature asked about: the player's own, else the sample as that one (as the market shows it)
                    if (acc.mos.TryGetValue(v("umid"), out var own)) answer["mos"] = own.DeepClone();
                    else if (answer["mos"] is JsonObject other)
                    {
                        other["id"] = v("umid");
                        asOnMarket(other, v("umid"));
                    }
                    break;
                case "Shop/gouMaiMons":
                    // the creature bought is the sent one as the market shows it
                    if (answer["mos"] is JsonObject bought) asOnMarket(bought, v("userMid"));
                    break;
                case "JhActivitys/upPaiweMons":
                    if (ok) acc.picks["p" + v("p")] = v("userMid");
                    answer["p1"] = pick(acc, "p1", answer["p1"]);
                    answer["p2"] = pick(acc, "p2", answer["p2"]);
                    break;
                case "JhActivitys/getPaiWeiUpInfo":
                    answer["p1"] = pick(acc, "p1", answer["p1"]);
                    answer["p2"] = pick(acc, "p2", answer["p2"]);
                    break;
                case "QianCengTa/topMonsterForQianCeng":
                    if (ok) acc.picks["tower"] = v("userMid");
                    break;
                case "QianCengTa/getQianChengInfo":
                    if (answer.ContainsKey("mid")) answer["mid"] = pick(acc, "tower", answer["mid"]);
                    break;
                case "TongLing/tlBattle":
                    // the sent creature on the sent place of the room
                    if (ok && answer["monArrs"] is JsonArray room && acc.mos.TryGetValue(v("mid"), out var sent))
                    {
                        foreach (var r in room.OfType<JsonObject>().Where(r => r["pkPostion"]?.ToString() == v("p")).ToList()) room.Remove(r);
                        room.Add(new JsonObject
                        {
                            ["pkPostion"] = v("p"), ["sourceMid"] = sent["mid"]?.DeepClone(), ["isBY"] = sent["isBY"]?.DeepClone(),
                            ["byColor"] = sent["byColor"]?.DeepClone(), ["lv"] = sent["level"]?.DeepClone(), ["nickName"] = acc.nickName ?? acc.uname
                        });
                    }
                    break;
                case "Option/exitBuLuo":
                    if (ok) acc.blId = "0";
                    break;
            }
            // the creature that the request names, with the answer's change
            if (Named.TryGetValue(req.action, out var about) && answer[about[0]] is JsonNode node)
            {
                string id = named ?? (about[1] != null ? v(about[1]) : null);
                var sample = node is JsonArray list ? list.FirstOrDefault() as JsonObject : node as JsonObject;
                if (sample != null && !string.IsNullOrEmpty(id))
                {
                    var mon = nameAs(req, acc, id, sample, answer, ok);
                    if (node is JsonArray l) l[0] = mon;
                    else answer[about[0]] = mon;
                }
            }
            if (ok && Consumed.TryGetValue(req.action, out var gone)) acc.mos.Remove(v(gone));
            // new creatures: one whose id the player holds gets a fresh id
            if (Handed.TryGetValue(req.action, out var key) && answer[key] != null && !(answer[key] is JsonArray && req.action == "Shop/useWuPin"))
            {
                foreach (var m in objectsIn(answer[key]))
                {
                    string id = m["id"]?.ToString() ?? "";
                    if (id == "" || acc.mos.ContainsKey(id)) m["id"] = id = fresh(acc);
                    acc.mos[id] = (JsonObject)m.DeepClone();
                }
            }
            // the player's creatures after a fight, the quiz or an experience item: each kept one with the answer's change
            else if (answer["newMos"] is JsonArray after && req.action != "Monster/studySk")
            {
                var samples = after.OfType<JsonObject>().ToList();
                var now = new JsonArray();
                if (samples.Count > 0)
                    foreach (string id in acc.mos.Keys.ToList())
                    {
                        acc.mos[id] = changed(acc.mos[id], samples.FirstOrDefault(m => m["id"]?.ToString() == id) ?? samples[0]);
                        now.Add(acc.mos[id].DeepClone());
                    }
                answer["newMos"] = now;
            }
            // items handed out: the player's own stack keeps its id, any other id that the player holds gets a fresh one
            foreach (var it in itemsIn(answer).ToList())
            {
                string id = it["uwpid"]?.ToString() ?? "";
                var held = acc.items.GetValueOrDefault(id);
                bool stack = held != null && held["wupinId"]?.ToString() == it["wupinId"]?.ToString() && it["zname"]?.ToString() != "装备";
                if (held != null && !stack) it["uwpid"] = id = fresh(acc);
                acc.items[id] = (JsonObject)it.DeepClone();
            }
            takeValues(req.action, acc, answer, ok);
            if (answer["userInfo"] is JsonObject info) putValues(acc, info);
        }

        // the kept creature that a request names, with the answer's change (kept when the answer succeeds)
        JsonObject nameAs(ReceivedRequest req, Account acc, string id, JsonObject sample, JsonObject answer, bool ok)
        {
            int n(string field) => int.TryParse(req.values.GetValueOrDefault(field, ""), out int x) ? x : 0;
            var kept = acc.mos.GetValueOrDefault(id);
            var mon = kept != null ? changed(kept, sample) : (JsonObject)sample.DeepClone();
            mon["id"] = id;
            if (kept != null && req.action == "Monster/fenPeiShuXing")
            {
                // the points sent go to the stats and come out of the pool
                mon["liliang"] = text((num(kept["liliang"]) ?? 0) + n("li"));
                mon["minjie"] = text((num(kept["minjie"]) ?? 0) + n("min"));
                mon["moli"] = text((num(kept["moli"]) ?? 0) + n("mo"));
                mon["huiGen"] = text(Math.Max(0, (num(kept["huiGen"]) ?? 0) - n("li") - n("min") - n("mo")));
            }
            if (kept != null && req.action == "Monster/studySk")
            {
                // the skill learnt joins the creature's own
                string skills = kept["Skills"]?.ToString() ?? "x", sk = answer["stId"]?.ToString();
                if (sk != null && !skills.Split('|').Skip(1).Contains(sk)) skills += "|" + sk;
                mon["Skills"] = skills;
            }
            if (ok && kept != null) acc.mos[id] = (JsonObject)mon.DeepClone();
            return mon;
        }

        // the kept creature with the change that a sample answer makes to the login's creature of the sample's id: a number
        // that the sample raises goes up by as much (experience, a stat, a level), anything else takes the sample's value
        JsonObject changed(JsonObject kept, JsonObject sample)
        {
            var mon = (JsonObject)kept.DeepClone();
            var before = (answers.GetValueOrDefault("Command/login")?["mos"] as JsonArray)?.OfType<JsonObject>()
                .FirstOrDefault(m => m["id"]?.ToString() == sample["id"]?.ToString());
            if (before == null) return mon;
            foreach (var kv in sample)
            {
                string was = before[kv.Key]?.ToString(), now = kv.Value?.ToString();
                if (kv.Key == "id" || kv.Key == "pkPostion" || was == now) continue;
                if (num(before[kv.Key]) is double a && num(kv.Value) is double b && b > a && !Kinds.Contains(kv.Key))
                    mon[kv.Key] = text((num(mon[kv.Key]) ?? 0) + b - a);
                else
                    mon[kv.Key] = kv.Value?.DeepClone();
            }
            // a full bar of experience is a level
            if (num(mon["exp"]) is double exp && num(mon["needExp"]) is double need && need > 0 && exp >= need)
            {
                mon["level"] = text((num(mon["level"]) ?? 0) + 1);
                mon["exp"] = text(exp - need);
            }
            return mon;
        }

        // the gold, diamonds, stamina and tribe that an answer tells: a fight's gold is "usJinBi" ("jinbi" is its prize),
        // the ranked fight's "god", the territory reward's "jinBi"; the quiz's "jinbi" is a prize that adds to the gold
        void takeValues(string action, Account acc, JsonObject answer, bool ok)
        {
            string s(string key) => answer[key] is JsonValue value ? value.ToString() : null;
            string gold = s("usJinBi") ?? (action == "JhActivitys/paiWeiPk" ? s("god") : null) ?? s("jinBi");
            if (action == "JhActivitys/daTiMu")
            {
                if (ok && s("jinbi") != null) gold = text((num(acc.jinbi) ?? 0) + (num(s("jinbi")) ?? 0));
            }
            else gold = gold ?? s("jinbi");
            acc.jinbi = gold ?? acc.jinbi;
            acc.zuanshi = s("zuanshi") ?? s("zuanShi") ?? acc.zuanshi;
            acc.tiLi = s("tiLi") ?? s("tili") ?? acc.tiLi;
            acc.blId = s("blId") ?? acc.blId;
        }

        // the kept values into an answer (the login's, the poll's userInfo)
        static void putValues(Account acc, JsonObject to)
        {
            to["jinbi"] = acc.jinbi; to["zuanshi"] = acc.zuanshi; to["tiLi"] = acc.tiLi; to["vipLevel"] = acc.vipLevel; to["blId"] = acc.blId;
        }

        // a creature picked for a fight: the kept pick, else the sample's, while the player holds it ("0" when not)
        static string pick(Account acc, string key, JsonNode sample)
        {
            string id = acc.picks.GetValueOrDefault(key) ?? sample?.ToString() ?? "0";
            return acc.mos.ContainsKey(id) ? id : "0";
        }

        // a creature as the market lists it under a user creature id, when it does
        void asOnMarket(JsonObject mon, string userMid)
        {
            var row = (answers.GetValueOrDefault("Shop/getShopMonList")?["data"] as JsonArray)?.OfType<JsonObject>()
                .FirstOrDefault(r => r["userMid"]?.ToString() == userMid);
            if (row != null)
                foreach (string f in new[] { "mid", "name", "level", "pingJia" })
                    if (row[f] != null) mon[f] = row[f].DeepClone();
        }

        // an id above every creature and item id that the player holds or was given
        static string fresh(Account acc)
        {
            long max = acc.mos.Keys.Concat(acc.items.Keys).Select(k => long.TryParse(k, out long n) ? n : 0).DefaultIfEmpty(0).Max();
            acc.lastId = Math.Max(acc.lastId, max) + 1;
            return acc.lastId.ToString();
        }

        // the uwpid of the player's stack of an item kind (of a type, when given), or null
        static string stackOf(Account acc, string wupinId, string zname = null)
        {
            return acc.items.Values.FirstOrDefault(i => i["wupinId"]?.ToString() == wupinId && (zname == null || i["zname"]?.ToString() == zname))?["uwpid"]?.ToString();
        }

        static JsonArray listOf(Account acc)
        {
            return new JsonArray(acc.mos.Values.Select(m => (JsonNode)m.DeepClone()).ToArray());
        }

        static Dictionary<string, JsonObject> byId(JsonNode list, string key)
        {
            var all = new Dictionary<string, JsonObject>();
            foreach (var o in objectsIn(list)) all[o[key]?.ToString() ?? ""] = (JsonObject)o.DeepClone();
            return all;
        }

        // an object, or the objects of a list
        static IEnumerable<JsonObject> objectsIn(JsonNode node)
        {
            if (node is JsonObject o) return new[] { o };
            return node is JsonArray a ? a.OfType<JsonObject>().ToList() : new List<JsonObject>();
        }

        // the items (objects with a uwpid) anywhere in an answer
        static IEnumerable<JsonObject> itemsIn(JsonNode node)
        {
            if (node is JsonObject o)
            {
                if (o.ContainsKey("uwpid")) return new[] { o };
                return o.SelectMany(kv => itemsIn(kv.Value)).ToList();
            }
            return node is JsonArray a ? a.SelectMany(itemsIn).ToList() : new List<JsonObject>();
        }

        static double? num(JsonNode node)
        {
            return num(node is JsonValue ? node.ToString() : null);
        }

        static double? num(string s)
        {
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : (double?)null;
        }

        static string text(double d)
        {
            d = Math.Round(d, 4);
            return d == Math.Floor(d) ? ((long)d).ToString() : d.ToString(System.Globalization.CultureInfo.InvariantCulture);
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
                    // the player as the server keeps it
                    if (acc.mos == null) seed(acc);
                    answer["mos"] = listOf(acc);
                    putValues(acc, answer);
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
                        value = JHCodeUtil.Decrypt(kv.Value.Replace(' ', '+'), key);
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
