// Server stand-in for recruiting (将印招募, limited pools, 返魂): draws from the pools in data.txt at the screen's odds;
// the end of 点将.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        // A list of KachiInfo or Huodonginfo records whose start and end are seconds from now, with unix times.
        private string Dated(string list)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            List<string> records = new List<string>();
            foreach (string s in list.Split('|'))
            {
                string[] f = s.Split('_');
                f[2] = (now + long.Parse(f[2])).ToString();
                f[3] = (now + long.Parse(f[3])).ToString();
                records.Add(string.Join("_", f));
            }
            return list == "" ? "" : string.Join("|", records);
        }

        // usejiangyin / usejiangyin10 with the pool: spends 将印 first and 88 gems for each one missing, then draws.
        private Dictionary<string, object> Zhaomu(Account acc, string cmd, string pool)
        {
            int n = cmd == "usejiangyin10" ? 10 : 1;
            if (pool != "normal" && pool != "fanhun" && !Dated(Part(Globals, "kachiinfo")).Split('|').Any(k => IsOpen(k, pool)))
            {
                return Reply(cmd, 0, "卡池未开启");
            }
            string[] zy = acc.Data["ziyuan"].Split('_');
            int used = Math.Min(int.Parse(zy[18]), n);
            int gems = (n - used) * 88;
            if (int.Parse(zy[1]) < gems)
            {
                return Reply(cmd, 0, "宝石不足");
            }
            zy[18] = (int.Parse(zy[18]) - used).ToString();
            zy[1] = (int.Parse(zy[1]) - gems).ToString();
            Dictionary<string, object> r = pool == "fanhun" ? Fanhun(acc, n) : Draw(acc, zy, Part(Globals, "kachi:" + pool).Split(','), n, pool == "normal");
            acc.Data["ziyuan"] = string.Join("_", zy);
            r["ziyuan"] = acc.Data["ziyuan"];
            return r;
        }

        private static bool IsOpen(string kachi, string pool)
        {
            string[] f = kachi.Split('_');
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return f[0] == pool && long.Parse(f[2]) <= now && now <= long.Parse(f[3]);
        }

        // n heroes of the pool: SSR 2%, SR 10%, R 88%, at least one SR in ten, an SSR in the ordinary pool's first ten and
        // in every fifty draws; an owned hero comes as its shards.
        private Dictionary<string, object> Draw(Account acc, string[] zy, string[] ids, int n, bool normal)
        {
            // the draws of this fifty-draw cycle, whether it gave an SSR, whether the first ten was drawn
            string[] zm = (Part(acc.Data, "zhaomu") == "" ? "0,0,0" : acc.Data["zhaomu"]).Split(',');
            bool first = n == 10 && normal && zm[2] == "0";
            bool ssr = false;
            List<string[]> heroes = Part(Globals, "kachiwujiang").Split('|').Select(s => s.Split('_')).ToList();
            List<string> results = new List<string>();
            List<string> adds = new List<string>();
            bool sr = false;
            for (int i = 0; i < n; i++)
            {
                int roll = random.Next(100);
                zm[0] = (int.Parse(zm[0]) + 1).ToString();
                string ur = roll < 2 || (first && i == 9 && !ssr) || (zm[0] == "50" && zm[1] == "0") ? "SSR" : roll < 12 || (i == 9 && !sr) ? "SR" : "R";
                sr |= ur != "R";
                ssr |= ur == "SSR";
                zm = zm[0] == "50" ? new string[] { "0", "0", zm[2] } : new string[] { zm[0], ur == "SSR" ? "1" : zm[1], zm[2] };
                string[] list = ids.Where(id => heroes.Exists(h => h[36] == id && h[34] == ur)).ToArray();
                string pick = list[random.Next(list.Length)];
                string[] wj = (string[])heroes.Find(h => h[36] == pick).Clone();
                List<string> wjs = Part(acc.Data, "wjs").Split('|').Where(s => s != "").ToList();
                if (wjs.Exists(s => s.Split('_')[36] == wj[36]))
                {
                    wj[35] = "1";
                    zy[40] = AddSuipian(zy[40], wj, Shards(ur, int.Parse(wj[3])));
                }
                else
                {
                    wj[0] = "w" + (wjs.Select(s => int.Parse(s.Split('_')[0].Substring(1))).DefaultIfEmpty(0).Max() + 1);
                    wjs.Add(string.Join("_", wj));
                    adds.Add(string.Join("_", wj));
                    acc.Data["wjs"] = string.Join("|", wjs);
                }
                results.Add(string.Join("_", wj));
            }
            zm[2] = first ? "1" : zm[2];
            acc.Data["zhaomu"] = string.Join(",", zm);
            Dictionary<string, object> r = Reply(n == 10 ? "usejiangyin10" : "usejiangyin", 1, string.Join("|", results));
            r["wjadds"] = string.Join("|", adds);
            return r;
        }

        // The shards an owned hero of that rarity and star comes as (the result card shows the same count).
        public static int Shards(string ur, int star)
        {
            return ur == "SSR" ? (star - 2) * 25 + 50 : ur == "SR" ? (star - 2) * 10 + 20 : (star - 2) * 5 + 5;
        }

        private static string AddSuipian(string suipians, string[] wj, int num)
        {
            List<string> list = suipians.Split('|').ToList();
            int i = list.FindIndex(s => s.Split(',')[0] == wj[36]);
            if (i < 0)
            {
                list.Add(wj[36] + "," + wj[1] + "," + wj[34] + ",0");
                i = list.Count - 1;
            }
            string[] f = list[i].Split(',');
            f[3] = (int.Parse(f[3]) + num).ToString();
            list[i] = string.Join(",", f);
            return string.Join("|", list);
        }

        // dianjiang <taken cells' indices>: the end of 点将 spends one 点将 (Userziyuan field 26) and gives each taken cell
        // of dianjianglist its hero's shards (SSR 1, SR 2, R 3, N 4, x3 for an UP cell) and its bonus: A<n>, the seconds
        // it added, n*10 粮草 (the 行动力); B<n>, the seconds it took off, n*10000 金币. pstr the cells' shard rows.
        private Dictionary<string, object> Dianjiang(Account acc, string args)
        {
            string[] zy = acc.Data["ziyuan"].Split('_');
            if (int.Parse(zy[26]) <= 0)
            {
                return Reply("dianjiang", 0, "点将次数不足");
            }
            zy[26] = (int.Parse(zy[26]) - 1).ToString();
            string[] cells = Part(Globals, "dianjianglist").Split('|');
            List<string> rows = new List<string>();
            foreach (int i in args.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Distinct())
            {
                string[] c = cells[i].Split(',');
                string bu = c.Length > 2 ? c[2] : "";
                int num = Math.Max(1, Array.IndexOf(new string[] { "SSR", "SR", "R", "N" }, c[1]) + 1) * (bu == "UP" ? 3 : 1);
                string[] sps = zy[40].Split('|');
                int k = Array.FindIndex(sps, s => s.Split(',')[1] == c[0]);
                string[] f = sps[k].Split(',');
                f[3] = (int.Parse(f[3]) + num).ToString();
                sps[k] = string.Join(",", f);
                zy[40] = string.Join("|", sps);
                int field = bu.StartsWith("A") ? 15 : bu.StartsWith("B") ? 2 : -1;
                if (field >= 0)
                {
                    zy[field] = (int.Parse(zy[field]) + (bu[bu.Length - 1] - '0') * (field == 15 ? 10 : 10000)).ToString();
                }
                rows.Add(c[0] + "," + c[1] + (bu == "UP" ? ",UP" : ""));
            }
            acc.Data["ziyuan"] = string.Join("_", zy);
            Dictionary<string, object> r = Reply("dianjiang", 1, string.Join("|", rows));
            r["ziyuan"] = acc.Data["ziyuan"];
            return r;
        }

        // n soul items: 原魂x50 1%, 金魂x50 5%, 残魂x5 94%, added to the items (dj) of that name.
        private Dictionary<string, object> Fanhun(Account acc, int n)
        {
            List<string> results = new List<string>();
            List<string> dj = Part(acc.Data, "dj").Split('|').Where(s => s != "").ToList();
            for (int i = 0; i < n; i++)
            {
                int roll = random.Next(100);
                string item = roll < 1 ? "原魂x50" : roll < 6 ? "金魂x50" : "残魂x5";
                results.Add(item);
                string name = item.Split('x')[0];
                int k = dj.FindIndex(s => s.Split('_')[2] == name);
                if (k < 0)
                {
                    dj.Add("nomap_" + (dj.Count + 1) + "_" + name + "_将印返魂所得_0_0_0_0");
                    k = dj.Count - 1;
                }
                string[] f = dj[k].Split('_');
                f[7] = (int.Parse(f[7]) + int.Parse(item.Split('x')[1])).ToString();
                dj[k] = string.Join("_", f);
            }
            acc.Data["dj"] = string.Join("|", dj);
            Dictionary<string, object> r = Reply(n == 10 ? "usejiangyin10" : "usejiangyin", 1, string.Join("_", results));
            r["dj"] = acc.Data["dj"];
            return r;
        }
    }
}
