// Server stand-in: the sortie, the battle map and what is done on it, answered from the account's map (acc.Data["map"]).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Server
{
    public partial class GameServer
    {
        // A map in the client's MapInfo record format: header '_', units '=', items '-', nodes '.' of '#' fields.
        private class Ditu
        {
            public string[] Head;
            public List<string> Units = new List<string>();
            public string Items;
            public List<string[]> Nodes = new List<string[]>();

            public Ditu(string s)
            {
                string[] p = s.Split('=');
                Head = p[0].Split('_');
                for (int i = 1; i < p.Length - 1; i++)
                {
                    Units.Add(p[i]);
                }
                string last = p[p.Length - 1];
                Items = last.Substring(0, last.LastIndexOf('-') + 1);
                foreach (string n in last.Substring(Items.Length).Split('.'))
                {
                    if (n != "")
                    {
                        Nodes.Add(n.Split('#'));
                    }
                }
            }

            public override string ToString()
            {
                return string.Join("_", Head) + "=" + string.Concat(Units.ConvertAll(u => u + "=")) + Items + string.Join(".", Nodes.ConvertAll(n => string.Join("#", n)));
            }

            public int H(int i)
            {
                return int.Parse(Head[i]);
            }

            public string[] At(int x, int y)
            {
                return Nodes.Find(n => n[2] == x.ToString() && n[3] == y.ToString());
            }

            public string[] Here()
            {
                return At(H(14), H(15));
            }

            // A round passes: bandits wear villages down; a village at 0 is abandoned and its bandits leave.
            public void Round()
            {
                Head[3] = Math.Max(0, H(3) - 1).ToString();
                foreach (string[] n in Nodes.ToArray())
                {
                    if (n[1] == "村庄" && n.Length > 11 && int.Parse(n[8]) > 0)
                    {
                        n[8] = (int.Parse(n[8]) - 1).ToString();
                        if (int.Parse(n[8]) <= 0)
                        {
                            n[0] = n[1] = "废弃村庄";
                            Nodes[Nodes.IndexOf(n)] = Without(n, 11);
                        }
                    }
                }
            }

            // Each unit's troops: hpmaxnow and hpnow (stat fields 9 and 10) by f(hpmaxnow, hpnow).
            public void Hp(Func<int, int, int[]> f)
            {
                for (int i = 0; i < Units.Count; i++)
                {
                    int bar = Units[i].IndexOf('|');
                    string[] st = Units[i].Substring(0, bar).Split('+');
                    int[] hp = f(int.Parse(st[9]), int.Parse(st[10]));
                    st[9] = hp[0].ToString();
                    st[10] = hp[1].ToString();
                    Units[i] = string.Join("+", st) + Units[i].Substring(bar);
                }
            }
        }

        private static string[] Without(string[] a, int i)
        {
            List<string> l = new List<string>(a);
            l.RemoveAt(i);
            return l.ToArray();
        }

        // chuzheng "<pian>,<zhangjie>,ids" | "jx<pian>,<layer>,ids" | "jh<pian>,<layer>,ids" | "zd,<uid>,ids"
        private Dictionary<string, object> Chuzheng(Account acc, string args)
        {
            string[] a = args.Split(',');
            string[] zy = Part(acc.Data, "ziyuan").Split('_');
            string tpl;
            if (a.Length < 2 || !Globals.TryGetValue(a[0] == "zd" ? "ditu,zd" : "ditu," + a[0] + "," + a[1], out tpl))
            {
                return Reply("chuzheng", 0, "关卡未开放");
            }
            int need = a[0].StartsWith("jh") ? 30 : a[0] == "zd" ? 0 : 20;
            if (int.Parse(zy[15]) < need)
            {
                return Reply("chuzheng", 0, "粮草不足");
            }
            string daily = a[0].StartsWith("jx") ? "觉醒每日" : a[0].StartsWith("jh") ? "将魂每日" : null;
            List<string> dj = new List<string>(Part(acc.Data, "dj").Split('|'));
            int di = dj.FindIndex(d => d.Split('_')[2] == daily);
            if (daily != null && (di < 0 || dj[di].EndsWith("_0")))
            {
                return Reply("chuzheng", 0, "今日次数已用完");
            }
            Ditu map = new Ditu(tpl);
            if (a[0] == "zd" && !ZhudiMap(acc, map, a[1]))
            {
                return Reply("chuzheng", 0, "无法攻打该驻地");
            }
            List<string> wjs = new List<string>(Part(acc.Data, "wjs").Split('|'));
            for (int i = 2; i < a.Length; i++)
            {
                string w = wjs.Find(x => x.Split('_')[0] == a[i]);
                if (w != null && map.Units.Count < 5)
                {
                    map.Units.Add(Unit(w.Split('_'), map.Units.Count + 1));
                }
            }
            if (map.Units.Count == 0)
            {
                return Reply("chuzheng", 0, "请选择出征武将");
            }
            if (daily != null)
            {
                string[] d = dj[di].Split('_');
                d[7] = (int.Parse(d[7]) - 1).ToString();
                dj[di] = string.Join("_", d);
                acc.Data["dj"] = string.Join("|", dj);
            }
            zy[15] = (int.Parse(zy[15]) - need).ToString();
            acc.Data["ziyuan"] = string.Join("_", zy);
            acc.Data["map"] = map.ToString();
            acc.Data["stage"] = a[0] + "," + a[1];
            Dictionary<string, object> r = Reply("chuzheng", 1, acc.Data["map"], acc.Data["ziyuan"]);
            r["pstr3"] = Part(acc.Data, "dj");
            return r;
        }

        // A hero (Wujiang record) as a battle unit of the player's side (ZhandouWujiang record), its skills from
        // its skill templates at its skill levels (Wujiang fields 14-17): skill1 a hit, skill2 its passive, skill3 a hit that
        // costs a strategy point and waits two turns, skillsp a hit on all enemies that costs two and waits three.
        private string Unit(string[] w, int pos)
        {
            string[] t = (Skills.Find(s => s.Split(',')[0] == w[36]) ?? "," + w[14] + ",," + w[16]).Split(',');
            string s1 = Skill(t[1], w[14], "dantidmg", "0+100", 0), s3 = Skill(t[3], w[16], "dantidmg", "1+150", 2);
            string s2 = t.Length > 2 && w[15] != "0" ? Skill(t[2], w[15], "beidong", "0+0", 0) : "", sp = t.Length > 4 && w[17] != "0" ? Skill(t[4], w[17], "aoedmg", "2+120", 3) : "";
            int[] v = new int[8];
            for (int i = 0; i < 8; i++)
            {
                v[i] = int.Parse(w[6 + i]) + int.Parse(w[24 + i] == "" ? "0" : w[24 + i]) / (i < 3 ? 1 : 10000);
            }
            return "1+" + pos + "+0+normal+" + w[1] + "+" + w[5] + "+" + v[0] + "+" + v[1] + "+" + v[2] + "+" + v[2] + "+" + v[2] + "+"
                + v[3] + "+" + v[4] + "+" + v[5] + "+" + v[6] + "+" + v[7] + "+" + w[32] + "+0+" + w[0] + "+" + w[37] + "+" + w[38] + "++|"
                + s1 + "|" + s2 + "|" + s3 + "|" + sp + "|";
        }

        // A skill at its level (name=level=text of level 1=text of level 2...), its figures from that text: one that begins
        // "回复…N%" heals and one that begins "提升…攻击N%" raises attack, by N per cent; "攻击N%" is a hit's (or a passive's
        // counter-strike's) damage; a text without a figure keeps the skill's usual one.
        private static string Skill(string template, string level, string type, string cpdmg, int cd)
        {
            string[] t = template.Split('=');
            string desc = t.Length > 2 ? t[Math.Min(t.Length - 1, 1 + int.Parse(level))] : t[0];
            Match m = Regex.Match(desc, "^(回复|提升.*攻击)\\D*(\\d+)%"), d = Regex.Match(desc, "攻击(\\d+)%");
            string cp = cpdmg.Split('+')[0];
            string kind = type != "beidong" && m.Success ? (desc.StartsWith("回复") ? "huifu+danti+" : "buff+strup+") + cp + "+" + m.Groups[2].Value : type + "+1duan+" + cp + "+" + (d.Success ? d.Groups[1].Value : cpdmg.Split('+')[1]);
            return t[0] == "" ? "" : t[0] + "+" + kind + "+" + desc + "+" + cd + "+0";
        }

        // Everything done on the map: the answer carries the new state the client mirrors; taking the city ends the map,
        // rated by the rounds left as the game's map counts them (checknode hands them on; S from four fifths of them, then
        // A, B, C, D by fifths).
        private Dictionary<string, object> OnMap(Account acc, string cmd, string args)
        {
            if (Part(acc.Data, "map") == "")
            {
                return Reply(cmd, 0, "不在地图中");
            }
            Ditu map = new Ditu(acc.Data["map"]);
            Dictionary<string, object> r = Reply(cmd, 1, "");
            string[] here = map.Here();
            switch (cmd)
            {
                case "clicknode":
                {
                    string[] xy = args.Split(',');
                    int x = (int)float.Parse(xy[0]), y = (int)float.Parse(xy[1]);
                    string[] n = map.At(x, y);
                    if (n == null || Math.Abs(x - map.H(14)) + Math.Abs(y - map.H(15)) != 1 || n[1] == "山地" || n[1] == "江河")
                    {
                        return Reply(cmd, 0, "这里无法行走");
                    }
                    map.Head[14] = xy[0];
                    map.Head[15] = xy[1];
                    map.Round();
                    n = map.At(x, y);
                    n[5] = "1";
                    NodeEvent(acc, map, n);
                    break;
                }
                case "checknode":
                    map.Head[3] = args == "" ? map.Head[3] : args;
                    if (here.Length > 11)
                    {
                        map.Nodes[map.Nodes.IndexOf(here)] = here = Without(here, 11);
                        map.Head[8] = (map.H(8) + 500).ToString();
                        map.Head[9] = (map.H(9) + 100).ToString();
                        if (here[0] == "村庄" && here[1] == "村庄")
                        {
                            here[1] = "被拯救的村庄";
                            map.Head[11] = (map.H(11) + 1).ToString();
                        }
                    }
                    if (here[1] == "城池" && here.Length <= 11)
                    {
                        acc.Data["map"] = "";
                        Unlock(acc, acc.Data["stage"].Split(','));
                        return Jiangli(acc, map, "DCBAS".Substring(Math.Min(4, map.H(3) * 5 / Math.Max(1, map.H(4))), 1));
                    }
                    NodeEvent(acc, map, here);
                    break;
                case "rest":
                    if (here[1] != "营寨" && here[1] != "城池")
                    {
                        return Reply(cmd, 0, "城池，营寨和祠中休息可以让士兵恢复体力");
                    }
                    map.Round();
                    map.Hp((max, now) => new int[] { max, Math.Min(max, now + max / 10) });
                    break;
                case "chetui":
                    acc.Data["map"] = "";
                    return r;
                case "usedaoju":
                case "dropdaoju":
                {
                    List<string> dj = new List<string>(Part(acc.Data, "dj").Split('|'));
                    string[] d = dj.Find(s => s.Split('_')[0] == args)?.Split('_');
                    if (d == null)
                    {
                        return Reply(cmd, 0, "没有这个道具");
                    }
                    bool found = cmd == "usedaoju" && d[4] == map.Head[0] && d[5] == here[2] && d[6] == here[3];
                    r["pstr"] = cmd == "dropdaoju" ? "丢弃了" + d[2] : found ? "挖到了宝藏，获得金币1000" : "这里没有宝藏";
                    if (found || cmd == "dropdaoju")
                    {
                        dj.Remove(string.Join("_", d));
                        acc.Data["dj"] = string.Join("|", dj);
                    }
                    if (found)
                    {
                        map.Head[9] = (map.H(9) + 1000).ToString();
                    }
                    r["pstr3"] = acc.Data["dj"];
                    break;
                }
            }
            acc.Data["map"] = map.ToString();
            return r;
        }

        // Taking the furthest stage of a mode opens its next one, where there is one: the main story's chapter
        // (Userziyuan fields 16-17), a shrine's layer (fields 22-25), a temple's layer (its item's count).
        private void Unlock(Account acc, string[] stage)
        {
            if (stage[0] == "zd")
            {
                ZhudiState(acc, stage[1], "1");
                return;
            }
            string[] zy = acc.Data["ziyuan"].Split('_');
            List<string> dj = new List<string>(acc.Data["dj"].Split('|'));
            string mode = stage[0].Length > 1 ? stage[0].Substring(0, 2) : "";
            int n = stage[0].Length > 1 ? int.Parse(stage[0].Substring(2)) : 0, layer = int.Parse(stage[1]);
            int i = mode == "jx" ? 21 + n : mode == "jh" ? dj.FindIndex(d => d.Split('_')[2] == new[] { "祝融", "女娲", "蚩尤", "盘古" }[n - 1]) : 17;
            string[] d = mode == "jh" ? dj[i].Split('_') : null;
            if ((mode != "" || zy[16] == stage[0]) && (d != null ? d[7] : zy[i]) == stage[1] && Globals.ContainsKey("ditu," + stage[0] + "," + (layer + 1)))
            {
                if (d != null)
                {
                    d[7] = (layer + 1).ToString();
                    dj[i] = string.Join("_", d);
                    acc.Data["dj"] = string.Join("|", dj);
                }
                else
                {
                    zy[i] = (layer + 1).ToString();
                    acc.Data["ziyuan"] = string.Join("_", zy);
                }
            }
        }

        // A node without enemies: an ambush costs troops, a dialogue plays once, else an item is picked up.
        private void NodeEvent(Account acc, Ditu map, string[] n)
        {
            if (n.Length > 11)
            {
                return;
            }
            if (n[1] == "伏兵")
            {
                map.Hp((max, now) => new int[] { Math.Max(1, max - max / 20), Math.Max(1, now - max / 10) });
            }
            if (n[9] != "")
            {
                n[9] = "";
            }
            else if (n[10] == "破咒符" || n[10] == "七星刀图")
            {
                acc.Data["dj"] = Part(acc.Data, "dj") + "|" + n[10] + "_0_" + n[10] + "__0_0_0_1";
                n[10] = "";
            }
        }

        // shoubei ",id1,id2": the defence lineup (Userziyuan field 28).
        private Dictionary<string, object> Shoubei(Account acc, string args)
        {
            string[] zy = Part(acc.Data, "ziyuan").Split('_');
            zy[28] = args.TrimStart(',');
            acc.Data["ziyuan"] = string.Join("_", zy);
            return Reply("shoubei", 1, "守备已保存", acc.Data["ziyuan"]);
        }
    }
}
