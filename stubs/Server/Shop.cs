// Server stand-in for the shop: the items with the player's bought counts, purchases, and the check of App Store receipts.
using System;
using System.Collections.Generic;

namespace Server
{
    public partial class GameServer
    {
        static readonly string[] Ziyuans = { "魂石", "宝石", "金币", "", "", "", "", "", "", "", "", "", "", "", "", "粮草", "", "", "将印", "兵符" };

        // The player's shop items (Task records, "shop" part): each count is of the current period, with the time of the
        // last purchase in the last field; a 日/周/月/年 limit counts again from each new day, week (from Monday), month, year.
        private List<string[]> ShopItems(Account acc)
        {
            List<string[]> items = new List<string[]>();
            foreach (string s in Part(acc.Data, "shop").Split('|'))
            {
                string[] t = s.Split(',');
                string[] st = t[3].Split('.');
                string period = st.Length == 3 ? st[2] : "";
                DateTime now = DateTime.Now;
                DateTime from = period == "日" ? now.Date : period == "周" ? now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7))
                    : period == "月" ? new DateTime(now.Year, now.Month, 1) : period == "年" ? new DateTime(now.Year, 1, 1) : DateTime.MinValue;
                if (DateTimeOffset.FromUnixTimeSeconds(long.Parse(t[7])).LocalDateTime < from)
                {
                    t[5] = "0";
                }
                items.Add(t);
            }
            return items;
        }

        private string ShopList(List<string[]> items)
        {
            return string.Join("|", items.ConvertAll(t => string.Join(",", t)));
        }

        // shop: the list.
        private Dictionary<string, object> Shop(Account acc)
        {
            return Reply("shop", 1, ShopList(ShopItems(acc)));
        }

        // checktimeoutdingdan <receipt>: no billing service is known here, so no receipt was issued by one: refused.
        private Dictionary<string, object> Dingdan()
        {
            return Reply("checktimeoutdingdan", 0, "订单验证失败");
        }

        // buy <id>[,<soul type>,<slot>]: the price in its currency (粮草x120 and 粮仓扩建 by the count), within the limit
        // and the sale's end; spends, adds the item and answers the list with the new count.
        private Dictionary<string, object> Buy(Account acc, string args)
        {
            string[] a = args.Split(',');
            List<string[]> items = ShopItems(acc);
            string[] t = items.Find(x => x[0] == a[0]);
            if (t == null)
            {
                return Reply("buy", 0, "没有该商品");
            }
            string[] st = t[3].Split('.');
            string[] zy = Part(acc.Data, "ziyuan").Split('_');
            int n = int.Parse(t[5]), max = int.Parse(t[6]);
            int price = t[1] == "粮草x120" ? new int[] { 40, 60, 100, 150, 200 }[Math.Min(n, 4)] : t[1] == "粮仓扩建" ? (n + 1) * 150 : int.Parse(st[1]);
            int cur = Array.IndexOf(Ziyuans, st[0]);
            if (cur < 0)
            {
                return Reply("buy", 0, "该商品请前往App Store购买");
            }
            if (max > 0 && n >= max)
            {
                return Reply("buy", 0, "已达购买上限");
            }
            if (st.Length == 7 && new DateTime(int.Parse(st[2]), int.Parse(st[3]), int.Parse(st[4]), int.Parse(st[5]), 0, 0).AddHours(int.Parse(st[6])) < DateTime.Now)
            {
                return Reply("buy", 0, "已过购买时间");
            }
            if (int.Parse(zy[cur]) < price)
            {
                return Reply("buy", 0, st[0] + "不足");
            }
            zy[cur] = (int.Parse(zy[cur]) - price) + "";
            Dictionary<string, object> r = Reply("buy", 1, "", "获得" + t[4]);
            if (t[4] == "将魂")
            {
                int pos = "一二三四五六".IndexOf(a.Length == 3 ? a[2] : "?") + 1;
                if (pos == 0)
                {
                    return Reply("buy", 0, "请选择将魂位置");
                }
                string jh = NewJianghun(acc, a[1], t[1][0] - '0', pos);
                r["jhadds"] = jh;
                r["pstr2"] = "获得" + a[1] + "将魂(" + a[2] + ")";
            }
            else
            {
                string thing = t[4].Substring(0, t[4].LastIndexOf('x'));
                int num = int.Parse(t[4].Substring(t[4].LastIndexOf('x') + 1));
                List<string> dj = new List<string>(Part(acc.Data, "dj").Split('|'));
                int liangcang = dj.FindIndex(d => d.Split('_')[2] == "粮仓");
                string[] lc = dj[liangcang].Split('_');
                if (thing == "粮仓")
                {
                    lc[7] = (int.Parse(lc[7]) + num) + "";
                    dj[liangcang] = string.Join("_", lc);
                    acc.Data["dj"] = string.Join("|", dj);
                    r["dj"] = acc.Data["dj"];
                }
                else if (thing.EndsWith("碎片"))
                {
                    string[] sps = zy[40].Split('|');
                    int i = Array.FindIndex(sps, sp => sp.Split(',')[1] + "碎片" == thing);
                    string[] sp = sps[i].Split(',');
                    sp[3] = (int.Parse(sp[3]) + num) + "";
                    sps[i] = string.Join(",", sp);
                    zy[40] = string.Join("|", sps);
                }
                else
                {
                    int k = Array.IndexOf(Ziyuans, thing);
                    zy[k] = (int.Parse(zy[k]) + num) + "";
                    if (thing == "粮草")
                    {
                        zy[k] = Math.Min(int.Parse(zy[k]), 120 + 10 * int.Parse(lc[7])) + "";
                    }
                }
            }
            acc.Data["ziyuan"] = string.Join("_", zy);
            r["ziyuan"] = acc.Data["ziyuan"];
            t[5] = (n + 1) + "";
            t[7] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "";
            acc.Data["shop"] = ShopList(items);
            r["pstr"] = acc.Data["shop"];
            return r;
        }
    }
}
