// Server stand-in: what a taken map gives, answered with the map's end: the map's gold and exp with the rating's bonus,
// the exp to each hero on the map (its level rising by the game's exp table), and the stage's loot (its guanqialvchanchuinfo entry) as the result screen lists it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        static readonly string[] Jianghuntypes = "应龙,白虎,青龙,朱雀,玄武,伏羲,女娲,神农,祝融,盘古,贪狼,伏龙,雏凤,幼麟,冢虎,麒麟,七杀,破军,共工,蚩尤".Split(',');

        // pstr "vic", pstr2 the resources, pstr3 the items, pstr4 the rating, pstr5 the loot: "name,num,kind[,soul record]"|...
        private Dictionary<string, object> Jiangli(Account acc, Ditu map, string pj)
        {
            int bonus = 100 + new[] { 0, 10, 15, 20, 25 }["DCBAS".IndexOf(pj)];
            string[] zy = acc.Data["ziyuan"].Split('_');
            zy[2] = (int.Parse(zy[2]) + map.H(9) * bonus / 100).ToString();
            int exp = map.H(8) * bonus / 100;
            List<string> dj = acc.Data["dj"].Split('|').ToList(), loot = new List<string>(), jhadds = new List<string>(), wjchanges = new List<string>();
            string[] st = acc.Data["stage"].Split(',');
            string key = (st[0].StartsWith("jx") ? "juexing," + st[0].Substring(2) : st[0].StartsWith("jh") ? "jianghun," + st[0].Substring(2) : "zhuxian," + st[0]) + "," + st[1] + "=";
            string entry = Part(Globals, "guanqialvchanchuinfo").Split('|').FirstOrDefault(s => s.StartsWith(key));
            foreach (string l in entry == null ? new string[0] : entry.Substring(key.Length).Split(',').Skip(1))
            {
                int x = l.LastIndexOf('x'), k;
                string name = x < 0 ? l : l.Substring(0, x), kind = "daoju";
                int num = x < 0 ? 1 : int.Parse(l.Substring(x + 1));
                string[] sps = zy[40].Split('|');
                int sp = Array.FindIndex(sps, s => s.Split(',').Length > 3 && s.Split(',')[1] == name.Replace("碎片", ""));
                if (name == "经验")
                {
                    exp += num;
                    kind = "exp";
                }
                else if (name == "将魂")
                {
                    int star = random.Next(3, 6), pos = random.Next(1, 7);
                    string jh = NewJianghun(acc, Jianghuntypes[random.Next(Jianghuntypes.Length)], star, pos);
                    jhadds.Add(jh);
                    kind = "jianghun," + jh;
                }
                else if ((k = Array.IndexOf(Ziyuans, name)) >= 0)
                {
                    zy[k] = (int.Parse(zy[k]) + num).ToString();
                    kind = "ziyuan";
                }
                else if (sp >= 0)
                {
                    string[] f = sps[sp].Split(',');
                    f[3] = (int.Parse(f[3]) + num).ToString();
                    sps[sp] = string.Join(",", f);
                    zy[40] = string.Join("|", sps);
                    kind = "suipian";
                }
                else
                {
                    int d = dj.FindIndex(s => s.Split('_')[2] == name);
                    if (d < 0)
                    {
                        dj.Add("nomap_" + (dj.Count + 1) + "_" + name + "_关卡掉落_0_0_0_0");
                        d = dj.Count - 1;
                    }
                    string[] f = dj[d].Split('_');
                    f[7] = (int.Parse(f[7]) + num).ToString();
                    dj[d] = string.Join("_", f);
                }
                loot.Add(name + "," + num + "," + kind);
            }
            List<string> wjs = Part(acc.Data, "wjs").Split('|').ToList();
            foreach (string u in map.Units.Where(u => u.Split('+')[0] == Teamcode(acc)))
            {
                int i = wjs.FindIndex(w => w.Split('_')[0] == u.Split('|')[0].Split('+')[18]);
                string[] w = i < 0 ? null : wjs[i].Split('_');
                if (w != null && int.Parse(w[2]) < 40)
                {
                    int lv = int.Parse(w[2]), e = int.Parse(w[4]) + exp, need;
                    while (lv < 40 && e >= (need = int.Parse(Part(Globals, "expinfo").Split(',')[lv - 1]) / (w[1] == "精英校尉" ? 2 : 1)))
                    {
                        e -= need;
                        lv++;
                    }
                    w[2] = lv.ToString();
                    w[4] = e.ToString();
                    wjs[i] = string.Join("_", w);
                    wjchanges.Add(wjs[i]);
                }
            }
            acc.Data["wjs"] = string.Join("|", wjs);
            acc.Data["ziyuan"] = string.Join("_", zy);
            acc.Data["dj"] = string.Join("|", dj);
            Dictionary<string, object> r = Reply("checknode", 1, "vic", acc.Data["ziyuan"]);
            r["pstr3"] = acc.Data["dj"];
            r["pstr4"] = pj;
            r["pstr5"] = string.Join("|", loot);
            r["wjchanges"] = string.Join("|", wjchanges);
            r["jhadds"] = string.Join("|", jhadds);
            r["map"] = map.ToString();  // the map as it ended: a team member's game shows its exp and gold
            return r;
        }
    }
}
