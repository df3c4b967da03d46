// Server stand-in: friend requests, recommended players, player cards, and claiming tasks and achievements.
using System;
using System.Collections.Generic;

namespace Server
{
    public partial class GameServer
    {
        private readonly long startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // The resources a bonus such as 宝石x10 adds to, by their place in the Userziyuan record.
        private static readonly Dictionary<string, int> ziyuanFields = new Dictionary<string, int> { { "魂石", 0 }, { "宝石", 1 }, { "金币", 2 }, { "将印", 18 } };

        // Accepting a request from uid: each player enters the other's friend list; pstr is the new friend.
        private Dictionary<string, object> AgreeAddFriend(Account acc, string uid)
        {
            Account from = Accounts.Find(x => x.UserId == uid && x.Role != "");
            if (!TakeRequest(acc, uid) || from == null)
            {
                return Reply("agreeaddfriend", 0, "");
            }
            AddFriend(acc, from);
            AddFriend(from, acc);
            return Reply("agreeaddfriend", 1, FriendRecord(from));
        }

        private Dictionary<string, object> DisagreeAddFriend(Account acc, string uid)
        {
            return Reply("disagreeaddfriend", TakeRequest(acc, uid) ? 1 : 0, "");
        }

        // addfriend / tofriend <uid>,<content>: a friend request or a chat line (a Message of that type) reaches the
        // player uid with its next answer; the sender's history keeps its chat line.
        private Dictionary<string, object> ToPlayer(Account acc, string cmd, string args)
        {
            int comma = args.IndexOf(',');
            Account to = Accounts.Find(x => x.UserId == args.Substring(0, Math.Max(comma, 0)) && x.Role != "");
            if (to == null)
            {
                return Reply(cmd, 0, "该玩家不存在");
            }
            string msg = acc.UserId + "," + acc.Role + "," + to.Role + "," + to.UserId + "," + args.Substring(comma + 1) + "," + cmd + "," + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "," + Part(acc.Data, "ziyuan").Split('_')[32];
            Deliver(to, msg);
            if (cmd == "tofriend")
            {
                Keep(acc, msg);
            }
            return Reply(cmd, 1, cmd == "addfriend" ? "好友申请已发送" : "");
        }

        // Removes the friend request from uid out of the account's messages.
        private bool TakeRequest(Account acc, string uid)
        {
            List<string> msgs = new List<string>(Part(acc.Data, "msgs").Split('|', StringSplitOptions.RemoveEmptyEntries));
            int i = msgs.FindIndex(m => m.Split(',')[0] == uid && m.Split(',')[5] == "addfriend");
            if (i < 0)
            {
                return false;
            }
            msgs.RemoveAt(i);
            acc.Data["msgs"] = string.Join("|", msgs);
            return true;
        }

        // The ufd parts: jinlanNum|fudaiNum|friends|blacklist|zuijin, each list a _-list of Friend records.
        private string[] Ufd(Account acc)
        {
            string ufd = Part(acc.Data, "ufd");
            return (ufd == "" ? "0|0|||" : ufd).Split('|');
        }

        private void AddFriend(Account acc, Account friend)
        {
            string[] p = Ufd(acc);
            if (!Listed(acc).Contains(friend.UserId))
            {
                p[2] = (p[2] == "" ? "" : p[2] + "_") + FriendRecord(friend);
                acc.Data["ufd"] = string.Join("|", p);
            }
        }

        // The ids on the account's friend list and blacklist.
        private List<string> Listed(Account acc)
        {
            string[] p = Ufd(acc);
            List<string> ids = new List<string>();
            foreach (string f in (p[2] + "_" + p[3]).Split('_', StringSplitOptions.RemoveEmptyEntries))
            {
                ids.Add(f.Split(',')[0]);
            }
            return ids;
        }

        // A Friend record: id,name,friendship,lastDisconnectedTime,lastLoginTime,lv; online while it has a session,
        // else not seen since the stand-in started.
        private string FriendRecord(Account a)
        {
            string times = Sessions.ContainsValue(a) ? "0," + DateTimeOffset.UtcNow.ToUnixTimeSeconds() : startTime + ",0";
            return a.UserId + "," + a.Role + ",0," + times + "," + Part(a.Data, "ziyuan").Split('_')[32];
        }

        // The players with a role that are neither me nor on my lists.
        private Dictionary<string, object> Tuijian(Account acc)
        {
            List<string> list = new List<string>();
            foreach (Account a in Accounts)
            {
                if (a != acc && a.Role != "" && !Listed(acc).Contains(a.UserId))
                {
                    list.Add(FriendRecord(a));
                }
            }
            return Reply("tuijian", 1, string.Join("_", list));
        }

        // A player's card: the defending heroes (Userziyuan field 28), each with its six souls after ':'.
        private Dictionary<string, object> Mingpian(Account acc, string uid)
        {
            Account a = Accounts.Find(x => x.UserId == uid && x.Role != "");
            if (a == null)
            {
                return Reply("mingpian", 0, "");
            }
            List<string> shoubei = new List<string>(Part(a.Data, "ziyuan").Split('_')[28].Split(','));
            List<string> cards = new List<string>();
            foreach (string w in Part(a.Data, "wjs").Split('|'))
            {
                string[] f = w.Split('_');
                if (!shoubei.Contains(f[0]))
                {
                    continue;
                }
                string card = w;
                for (int i = 18; i < 24; i++)
                {
                    card += ":" + (f[i] == "" ? "" : Array.Find(Part(a.Data, "jhs").Split('|'), j => j.StartsWith(f[i] + "_")) ?? "");
                }
                cards.Add(card);
            }
            return Reply("mingpian", 1, string.Join("|", cards));
        }

        // taskget / achieveget: only a finished one (status 2) pays its bonus, and becomes claimed (3).
        private Dictionary<string, object> Claim(Account acc, string cmd, string key, string id)
        {
            string[] recs = Part(acc.Data, key).Split('|');
            for (int i = 0; i < recs.Length; i++)
            {
                string[] f = recs[i].Split(',');
                if (f[0] != id || f.Length < 5 || f[3] != "2")
                {
                    continue;
                }
                f[3] = "3";
                recs[i] = string.Join(",", f);
                acc.Data[key] = string.Join("|", recs);
                string[] b = f[4].Split('x');
                int field;
                if (b.Length == 2 && ziyuanFields.TryGetValue(b[0], out field))
                {
                    string[] z = acc.Data["ziyuan"].Split('_');
                    z[field] = (int.Parse(z[field]) + int.Parse(b[1])).ToString();
                    acc.Data["ziyuan"] = string.Join("_", z);
                }
                Dictionary<string, object> r = Reply(cmd, 1, "");
                r[key] = acc.Data[key];
                r["ziyuan"] = acc.Data["ziyuan"];
                return r;
            }
            return Reply(cmd, 0, "");
        }

        // A map's message board (the data file's "liuyan,<zhangjieId>", 10-field Message records): mapliuyan
        // <zhangjieId> lists it; mapliuyanagree <zhangjieId>,<msgid> upvotes one of its messages. A hero's board
        // ("wjliuyan,<wujiangid>") is answered alike to wujiangliuyan and wujiangliuyanagree.
        private Dictionary<string, object> Liuyan(string cmd, string args)
        {
            string[] a = args.Split(',');
            string key = (cmd.StartsWith("wujiang") ? "wjliuyan," : "liuyan,") + a[0];
            string[] recs = Part(Globals, key).Split('|');
            for (int i = 0; cmd.EndsWith("agree") && i < recs.Length; i++)
            {
                string[] f = recs[i].Split(',');
                if (f.Length == 10 && f[9] == a[1])
                {
                    f[8] = (int.Parse(f[8]) + 1).ToString();
                    recs[i] = string.Join(",", f);
                }
            }
            Globals[key] = string.Join("|", recs);
            return Reply(cmd, 1, Globals[key]);
        }
    }
}
