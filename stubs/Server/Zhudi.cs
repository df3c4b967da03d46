// Server stand-in: the base (驻地). A player's bases to attack are three other accounts (acc.Data["zhudi"], a Userzhudi
// record), each defended by its lineup saved with shoubei (its starting one while it saved none); a base's star is its
// lineup's highest hero star. A taken base earns 击破 +1 and its star in points; the 段位 is the last of the data file's
// duanwei steps that the points reach. Each attack is kept as the defender's report (acc.Data["zhanbao"], '=' list).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        // zhudi: the bases (a new list when there is none or all are done), the reports, the rankings, the player's rank.
        private Dictionary<string, object> Zhudi(Account acc, string cmd)
        {
            List<string> rows = Rows(acc);
            if (rows.All(x => x.Split('+')[4] == "1" || x.Split('+')[4] == "2"))
            {
                rows = Accounts.Where(x => x != acc && x.Role != "").OrderBy(x => random.Next()).Take(3).Select(x => x.UserId + "+" + x.Role + "+" + Lineup(x).Max(w => int.Parse(w[3])) + "+" + Lv(x) + "+0").ToList();
                string[] z = (Part(acc.Data, "zhudi") == "" ? "0_0_" : acc.Data["zhudi"]).Split('_');
                acc.Data["zhudi"] = z[0] + "_" + z[1] + "_" + string.Join("|", rows);
            }
            List<Account> byPoint = Paiming();
            List<Account> byPower = byPoint.OrderByDescending(Power).ToList();
            Dictionary<string, object> r = Reply(cmd, 1, acc.Data["zhudi"], Part(acc.Data, "zhanbao"));
            r["pstr3"] = string.Join("|", byPoint.Select((x, i) => x.UserId + "," + x.Role + "," + (i + 1) + "," + Point(x) + "," + Lv(x) + "," + x.Data["uzdrk"].Split(',')[7]));
            r["pstr4"] = string.Join("|", byPower.Select((x, i) => x.UserId + "," + x.Role + "," + (i + 1) + "," + Power(x) + "," + Lv(x)));
            r["uzdrk"] = acc.Data["uzdrk"];
            return r;
        }

        private List<string> Rows(Account acc)
        {
            string z = Part(acc.Data, "zhudi");
            return z == "" ? new List<string>() : z.Split('_')[2].Split('|').ToList();
        }

        private int Point(Account acc)
        {
            return Part(acc.Data, "zhudi") == "" ? 0 : int.Parse(acc.Data["zhudi"].Split('_')[1]);
        }

        private int Power(Account acc)
        {
            return Part(acc.Data, "wjs").Split('|').Sum(w => int.Parse(w.Split('_')[39]));
        }

        private string Lv(Account acc)
        {
            return acc.Data["ziyuan"].Split('_')[32];
        }

        // The heroes (Wujiang records) of an account's defence lineup.
        private List<string[]> Lineup(Account acc)
        {
            string ids = acc.Data["ziyuan"].Split('_')[28];
            ids = ids != "" ? ids : StartData["ziyuan"].Split('_')[28];
            List<string[]> wjs = Part(acc.Data, "wjs").Split('|').Select(w => w.Split('_')).ToList();
            return ids.Split(',').Select(id => wjs.Find(w => w[0] == id)).Where(w => w != null).ToList();
        }

        // The sortie "zd,<uid>": the city of the base map is held by that base's lineup, while its row waits for an attack.
        private bool ZhudiMap(Account acc, Ditu map, string uid)
        {
            Account t = Accounts.Find(x => x.UserId == uid);
            if (t == null || !Rows(acc).Exists(x => x.StartsWith(uid + "+") && x.EndsWith("+0")))
            {
                return false;
            }
            string[] city = map.Nodes.Find(n => n[1] == "城池");
            city[0] = t.Role + "的驻地";
            city[11] = "1_" + t.Role + ":来者何人__" + string.Join("_", Lineup(t).Select((w, i) => Shoujun(w, i + 6)));
            map.Head[5] = "击破" + t.Role + "的驻地";
            return true;
        }

        // A defender as the map's enemy (teamcode 10, places 6-10), played by the battle code's AI: as the maps' own enemies',
        // its damaging skill3 waits for 2 strategy points (the AI spends a skill3 of 1 point on its own side).
        private string Shoujun(string[] w, int pos)
        {
            string[] p = ("10" + Unit(w, pos).Substring(1)).Split('|');
            string[] s3 = p[3].Split('+');
            if (s3.Length > 3 && s3[1].EndsWith("dmg"))
            {
                s3[3] = Math.Max(2, int.Parse(s3[3])).ToString();
                p[3] = string.Join("+", s3);
            }
            return string.Join("|", p);
        }

        // A base's row: state 1 taken (击破 +1, its star in points) or 2 failed.
        private void ZhudiState(Account acc, string uid, string state)
        {
            string[] z = acc.Data["zhudi"].Split('_');
            List<string> rows = Rows(acc);
            int i = rows.FindIndex(x => x.StartsWith(uid + "+"));
            string[] row = rows[i].Split('+');
            row[4] = state;
            rows[i] = string.Join("+", row);
            if (state == "1")
            {
                z[0] = (int.Parse(z[0]) + 1).ToString();
                z[1] = (int.Parse(z[1]) + int.Parse(row[2])).ToString();
                Uzdrk(acc, 1);
            }
            acc.Data["zhudi"] = z[0] + "_" + z[1] + "_" + string.Join("|", rows);
        }

        // zhudiover "<init>:<actions>": the map's end of a base attack, with the battle the attacker's game played. The base
        // not taken fails; the defender keeps the report, its last action the end naming the winner (and the attacker
        // as fled when the battle was left), its outcome 1 when the defence held.
        private Dictionary<string, object> ZhudiOver(Account acc, string args)
        {
            string[] st = Part(acc.Data, "stage").Split(',');
            if (st[0] != "zd")
            {
                return Reply("zhudiover", 0, "不在攻打驻地");
            }
            acc.Data.Remove("stage");
            acc.Data["map"] = "";
            Account t = Accounts.Find(x => x.UserId == st[1]);
            bool taken = Rows(acc).Exists(x => x.StartsWith(st[1] + "+") && x.EndsWith("+1"));
            if (!taken)
            {
                ZhudiState(acc, st[1], "2");
                Uzdrk(t, 2);
            }
            string[] b = args.Split(':');
            if (b[0] != "")
            {
                List<string> acts = b[1].Split('$').ToList();
                string[] end = acts.Last().Split('#');
                string winner = taken ? acc.Role : t.Role;
                if (end[1] == "end")
                {
                    end[3] = winner;
                    acts[acts.Count - 1] = string.Join("#", end);
                }
                else
                {
                    acts.Add("#end#0#" + winner + "_" + acc.Role + "##def");
                }
                string zb = acc.UserId + ":" + acc.Role + ":" + Lv(acc) + ":" + b[0] + ":" + string.Join("$", acts) + ":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ":" + (taken ? 0 : 1);
                t.Data["zhanbao"] = Part(t.Data, "zhanbao") == "" ? zb : zb + "=" + t.Data["zhanbao"];
            }
            return Zhudi(acc, "zhudiover");
        }

        // Counts one more in a field of the account's uzdrk (1 bases taken, 2 defences held).
        private void Uzdrk(Account acc, int field)
        {
            string[] u = acc.Data["uzdrk"].Split(',');
            u[field] = (int.Parse(u[field]) + 1).ToString();
            acc.Data["uzdrk"] = string.Join(",", u);
        }

        // Every account's uzdrk points, rank and 段位 from its base points; the accounts by points, the first first.
        private List<Account> Paiming()
        {
            List<Account> list = Accounts.Where(x => x.Role != "").OrderByDescending(Point).ToList();
            string[] steps = Part(Globals, "duanwei").Split('|');
            for (int i = 0; i < list.Count; i++)
            {
                string[] u = list[i].Data["uzdrk"].Split(',');
                u[0] = Point(list[i]).ToString();
                u[4] = (i + 1).ToString();
                u[7] = steps.Last(s => int.Parse(s.Split('=')[0]) <= int.Parse(u[0])).Split('=')[1];
                list[i].Data["uzdrk"] = string.Join(",", u);
            }
            return list;
        }
    }
}
