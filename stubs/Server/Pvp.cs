// Server stand-in: PvP (对战). Two players who ask are paired, ban and pick in turn, and when both have picked the
// stand-in computes the series plainly, by its own rules (the project's battle code is bound to the game's screens):
// 1. Each side bans one hero, side 1 first, then the sides pick in turn, six heroes each; a hero whose name either side
//    has banned or picked is refused. A turn lasts 30 s (the record's waitTime is its end); a turn run out bans nothing,
//    or picks the side's first free hero.
// 2. The series: side 1's picks against side 2's in pick order, one hero against one (side 1's at place 1, side 2's at
//    place 6). The winner stays for the next fight with the troops it has left; the loser's side sends its next pick.
//    The side with no pick left has lost the series.
// 3. In a fight each hero's bar fills by its speed up to 1000000; the first full acts (side 1 on a tie) and starts again.
// 4. A hero strikes with its third skill on every third turn, else with its first: its attack × the skill's per cent
//    (100 for a skill that is no hit) / 100 − the target's defence / 2, at least a tenth of its attack.
// 5. After 20 strikes the hero with the smaller share of its troops left loses (side 2 on a tie).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        private const int PvpTurnSeconds = 30;

        // A PvP match: its two players, whose turn, the phase (ban, pick, fight), the turn's end, bans and picks
        // ("name+pro+id"), and once computed the series' fights (init without the viewer's teamcode, actions).
        private class Duizhan
        {
            public Account[] Sides = new Account[2];
            public int Turn;
            public string Phase = "ban";
            public long Deadline;
            public string[] Bans = { "", "" };
            public List<string>[] Picks = { new List<string>(), new List<string>() };
            public List<string> Inits = new List<string>();
            public List<string> Actions = new List<string>();
        }

        private Account pvpWaiting;
        private readonly Dictionary<Account, Duizhan> pvps = new Dictionary<Account, Duizhan>();

        // pvpmatch, pvpwaiting (the poll), pvpban <wjid>, pvppick <wjid>: pstr the Pvpteam record ("" while the match is
        // sought), pstr2 a refusal, pstr3 and pstr4 the series' inits and actions ('=' between fights) once computed.
        private Dictionary<string, object> Pvp(Account acc, string cmd, string args)
        {
            Duizhan d;
            pvps.TryGetValue(acc, out d);
            if (cmd == "pvpmatch" && (d == null || d.Phase == "fight"))
            {
                pvps.Remove(acc);
                d = null;
                if (pvpWaiting == null || pvpWaiting == acc)
                {
                    pvpWaiting = acc;
                }
                else
                {
                    d = new Duizhan { Deadline = Now() + PvpTurnSeconds };
                    d.Sides[0] = pvpWaiting;
                    d.Sides[1] = acc;
                    pvps[pvpWaiting] = pvps[acc] = d;
                    pvpWaiting = null;
                }
            }
            if (d == null)
            {
                return Reply(cmd, 1, "");
            }
            if (d.Phase != "fight" && Now() > d.Deadline)
            {
                BanOrPick(d, d.Phase == "ban" ? "" : Wujiangs(d.Sides[d.Turn]).First(w => Free(d, w[1]))[0]);
            }
            string msg = "";
            if (cmd == "pvpban" || cmd == "pvppick")
            {
                string[] w = Wujiangs(acc).FirstOrDefault(x => x[0] == args);
                msg = d.Sides[d.Turn] != acc || cmd != "pvp" + d.Phase || w == null ? "还没轮到你"
                    : Array.IndexOf(d.Bans, w[1]) >= 0 ? "该武将已被禁用" : !Free(d, w[1]) ? "该武将已被选择" : "";
                if (msg == "")
                {
                    BanOrPick(d, args);
                }
            }
            int side = Array.IndexOf(d.Sides, acc);
            Dictionary<string, object> r = Reply(cmd, msg == "" ? 1 : 0, PvpRecord(d), msg);
            r["pstr3"] = string.Join("=", d.Inits.Select(i => (side + 1) + i));
            r["pstr4"] = string.Join("=", d.Actions);
            return r;
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // The account's heroes, each a Wujiang record's fields.
        private List<string[]> Wujiangs(Account acc)
        {
            return Part(acc.Data, "wjs").Split('|').Where(w => w != "").Select(w => w.Split('_')).ToList();
        }

        // Neither banned nor picked by either side.
        private static bool Free(Duizhan d, string name)
        {
            return Array.IndexOf(d.Bans, name) < 0 && !d.Picks.Any(p => p.Any(x => x.Split('+')[0] == name));
        }

        // The side in turn bans or picks its hero wjid (a ban of "" bans nothing); the turn passes, and when both sides
        // have six picks the series is computed.
        private void BanOrPick(Duizhan d, string wjid)
        {
            string[] w = Wujiangs(d.Sides[d.Turn]).FirstOrDefault(x => x[0] == wjid);
            if (d.Phase == "ban")
            {
                d.Bans[d.Turn] = w == null ? "" : w[1];
                d.Phase = d.Turn == 0 ? "ban" : "pick";
                d.Turn = 1 - d.Turn;
            }
            else
            {
                d.Picks[d.Turn].Add(w[1] + "+" + w[37] + "+" + w[0]);
                d.Turn = d.Picks[1 - d.Turn].Count < 6 ? 1 - d.Turn : d.Turn;
                if (d.Picks[0].Count == 6 && d.Picks[1].Count == 6)
                {
                    d.Phase = "fight";
                    Series(d);
                }
            }
            d.Deadline = Now() + PvpTurnSeconds;
        }

        // The Pvpteam record: uids, statuses, names, levels, whose turn, the phase, the turn's end, help ids, bans, 6+6 picks.
        private string PvpRecord(Duizhan d)
        {
            List<string> f = new List<string> { d.Sides[0].UserId, d.Sides[1].UserId, "0", "0", d.Sides[0].Role, d.Sides[1].Role };
            f.AddRange(d.Sides.Select(a => Part(a.Data, "ziyuan").Split('_')[32]));
            f.AddRange(new[] { d.Turn.ToString(), d.Phase, d.Deadline.ToString(), "", "", d.Bans[0], d.Bans[1] });
            foreach (List<string> p in d.Picks)
            {
                f.AddRange(Enumerable.Range(0, 6).Select(j => j < p.Count ? p[j] : ""));
            }
            return string.Join("_", f);
        }

        // A picked hero as a fighter: its battle unit's record (Unit) with the side's teamcode and place.
        private string[] Fighter(Duizhan d, int side, int n)
        {
            string id = d.Picks[side][n].Split('+')[2];
            string[] u = Unit(Wujiangs(d.Sides[side]).First(w => w[0] == id), side == 0 ? 1 : 6).Split('|');
            string[] f = u[0].Split('+');
            f[0] = (side + 1).ToString();
            u[0] = string.Join("+", f);
            return u;
        }

        // The series by the rules above: each fight's init ("_pvp_" and both records) and its actions.
        private void Series(Duizhan d)
        {
            int[] next = { 0, 0 };
            string[][] f = { Fighter(d, 0, 0), Fighter(d, 1, 0) };
            while (true)
            {
                foreach (string[] u in f)
                {
                    u[0] = Set(u[0], 2, 0);
                }
                d.Inits.Add("_pvp_" + string.Join("|", f[0]) + "_" + string.Join("|", f[1]));
                List<string> acts = new List<string>();
                int loser = Fight(f, acts);
                d.Actions.Add(string.Join("$", acts));
                if (++next[loser] == d.Picks[loser].Count)
                {
                    return;
                }
                f[loser] = Fighter(d, loser, next[loser]);
            }
        }

        private static int Stat(string record, int i)
        {
            return int.Parse(record.Split('+')[i]);
        }

        private static string Set(string record, int i, object v)
        {
            string[] f = record.Split('+');
            f[i] = v.ToString();
            return string.Join("+", f);
        }

        // One fight between f[0] and f[1], written as ZhandouAction records (skname#type#apos#bag#at#status);
        // the loser's side comes back, the winner keeps its troops left in its record.
        private static int Fight(string[][] f, List<string> acts)
        {
            int[] turns = { 0, 0 };
            int loser = -1;
            for (int n = 0; n < 20 && loser < 0; n++)
            {
                int[] spd = f.Select(u => Math.Max(1, Stat(u[0], 11))).ToArray();
                int[] need = f.Select((u, i) => (1000000 - Stat(u[0], 2) + spd[i] - 1) / spd[i]).ToArray();
                int a = need[1] < need[0] ? 1 : 0, t = 1 - a;
                for (int i = 0; i < 2; i++)
                {
                    f[i][0] = Set(f[i][0], 2, i == a ? 1000000 : Math.Min(999999, Stat(f[i][0], 2) + (long)need[a] * spd[i]));
                }
                string pos = Stat(f[a][0], 1).ToString(), tpos = Stat(f[t][0], 1).ToString();
                acts.Add("#atbefore#" + pos + "##" + At(f) + "#" + PvpStatus());
                string[] sk = (++turns[a] % 3 == 0 && f[a][3] != "" ? f[a][3] : f[a][1]).Split('+');
                int str = Stat(f[a][0], 6);
                int dmg = Math.Max(str / 10, str * (sk[1].EndsWith("dmg") ? int.Parse(sk[4]) : 100) / 100 - Stat(f[t][0], 7) / 2);
                int left = Math.Max(0, Stat(f[t][0], 10) - dmg);
                f[t][0] = Set(f[t][0], 10, left);
                if (left == 0)
                {
                    f[t][0] = Set(f[t][0], 3, "dead");
                    loser = t;
                }
                acts.Add(sk[0] + "#ddmg1duan#" + pos + "#" + (left == 0 ? "d" : "") + "+" + tpos + "+" + dmg + "++#" + At(f) + "#" + PvpStatus());
                f[a][0] = Set(f[a][0], 2, 0);
                acts.Add("#atafter#" + pos + "##" + At(f) + "#" + PvpStatus());
            }
            if (loser < 0)
            {
                loser = Stat(f[0][0], 10) * (long)Stat(f[1][0], 8) < Stat(f[1][0], 10) * (long)Stat(f[0][0], 8) ? 0 : 1;
            }
            acts.Add("#end#0##" + At(f) + "#" + (loser == 1 ? "vic" : "def"));
            return loser;
        }

        // The timeline: each place's bar.
        private static string At(string[][] f)
        {
            return string.Join("|", f.Select(u => Stat(u[0], 1) + "+" + Stat(u[0], 2)));
        }

        // The acting side's strategy points and skill waits, then each place's buffs (none here).
        private static string PvpStatus()
        {
            return "0_0|0|0|0_1|_6|";
        }
    }
}
