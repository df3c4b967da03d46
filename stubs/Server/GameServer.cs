// Plain stand-in for the game's server (not the real server): accounts and sessions in memory, seeded from data.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace Server
{
    public class Account
    {
        public string Id = "";
        public string Psw = "";
        public string Uuid = "";
        public string Role = "";
        public long FrozenUntil;
        public string UserId = "";
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public List<string> Outbox = new List<string>();
    }

    public partial class GameServer
    {
        public int Port { get; private set; }
        public string Version = "ad1.0";
        public List<string[]> Servers = new List<string[]>();
        public string Notice1 = "";
        public string Notice2 = "";
        public List<string> Skills = new List<string>();
        public List<Account> Accounts = new List<Account>();
        public Dictionary<string, Account> Sessions = new Dictionary<string, Account>();
        public Dictionary<string, string> StartData = new Dictionary<string, string>();
        public Dictionary<string, string> Globals = new Dictionary<string, string>();

        private HttpListener listener;
        private readonly object gate = new object();
        public Random random = new Random();

        public static GameServer Start(int port, string dataFile = null)
        {
            GameServer server = new GameServer();
            server.Port = port;
            server.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.txt"));
            server.listener = new HttpListener();
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            Thread thread = new Thread(server.Loop);
            thread.IsBackground = true;
            thread.Start();
            return server;
        }

        private void Load(string dataFile)
        {
            foreach (string raw in File.ReadAllLines(dataFile, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line == "" || line.StartsWith("#"))
                {
                    continue;
                }
                int sp = line.IndexOf(' ');
                string kind = sp < 0 ? line : line.Substring(0, sp);
                string val = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                string[] f = val.Split(',');
                switch (kind)
                {
                    case "version": Version = val; break;
                    case "server": Servers.Add(f); break;
                    case "notice1": Notice1 = val; break;
                    case "notice2": Notice2 = val; break;
                    case "skill": Skills.Add(val); break;
                    case "account":
                        Accounts.Add(new Account { Id = f[0], Psw = f[1], Uuid = f[2], Role = f[3], FrozenUntil = long.Parse(f[4]), UserId = f.Length > 5 ? f[5] : "" });
                        break;
                    case "start":
                        sp = val.IndexOf(' ');
                        StartData[sp < 0 ? val : val.Substring(0, sp)] = sp < 0 ? "" : val.Substring(sp + 1);
                        break;
                    default: Globals[kind] = val; break;
                }
            }
            foreach (Account acc in Accounts)
            {
                GiveRole(acc, acc.Role);
            }
        }

        // A new role starts with the data file's starting account (less the messages it would have sent itself and its own
        // friend entries); its own hero (45) carries the role's name.
        private void GiveRole(Account acc, string name)
        {
            acc.Role = name;
            acc.UserId = acc.UserId != "" ? acc.UserId : (10000 + Accounts.IndexOf(acc) + 1).ToString();
            acc.Data = new Dictionary<string, string>(StartData);
            acc.Data["msgs"] = string.Join("|", Part(acc.Data, "msgs").Split('|').Where(m => m.Split(',')[0] != acc.UserId));
            acc.Data["ufd"] = string.Join("|", Part(acc.Data, "ufd").Split('|').Select(l => string.Join("_", l.Split('_').Where(f => f.Split(',')[0] != acc.UserId))));
            string[] wjs = Part(acc.Data, "wjs").Split('|');
            for (int i = 0; i < wjs.Length; i++)
            {
                string[] f = wjs[i].Split('_');
                if (f.Length > 36 && f[36] == "45")
                {
                    f[1] = name;
                    wjs[i] = string.Join("_", f);
                }
            }
            acc.Data["wjs"] = string.Join("|", wjs);
        }

        private string Part(Dictionary<string, string> d, string key)
        {
            string v;
            return d.TryGetValue(key, out v) ? v : "";
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(ctx);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("server stand-in: " + e.Message);
                }
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            int code = 200;
            Dictionary<string, object> reply;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> req = new Dictionary<string, string>();
                using (JsonDocument doc = JsonDocument.Parse(body))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        req[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    }
                }
                lock (gate)
                {
                    reply = Handle(req);
                }
            }
            catch (Exception e)
            {
                code = e is JsonException || e is InvalidOperationException ? 400 : 500;
                reply = new Dictionary<string, object> { { "actionstatus", code }, { "pstr", e.Message } };
            }
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in reply)
                {
                    if (kv.Value is int)
                    {
                        w.WriteNumber(kv.Key, (int)kv.Value);
                    }
                    else
                    {
                        w.WriteString(kv.Key, kv.Value.ToString());
                    }
                }
                w.WriteEndObject();
            }
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = ms.Length;
            ctx.Response.OutputStream.Write(ms.GetBuffer(), 0, (int)ms.Length);
            ctx.Response.Close();
        }

        public Dictionary<string, object> Handle(Dictionary<string, string> req)
        {
            Account acc = null;
            string sid;
            if (req.TryGetValue("Sid", out sid) && sid != null)
            {
                Sessions.TryGetValue(sid, out acc);
            }
            string action = Arg(req, "actionId");
            string testpa = Arg(req, "testpa");
            int comma = testpa.IndexOf(',');
            string cmd = comma < 0 ? testpa : testpa.Substring(0, comma);
            string[] a = comma < 0 ? new string[0] : testpa.Substring(comma + 1).Split(',');
            switch (action)
            {
                case "1999": return Action1999(cmd, a);
                case "2000": return Action2000(acc, cmd, comma < 0 ? "" : testpa.Substring(comma + 1));
                case "1002": return Register();
                case "1004": return Login1004(Arg(req, "Pid"), Arg(req, "Password"));
                case "1005": return CreateRole(acc, Arg(req, "roleName"));
                case "100": return Ranking();
            }
            return new Dictionary<string, object> { { "actionstatus", 404 }, { "pstr", "unknown action " + action } };
        }

        // The in-game action (SGGameManager.SetAction2000); acc is the session's account (null without a session).
        // Every answer hands on the messages that reached the player since its last one (msgs); init's msgs are the whole history.
        private Dictionary<string, object> Action2000(Account acc, string cmd, string args)
        {
            if (acc == null)
            {
                return Reply(cmd, 0, "请先登录");
            }
            Dictionary<string, object> r = Answer2000(acc, cmd, args);
            if (cmd != "init")
            {
                r["msgs"] = string.Join("|", acc.Outbox);
            }
            acc.Outbox.Clear();
            return r;
        }

        // A message to acc: kept in its history and handed on with its next answer.
        public void Deliver(Account to, string msg)
        {
            Keep(to, msg);
            to.Outbox.Add(msg);
        }

        // A message kept in acc's history only (init's msgs).
        private void Keep(Account acc, string msg)
        {
            acc.Data["msgs"] = Part(acc.Data, "msgs") == "" ? msg : acc.Data["msgs"] + "|" + msg;
        }

        private Dictionary<string, object> Answer2000(Account acc, string cmd, string args)
        {
            Dictionary<string, object> r = Reply(cmd, 1, "");
            switch (cmd)
            {
                case "shop": return Shop(acc);
                case "buy": return Buy(acc, args);
                case "checktimeoutdingdan": return Dingdan();
                case "init":
                    Paiming();
                    foreach (string key in new string[] { "jhs", "wjs", "ziyuan", "map", "dj", "zhudi", "tks", "acs", "umail", "ufd", "uzdrk", "msgs" })
                    {
                        r[key] = Part(acc.Data, key);
                    }
                    foreach (string key in new string[] { "kachiinfo", "huodonginfo", "guanqialvchanchuinfo", "dianjianglist" })
                    {
                        r[key] = key == "kachiinfo" || key == "huodonginfo" ? Dated(Part(Globals, key)) : Part(Globals, key);
                    }
                    r["id"] = acc.UserId;
                    r["timechuo"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                    r["wujiangskillinfo"] = string.Join("|", Skills);
                    return r;
                case "equipjianghun":
                case "xiexiajianghun":
                    return EquipJianghun(acc, cmd, args.Split(','));
                case "agreeaddfriend": return AgreeAddFriend(acc, args);
                case "disagreeaddfriend": return DisagreeAddFriend(acc, args);
                case "tuijian": return Tuijian(acc);
                case "mapliuyan":
                case "mapliuyanagree":
                case "wujiangliuyan":
                case "wujiangliuyanagree": return Liuyan(cmd, args);
                case "addfriend":
                case "tofriend": return ToPlayer(acc, cmd, args);
                case "dianjiang": return Dianjiang(acc, args);
                case "mingpian": return Mingpian(acc, args);
                case "taskget": return Claim(acc, cmd, "tks", args);
                case "achieveget": return Claim(acc, cmd, "acs", args);
                case "usejiangyin":
                case "usejiangyin10": return Zhaomu(acc, cmd, args);
                case "chuzheng": return Chuzheng(acc, args);
                case "shoubei": return Shoubei(acc, args);
                case "zhudi": return Zhudi(acc, cmd);
                case "zhudiover": return ZhudiOver(acc, args);
                case "pvpmatch":
                case "pvpwaiting":
                case "pvpban":
                case "pvppick": return Pvp(acc, cmd, args);
                case "clicknode":
                case "checknode":
                case "rest":
                case "chetui":
                case "usedaoju":
                case "dropdaoju": return TeamMap(acc, cmd, args);
            }
            if (cmd.StartsWith("team") || cmd == "getcaninvitelist" || cmd == "sendexcute")
            {
                return Team(acc, cmd, args);
            }
            return Reply(cmd, 0, "unknown command " + cmd);
        }

        private Dictionary<string, object> Action1999(string cmd, string[] a)
        {
            string version = a.Length > 0 ? a[a.Length - 1] : "";
            bool okVersion = version == Version;
            switch (cmd)
            {
                case "getnowserver":
                {
                    Dictionary<string, object> r;
                    if (!okVersion)
                    {
                        r = version.StartsWith("ios") ? Reply(cmd, 10, "版本过低，请前往App Store更新") : Reply(cmd, 11, "版本过低，请下载最新版本");
                    }
                    else
                    {
                        string[] s = a[0] == "0" ? (Servers.Count > 0 ? Servers[0] : null) : Servers.Find(x => x[0] == a[0]);
                        r = s == null ? Reply(cmd, 1, "") : Reply(cmd, s[2] == "正常" ? 1 : 2, ServerRecord(s));
                    }
                    r["pstr4"] = Notice1;
                    r["pstr5"] = Notice2;
                    return r;
                }
                case "getserverlist":
                {
                    List<string> list = new List<string>();
                    foreach (string[] s in Servers)
                    {
                        list.Add(ServerRecord(s));
                    }
                    return Reply(cmd, 1, string.Join("|", list));
                }
                case "login":
                {
                    if (!okVersion || a.Length < 2 || a[0] == "")
                    {
                        return Reply(cmd, 10, okVersion ? "登录信息有误" : "版本过低，请更新客户端");
                    }
                    Account acc = Accounts.Find(x => x.Uuid == a[0]);
                    if (acc == null)
                    {
                        acc = new Account { Uuid = a[0] };
                        Accounts.Add(acc);
                    }
                    return WithSession(Reply(cmd, acc.Role == "" ? 2 : 1, "", string.Join("|", Skills)), acc);
                }
                case "createsure":
                {
                    if (!okVersion || a.Length < 3)
                    {
                        return Reply(cmd, 0, "版本过低，请更新客户端");
                    }
                    string name = a[1];
                    if (name == "")
                    {
                        return Reply(cmd, 0, "昵称不能为空");
                    }
                    Account acc = Accounts.Find(x => x.Uuid == a[0]);
                    if (acc != null && acc.Role != "")
                    {
                        return Reply(cmd, 0, "已创建角色");
                    }
                    if (Accounts.Exists(x => x.Role == name))
                    {
                        return Reply(cmd, 0, "昵称已存在");
                    }
                    if (acc == null)
                    {
                        acc = new Account { Uuid = a[0] };
                        Accounts.Add(acc);
                    }
                    GiveRole(acc, name);
                    return WithSession(Reply(cmd, 1, ""), acc);
                }
                case "bindid":
                {
                    if (!okVersion || a.Length < 4)
                    {
                        return Reply(cmd, 0, "版本过低，请更新客户端");
                    }
                    if (a[0].Length != 11 || a[1].Length < 6 || a[1].Length > 16)
                    {
                        return Reply(cmd, 0, "帐号或密码长度不符");
                    }
                    if (Accounts.Exists(x => x.Id == a[0]))
                    {
                        return Reply(cmd, 0, "该帐号已被绑定");
                    }
                    Account acc = Accounts.Find(x => x.Uuid == a[2]);
                    if (acc == null)
                    {
                        return Reply(cmd, 0, "角色不存在");
                    }
                    if (acc.Id != "")
                    {
                        return Reply(cmd, 0, "该角色已绑定帐号");
                    }
                    acc.Id = a[0];
                    acc.Psw = a[1];
                    return Reply(cmd, 1, acc.Id + "," + acc.Psw);
                }
                case "idlogin":
                {
                    if (!okVersion || a.Length < 3)
                    {
                        return Reply(cmd, 10, "版本过低，请更新客户端");
                    }
                    Account acc = Accounts.Find(x => x.Id == a[0]);
                    if (acc == null || acc.Psw != a[1])
                    {
                        return Reply(cmd, 10, "帐号或密码错误");
                    }
                    if (acc.FrozenUntil > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                    {
                        return Reply(cmd, 110, acc.FrozenUntil.ToString());
                    }
                    return WithSession(Reply(cmd, 1, acc.Id + "," + acc.Psw + "," + acc.Uuid, string.Join("|", Skills)), acc);
                }
            }
            return Reply(cmd, 0, "unknown command " + cmd);
        }

        private Dictionary<string, object> Register()
        {
            string id;
            do
            {
                id = "1" + random.NextInt64(0, 10000000000L).ToString("D10");
            }
            while (Accounts.Exists(x => x.Id == id));
            Account acc = new Account { Id = id, Psw = random.Next(0, 1000000).ToString("D6"), Uuid = "u" + id };
            Accounts.Add(acc);
            return new Dictionary<string, object> { { "actionstatus", 1 }, { "passportID", acc.Id }, { "password", acc.Psw } };
        }

        private Dictionary<string, object> Login1004(string pid, string psw)
        {
            Account acc = Accounts.Find(x => x.Id == pid);
            if (acc == null || acc.Psw != psw)
            {
                return new Dictionary<string, object> { { "actionstatus", 10 }, { "pstr", "帐号或密码错误" } };
            }
            if (acc.FrozenUntil > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return new Dictionary<string, object> { { "actionstatus", 110 }, { "pstr", acc.FrozenUntil.ToString() } };
            }
            Dictionary<string, object> r = new Dictionary<string, object>
            {
                { "actionstatus", 1 }, { "GuideID", acc.Role == "" ? 1005 : 0 }, { "UserID", acc.Id }
            };
            return WithSession(r, acc);
        }

        private Dictionary<string, object> CreateRole(Account acc, string name)
        {
            if (acc == null)
            {
                return new Dictionary<string, object> { { "actionstatus", 0 }, { "pstr", "请先登录" } };
            }
            if (name == "" || Accounts.Exists(x => x.Role == name && x != acc))
            {
                return new Dictionary<string, object> { { "actionstatus", 0 }, { "pstr", "昵称已存在" } };
            }
            GiveRole(acc, name);
            return WithSession(new Dictionary<string, object> { { "actionstatus", 1 }, { "UserID", acc.Id } }, acc);
        }

        // Paihang records (id,name,rank,power,lv) of every account with a role, in creation order.
        private Dictionary<string, object> Ranking()
        {
            List<string> list = new List<string>();
            foreach (Account acc in Accounts)
            {
                if (acc.Role != "")
                {
                    list.Add((acc.Id != "" ? acc.Id : acc.Uuid) + "," + acc.Role + "," + (list.Count + 1) + ",0,1");
                }
            }
            return new Dictionary<string, object> { { "actionstatus", 1 }, { "ranks", string.Join("|", list) } };
        }

        private string ServerRecord(string[] s)
        {
            return s[0] + "," + s[1] + ",127.0.0.1:" + Port + "," + s[2];
        }

        private Dictionary<string, object> WithSession(Dictionary<string, object> r, Account acc)
        {
            string sid = Guid.NewGuid().ToString("N");
            Sessions[sid] = acc;
            r["Sid"] = sid;
            return r;
        }

        private static string Arg(Dictionary<string, string> req, string key)
        {
            string v;
            return req.TryGetValue(key, out v) && v != null ? v : "";
        }

        public static Dictionary<string, object> Reply(string testpa, int status, string pstr, string pstr2 = "")
        {
            return new Dictionary<string, object>
            {
                { "testpa", testpa }, { "actionstatus", status }, { "pstr", pstr }, { "pstr2", pstr2 },
                { "pstr3", "" }, { "pstr4", "" }, { "pstr5", "" }
            };
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string env = Environment.GetEnvironmentVariable("SANGUO_SERVER_PORT");
            int port = args.Length > 0 ? int.Parse(args[0]) : !string.IsNullOrEmpty(env) ? int.Parse(env) : 9001;
            GameServer.Start(port);
            Console.WriteLine("server stand-in listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
