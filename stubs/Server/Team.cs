// Server stand-in: team dungeons (组队). Players matching or building a team for the same shrine or temple floor share a
// room of up to three, the first its leader; a closed team takes no match but the friends it invited. The room's ready
// marks and start, the leader's hand-over, the places' swap, the five hero slots the team picks and the team's sortie.
// On the team's map the battle runs in the leader's game: the stand-in does what the leader does on the map on each
// member's copy of it and keeps it for the member's next teamwaitfighting, relays the battle's start (teamfight) and each
// step's actions (the leader's sendexcute) to the members' teamwaitexcuting, and a member's choice (its sendexcute) to the
// leader's teamwaitexcuting; a turn left for 40 seconds is handed on as auto battle's ("pos,,,").
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        public class Duiwu
        {
            public string Info = "";          // the floor, "jx1,3" or "jh2,1"
            public string Status = "wait";    // wait (the room), choose (picking heroes), map
            public string Type = "open";
            public long WaitTime;
            public Account Leader;
            public Account[] Members = new Account[3];
            public int[] Ready = new int[3];
            public string[] Wjnames = { "", "", "", "", "" }, Wjuid = { "", "", "", "", "" }, Wjids = { "", "", "", "", "" };
            public List<string> Invited = new List<string>();
            public int Fights, TurnPos;       // the battles started on the map; the unit the leader's game waits on (0: none)
            public long TurnStart;
            public string Choice = "";        // a member's choice for that unit, for the leader's game
        }

        public List<Duiwu> Duiwus = new List<Duiwu>();
        private readonly Dictionary<Account, string> pipei = new Dictionary<Account, string>();
        private readonly Dictionary<Account, List<Dictionary<string, object>>> shijian = new Dictionary<Account, List<Dictionary<string, object>>>();
        private readonly Dictionary<Account, List<string[]>> buzhou = new Dictionary<Account, List<string[]>>();
        private readonly Dictionary<Account, int> zhandouNo = new Dictionary<Account, int>();

        private Duiwu Of(Account acc)
        {
            return Duiwus.Find(t => t.Members.Contains(acc));
        }

        // The teamcode of acc's units in battle: its place in its team (1-3), 1 alone.
        private string Teamcode(Account acc)
        {
            Duiwu t = Of(acc);
            return t == null ? "1" : (Array.IndexOf(t.Members, acc) + 1).ToString();
        }

        // The Team record the client reads (Team.cs, 32 '|' fields).
        private string TeamRecord(Duiwu t)
        {
            List<string> f = new List<string> { t.Leader.UserId, t.Info, t.Status, t.Type, t.WaitTime.ToString() };
            f.AddRange(t.Members.Select(m => m == null ? "" : m.UserId));
            f.AddRange(t.Ready.Select(r => r.ToString()));
            f.AddRange(t.Members.Select(m => m == null ? "" : m.Role));
            f.AddRange(t.Wjnames.Concat(t.Wjuid).Concat(t.Wjids));
            f.AddRange(t.Members.Select(m => m == null ? "0" : Part(m.Data, "ziyuan").Split('_')[32]));
            return string.Join("|", f);
        }

        // Every team answer: the player's team (empty outside one), the stand-in's time in ms; once the team is on its
        // map, the sortie as chuzheng answers it (the map, the resources, the items).
        private Dictionary<string, object> TeamReply(Account acc, string cmd, int status = 1, string pstr = "")
        {
            Dictionary<string, object> r = Reply(cmd, status, pstr);
            Duiwu t = Of(acc);
            r["team"] = t == null ? "" : TeamRecord(t);
            r["timechuo"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            if (t != null && t.Status == "map" && cmd.StartsWith("teamchoos"))
            {
                r["pstr"] = acc.Data["map"];
                r["pstr2"] = acc.Data["ziyuan"];
                r["pstr3"] = acc.Data["dj"];
            }
            return r;
        }

        private Duiwu NewTeam(Account acc, string info, string type)
        {
            Duiwu t = new Duiwu { Info = info, Type = type, Leader = acc, WaitTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            t.Members[0] = acc;
            Duiwus.Add(t);
            return t;
        }

        // acc leaves its match and its team: its place empties, its heroes leave the slots, a leaving leader hands the
        // team to the next member, and a team left empty ends; what the leader did waits for acc no longer.
        private void Leave(Account acc)
        {
            pipei.Remove(acc);
            shijian.Remove(acc);
            buzhou.Remove(acc);
            Duiwu t = Of(acc);
            if (t == null)
            {
                return;
            }
            int i = Array.IndexOf(t.Members, acc);
            t.Members[i] = null;
            t.Ready[i] = 0;
            for (int k = 0; k < 5; k++)
            {
                if (t.Wjuid[k] == acc.UserId && t.Status != "map")
                {
                    t.Wjnames[k] = t.Wjuid[k] = t.Wjids[k] = "";
                }
            }
            t.Leader = t.Leader == acc ? t.Members.FirstOrDefault(m => m != null) : t.Leader;
            if (t.Leader == null)
            {
                Duiwus.Remove(t);
            }
        }

        private Dictionary<string, object> Team(Account acc, string cmd, string args)
        {
            Duiwu t = Of(acc);
            int me = t == null ? -1 : Array.IndexOf(t.Members, acc);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch (cmd)
            {
                case "teammatch":
                case "teambuild":
                {
                    Leave(acc);
                    string info = args.Split(',')[0].Replace('|', ',');
                    if (!Globals.ContainsKey("ditu," + info))
                    {
                        return TeamReply(acc, cmd, 0, "关卡未开放");
                    }
                    t = Duiwus.Find(d => d.Info == info && d.Status == "wait" && (d.Type == "open" || d.Invited.Contains(acc.UserId)) && d.Members.Contains(null));
                    Account first = pipei.Keys.FirstOrDefault(a => pipei[a] == info);
                    if (cmd == "teambuild")
                    {
                        NewTeam(acc, info, args.EndsWith(",close") ? "close" : "open");
                    }
                    else if (t != null || first != null)
                    {
                        t = t ?? NewTeam(first, info, "open");
                        pipei.Remove(t.Leader);
                        t.Members[Array.IndexOf(t.Members, null)] = acc;
                    }
                    else
                    {
                        pipei[acc] = info;
                    }
                    break;
                }
                case "teammatchcancel":
                    pipei.Remove(acc);
                    break;
                case "teamzhunbei":
                    if (t != null && t.Status == "wait")
                    {
                        t.Ready[me] = 1 - t.Ready[me];
                    }
                    break;
                case "teamstart":
                    if (t == null || t.Leader != acc || t.Status != "wait")
                    {
                        return TeamReply(acc, cmd, 0, "只有队长可以开始");
                    }
                    if (Enumerable.Range(0, 3).Any(i => t.Members[i] != null && t.Members[i] != acc && t.Ready[i] != 1))
                    {
                        return TeamReply(acc, cmd, 0, "队友尚未准备");
                    }
                    t.Status = "choose";
                    t.WaitTime = now;
                    t.Ready = new int[3];
                    break;
                case "teamleaderchange":
                {
                    Account to = t == null ? null : t.Members.FirstOrDefault(m => m != null && m != acc && m.UserId == args);
                    if (to == null || t.Leader != acc)
                    {
                        return TeamReply(acc, cmd, 0, "选择一个目标");
                    }
                    t.Leader = to;
                    break;
                }
                case "teamposchange":
                {
                    int[] p = args.Split(',').Select(int.Parse).ToArray();
                    if (t == null || t.Leader != acc || t.Status != "wait" || p[0] < 0 || p[1] < 0)
                    {
                        return TeamReply(acc, cmd, 0, "选择一个目标");
                    }
                    (t.Members[p[0]], t.Members[p[1]]) = (t.Members[p[1]], t.Members[p[0]]);
                    (t.Ready[p[0]], t.Ready[p[1]]) = (t.Ready[p[1]], t.Ready[p[0]]);
                    break;
                }
                case "getcaninvitelist":
                    return TeamReply(acc, cmd, 1, string.Join("_", Ufd(acc)[2].Split('_', StringSplitOptions.RemoveEmptyEntries).Where(f => t == null || !t.Members.Any(m => m != null && m.UserId == f.Split(',')[0]))));
                case "teaminvite":
                    foreach (Account f in Accounts.Where(a => a.Role != "" && t != null && args.Split('_').Contains(a.UserId)))
                    {
                        t.Invited.Add(f.UserId);
                        string[] st = t.Info.Split(',');
                        string name = (st[0].StartsWith("jx") ? "青龙祠,白虎祠,朱雀祠,玄武祠" : "火神殿,娲皇宫,蚩尤城,盘古庙").Split(',')[st[0][2] - '1'];
                        Deliver(f, acc.UserId + "," + acc.Role + "," + f.Role + "," + f.UserId + ",邀请你组队挑战" + name + "第" + st[1] + "层,tofriend," + now + "," + Part(acc.Data, "ziyuan").Split('_')[32]);
                    }
                    return TeamReply(acc, cmd, 1, "邀请已发送");
                case "teamquit":
                case "teamchoosequit":
                    Leave(acc);
                    break;
                case "teamchoose":
                {
                    string w = Part(acc.Data, "wjs").Split('|').FirstOrDefault(x => x.Split('_')[0] == args);
                    int k = t == null ? -1 : Array.IndexOf(t.Wjuid, "");
                    if (w == null || k < 0 || t.Status != "choose" || Enumerable.Range(0, 5).Any(i => t.Wjids[i] == args && t.Wjuid[i] == acc.UserId))
                    {
                        return TeamReply(acc, cmd, 0, "无法选择");
                    }
                    t.Wjnames[k] = w.Split('_')[1];
                    t.Wjuid[k] = acc.UserId;
                    t.Wjids[k] = args;
                    break;
                }
                case "teamchoosecancel":
                    for (int k = 0; t != null && k < 5; k++)
                    {
                        if (t.Wjids[k] == args && t.Wjuid[k] == acc.UserId)
                        {
                            t.Wjnames[k] = t.Wjuid[k] = t.Wjids[k] = "";
                        }
                    }
                    break;
                case "teamchoosesure":
                    if (t == null || t.Status != "choose" || !t.Wjuid.Contains(acc.UserId))
                    {
                        return TeamReply(acc, cmd, 0, "请选择出征武将");
                    }
                    t.Ready[me] = 1;
                    string refused = Enumerable.Range(0, 3).All(i => t.Members[i] == null || t.Ready[i] == 1) ? Sortie(t) : null;
                    if (refused != null)
                    {
                        t.Ready[me] = 0;
                        return TeamReply(acc, cmd, 0, refused);
                    }
                    break;
                case "teamfight":
                case "sendexcute":
                case "teamwaitfighting":
                case "teamwaitexcuting":
                    return TeamBattle(acc, t, cmd, args, now);
            }
            return TeamReply(acc, cmd);
        }

        // The team sets out once all its members confirmed: each member's sortie spends as its lone sortie does (tried on
        // a copy first: if one cannot go, none goes); the map holds the slots' heroes in order, each unit's teamcode its
        // owner's place. Returns the refusal, or null.
        private string Sortie(Duiwu t)
        {
            Dictionary<Account, Dictionary<string, string>> tried = new Dictionary<Account, Dictionary<string, string>>();
            foreach (Account m in t.Members.Where(m => m != null))
            {
                Account copy = new Account { Data = new Dictionary<string, string>(m.Data) };
                Dictionary<string, object> r = Chuzheng(copy, t.Info + "," + string.Join(",", Enumerable.Range(0, 5).Where(k => t.Wjuid[k] == m.UserId).Select(k => t.Wjids[k])));
                if ((int)r["actionstatus"] != 1)
                {
                    return m.Role + r["pstr"];
                }
                tried[m] = copy.Data;
            }
            Ditu map = new Ditu(Globals["ditu," + t.Info]);
            for (int k = 0; k < 5; k++)
            {
                Account o = t.Members.FirstOrDefault(m => m != null && m.UserId == t.Wjuid[k]);
                string w = o == null ? null : Part(o.Data, "wjs").Split('|').FirstOrDefault(x => x.Split('_')[0] == t.Wjids[k]);
                if (w != null)
                {
                    map.Units.Add((Array.IndexOf(t.Members, o) + 1) + Unit(w.Split('_'), map.Units.Count + 1).Substring(1));
                }
            }
            foreach (KeyValuePair<Account, Dictionary<string, string>> kv in tried)
            {
                kv.Key.Data = kv.Value;
                kv.Key.Data["map"] = map.ToString();
            }
            t.Status = "map";
            return null;
        }

        // The map's actions of a player whose team is on its map: a member may not move, check or rest (the leader does it
        // for the team) and its retreat leaves the team; what the leader does is done on each member's map as well, and
        // waits for the member's teamwaitfighting; the map's end or the leader's retreat ends the team.
        private Dictionary<string, object> TeamMap(Account acc, string cmd, string args)
        {
            Duiwu t = Of(acc);
            if (t == null || t.Status != "map" || cmd.EndsWith("daoju"))
            {
                return OnMap(acc, cmd, args);
            }
            if (t.Leader != acc)
            {
                if (cmd != "chetui")
                {
                    return Reply(cmd, 0, "只有队长可以行动");
                }
                Leave(acc);
                return OnMap(acc, cmd, args);
            }
            Dictionary<string, object> r = OnMap(acc, cmd, args);
            if ((int)r["actionstatus"] != 1)
            {
                return r;
            }
            foreach (Account m in t.Members.Where(m => m != null && m != acc))
            {
                Dictionary<string, object> e = OnMap(m, cmd, args);
                e["event"] = cmd;
                if (cmd != "rest" && !e.ContainsKey("map"))
                {
                    e["map"] = Part(m.Data, "map");
                }
                Push(m, e);
            }
            if (cmd == "chetui" || (string)r["pstr"] == "vic")
            {
                Duiwus.Remove(t);
            }
            return r;
        }

        private void Push(Account m, Dictionary<string, object> e)
        {
            if (!shijian.ContainsKey(m))
            {
                shijian[m] = new List<Dictionary<string, object>>();
            }
            shijian[m].Add(e);
        }

        // The battle's relay: the leader's teamfight (start string '$' actions) and sendexcute (a step's actions) reach
        // the members; a member's sendexcute is its choice for its own unit whose turn it is; teamwaitexcuting hands the
        // leader the choice (or auto battle's after 40 s) and a member the next actions of its battle, with the turn's start.
        private Dictionary<string, object> TeamBattle(Account acc, Duiwu t, string cmd, string args, long now)
        {
            bool leader = t != null && t.Leader == acc && t.Status == "map";
            Dictionary<string, object> r = TeamReply(acc, cmd);
            if (cmd == "teamfight" && leader)
            {
                t.Fights++;
                string[] a = args.Split(new char[] { '$' }, 2);
                foreach (Account m in t.Members.Where(m => m != null && m != acc))
                {
                    Push(m, new Dictionary<string, object> { { "event", "fight" }, { "pstr", a[0] }, { "actions", a[1] }, { "fightno", t.Fights }, { "map", Part(m.Data, "map") } });
                }
                Turn(t, a[1], now);
            }
            else if (cmd == "sendexcute" && leader)
            {
                foreach (Account m in t.Members.Where(m => m != null && m != acc))
                {
                    (buzhou.ContainsKey(m) ? buzhou[m] : buzhou[m] = new List<string[]>()).Add(new string[] { t.Fights.ToString(), args });
                }
                Turn(t, args, now);
            }
            else if (cmd == "sendexcute")
            {
                string pos = args.Split(',')[0];
                string unit = t == null || t.Status != "map" ? null : new Ditu(t.Leader.Data["map"]).Units.Find(u => u.Split('+')[1] == pos);
                if (unit == null || pos != t.TurnPos.ToString() || unit.Split('+')[0] != Teamcode(acc))
                {
                    return Reply(cmd, 0, "还没轮到你");
                }
                t.Choice = args;
            }
            else if (cmd == "teamwaitfighting" && shijian.ContainsKey(acc) && shijian[acc].Count > 0)
            {
                return Shijian(acc);
            }
            else if (cmd == "teamwaitexcuting" && leader)
            {
                r["excute"] = t.Choice != "" || t.TurnPos == 0 || now - t.TurnStart < 40 ? t.Choice : t.TurnPos + ",,,";
                t.TurnPos = (string)r["excute"] == "" ? t.TurnPos : 0;
                t.Choice = "";
            }
            else if (cmd == "teamwaitexcuting")
            {
                List<string[]> q = buzhou.ContainsKey(acc) ? buzhou[acc] : new List<string[]>();
                int no = zhandouNo.ContainsKey(acc) ? zhandouNo[acc] : 0;
                q.RemoveAll(s => int.Parse(s[0]) < no);
                if (q.Count > 0 && q[0][0] == no.ToString())
                {
                    r["actions"] = q[0][1];
                    q.RemoveAt(0);
                }
                else if (shijian.ContainsKey(acc) && shijian[acc].Count > 0 && (string)shijian[acc][0]["event"] == "chetui")
                {
                    return Shijian(acc);
                }
            }
            r["jishi"] = t == null || t.Status != "map" ? "" : t.TurnStart.ToString();
            return r;
        }

        // A member's next event of the leader's map, answered as its teamwaitfighting; a battle's start sets the battle
        // whose steps its teamwaitexcuting gets.
        private Dictionary<string, object> Shijian(Account acc)
        {
            Dictionary<string, object> e = shijian[acc][0];
            shijian[acc].RemoveAt(0);
            e["testpa"] = "teamwaitfighting";
            e["actionstatus"] = 1;
            if ((string)e["event"] == "fight")
            {
                zhandouNo[acc] = (int)e["fightno"];
            }
            return e;
        }

        // The turn the leader's game waits on after these actions: the unit of the last atbefore, timed from now; a lost
        // battle ends the team.
        private void Turn(Duiwu t, string actions, long now)
        {
            string[] last = actions.Substring(actions.LastIndexOf('$') + 1).Split('#');
            t.TurnPos = last[1] == "atbefore" ? int.Parse(last[2]) : 0;
            t.TurnStart = now;
            t.Choice = "";
            if (last[1] == "end" && last[5] == "def")
            {
                Duiwus.Remove(t);
            }
        }
    }
}
