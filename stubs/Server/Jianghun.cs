// Server stand-in: the soul (将魂) commands. A hero's soul bonuses are summed as Jianghun.GetProByType sums them.
using System;
using System.Collections.Generic;

namespace Server
{
    public partial class GameServer
    {
        // The hero's stats 6-13 and soul bonuses 24-31 in this order; "加成" is per million of the hero's own stat.
        static readonly string[] jhpros = { "攻击", "防御", "兵力", "速度", "暴击", "暴击伤害", "谋略命中", "谋略抵抗" };

        // equipjianghun jhid,wjid puts the soul in its slot of the hero, taking off the soul there;
        // xiexiajianghun jhid takes it off. The answer holds the changed souls and heroes.
        private Dictionary<string, object> EquipJianghun(Account acc, string cmd, string[] a)
        {
            List<string[]> jhs = Fields(acc, "jhs");
            List<string[]> wjs = Fields(acc, "wjs");
            string[] jh = jhs.Find(j => j[0] == a[0]);
            string[] wj = cmd == "equipjianghun" ? wjs.Find(w => w[0] == a[1]) : null;
            if (jh == null || (cmd == "equipjianghun" && wj == null))
            {
                return Reply(cmd, 0, "没有这个将魂或武将");
            }
            int slot = 17 + int.Parse(jh[6]);
            List<string[]> jhchanges = new List<string[]> { jh };
            List<string[]> wjchanges = new List<string[]>();
            string[] old = wjs.Find(w => w[0] == jh[2]);
            if (old != null)
            {
                old[slot] = "";
                wjchanges.Add(old);
            }
            jh[2] = "";
            if (wj != null)
            {
                string[] off = jhs.Find(j => j[0] == wj[slot]);
                if (off != null)
                {
                    off[2] = "";
                    jhchanges.Add(off);
                }
                wj[slot] = jh[0];
                jh[2] = wj[0];
                if (!wjchanges.Contains(wj))
                {
                    wjchanges.Add(wj);
                }
            }
            foreach (string[] w in wjchanges)
            {
                int[] bonus = new int[8];
                for (int i = 18; i < 24; i++)
                {
                    string[] on = jhs.Find(j => j[0] == w[i]);
                    for (int k = 0; on != null && k < 5; k++)
                    {
                        int p = Array.IndexOf(jhpros, on[7 + k].Replace("加成", ""));
                        if (p >= 0)
                        {
                            bonus[p] += on[7 + k].EndsWith("加成") ? int.Parse(on[12 + k]) * int.Parse(w[6 + p]) / 1000000 : int.Parse(on[12 + k]);
                        }
                    }
                }
                for (int p = 0; p < 8; p++)
                {
                    w[24 + p] = bonus[p].ToString();
                }
            }
            acc.Data["jhs"] = Join(jhs);
            acc.Data["wjs"] = Join(wjs);
            Dictionary<string, object> r = Reply(cmd, 1, "");
            r["jhchanges"] = Join(jhchanges);
            r["wjchanges"] = Join(wjchanges);
            return r;
        }

        // A new unequipped soul of that type, star and slot on the account: its main stat by slot (jianghunmain), the other
        // four stats as sub-properties at 0.
        private string NewJianghun(Account acc, string type, int star, int pos)
        {
            string[] main = Globals["jianghunmain"].Split('|')[pos - 1].Split('=');
            List<string> subs = new List<string> { "攻击", "兵力", "防御", "速度", "暴击" };
            subs.Remove(main[0]);
            string jhs = Part(acc.Data, "jhs");
            int id = 1;
            while (("|" + jhs).Contains("|jh" + id + "_"))
            {
                id++;
            }
            string jh = "jh" + id + "_0__" + type + "_" + star + "_0_" + pos + "_" + main[0] + "_" + string.Join("_", subs.GetRange(0, 4)) + "_" + int.Parse(main[1]) * star + "_0_0_0_0__";
            acc.Data["jhs"] = jhs == "" ? jh : jhs + "|" + jh;
            return jh;
        }

        // The account's list of records under key, each split into its '_' fields.
        private List<string[]> Fields(Account acc, string key)
        {
            List<string[]> list = new List<string[]>();
            foreach (string s in Part(acc.Data, key).Split('|', StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(s.Split('_'));
            }
            return list;
        }

        private static string Join(List<string[]> records)
        {
            return string.Join("|", records.ConvertAll(f => string.Join("_", f)));
        }
    }
}
