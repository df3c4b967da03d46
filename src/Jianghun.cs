/*
 * Models one jianghun item: a main property and four sub-properties with values, star, level,
 * experience and the wujiang it is equipped on. It turns the properties into stat totals for that
 * wujiang or into display strings. It also computes level-up and feed experience, predicts levels
 * gained from experience, and gives salvage rewards by star. Percentage-type values are stored
 * scaled by 10000.
 */
using System.Collections.Generic;
using UnityEngine;

public class Jianghun
{
    /// <summary>
    /// Id of the wujiang wearing this item, looked up by GetProByType.
    /// </summary>
    public string equipid = string.Empty;
    public string id;
    public int pos, level;
    public string type;
    public int star, exp;
    public string mpro, pro1, pro2, pro3, pro4;
    public int mpron, pro1n, pro2n, pro3n, pro4n;
    public string tx;
    public bool isSelect;
    /// <summary>
    /// Scratch map rebuilt on every GetProByType call.
    /// </summary>
    public Dictionary<string, int> pros = new Dictionary<string, int>();

    public Jianghun()
    { }

    public Jianghun(string info)
    {
        string[] jh2 = info.Split('_');
        id = jh2[0];
        exp = int.Parse(jh2[1]);
        equipid = jh2[2];
        type = jh2[3];
        star = int.Parse(jh2[4]);
        level = int.Parse(jh2[5]);
        pos = int.Parse(jh2[6]);
        mpro = jh2[7];
        pro1 = jh2[8];
        pro2 = jh2[9];
        pro3 = jh2[10];
        pro4 = jh2[11];
        mpron = int.Parse(jh2[12]);
        pro1n = int.Parse(jh2[13]);
        pro2n = int.Parse(jh2[14]);
        pro3n = int.Parse(jh2[15]);
        pro4n = int.Parse(jh2[16]);
        // A tx value containing underscores is split across fields 18 to 20, so with more than 20
        // fields they are rejoined. Field 17 is not read.
        if (jh2.Length > 20)
            tx = jh2[18] + "_" + jh2[19] + "_" + jh2[20];
        else
            tx = jh2[18];
    }

    /// <summary>
    /// Counts as special when tx is not the empty string, or when the main property is one of the
    /// five listed non-base stats.
    /// </summary>
    public bool IsSp()
    {
        if (tx != string.Empty)
            return true;
        if (mpro == "速度" || mpro == "暴击" || mpro == "暴击伤害" || mpro == "谋略命中" || mpro == "谋略抵抗")
            return true;
        return false;
    }

    public void Init()
    { 
        mpro="攻击";
        pro1="攻击加成";
        pro2="兵力加成";
        pro3="攻击";
        pro4="兵力";
        mpron=108;
        pro1n=3;
        pro2n=10;
        pro3n=23;
        pro4n=230;
    }

    /// <summary>
    /// Sums the main and sub-properties by name into a map, so repeated names add up, then folds
    /// each name into a stat and returns the one named by t. An unknown t returns 0.
    /// </summary>
    public int GetProByType(string t)
    {
        Wujiang w = SGManager._instance.GetWujiangById(equipid);
        int str = 0, def = 0, hp = 0, spd = 0, crt = 0, crtd = 0, hit = 0, resist = 0;
        int rt = 0;
        pros.Clear();
        pros.Add(mpro, mpron);
        pros[pro1] = pros.GetValueOrDefault(pro1) + pro1n;
        pros[pro2] = pros.GetValueOrDefault(pro2) + pro2n;
        pros[pro3] = pros.GetValueOrDefault(pro3) + pro3n;
        pros[pro4] = pros.GetValueOrDefault(pro4) + pro4n;
        foreach (KeyValuePair<string, int> kv in pros)
        {
            if (kv.Key == "攻击")
                str += kv.Value;
            // Bonus values are scaled by 10000 percent, so dividing by 1000000 applies them as a
            // fraction of the wearer's stat. Example: 30000 with wujiang str 1000 gives
            // 30000*1000/1000000 = 30.
            if (kv.Key == "攻击加成")
                str += (kv.Value * w.str / 1000000);
            if (kv.Key == "防御")
                def += kv.Value;
            if (kv.Key == "防御加成")
                def += (kv.Value * w.def / 1000000);
            if (kv.Key == "兵力")
                hp += kv.Value;
            if (kv.Key == "兵力加成")
                hp += (kv.Value * w.hp / 1000000);
            if (kv.Key == "速度")
                spd += kv.Value;
            if (kv.Key == "暴击")
                crt += kv.Value;
            if (kv.Key == "暴击伤害")
                crtd += kv.Value;
            if (kv.Key == "谋略命中")
                hit += kv.Value;
            if (kv.Key == "谋略抵抗")
                resist += kv.Value;
        }
        if (t == "str")
            rt = str;
        else if (t == "def")
            rt = def;
        else if (t == "hp")
            rt = hp;
        else if (t == "spd")
            rt = spd;
        else if (t == "crt")
            rt = crt;
        else if (t == "crtd")
            rt = crtd;
        else if (t == "hit")
            rt = hit;
        else if (t == "resist")
            rt = resist;
        return rt;
    }

    /// <summary>
    /// Only the three flat base stats are non-percentage values.
    /// </summary>
    public bool IsPer(string s)
    {
        if (s == "兵力" || s == "攻击" || s == "防御")
            return false;
        return true;
    }

    /// <summary>
    /// Returns the display text for property "m" or "1" to "4"; any other key shows the main
    /// property unscaled. Percentage-type values are divided by 10000 and rounded.
    /// </summary>
    public string GetPro(string num)
    {
        string pn = mpro, np = mpron.ToString();
        if (num == "m")
        {
            pn = mpro;
            np = IsPer(pn) ? Mathf.RoundToInt(mpron / 10000f).ToString() : mpron.ToString();
        }
        if (num == "1")
        {
            pn = pro1;
            np = IsPer(pn) ? Mathf.RoundToInt(pro1n / 10000f).ToString() : pro1n.ToString();
        }
        if (num == "2")
        {
            pn = pro2;
            np = IsPer(pn) ? Mathf.RoundToInt(pro2n / 10000f).ToString() : pro2n.ToString();
        }
        if (num == "3")
        {
            pn = pro3;
            np = IsPer(pn) ? Mathf.RoundToInt(pro3n / 10000f).ToString() : pro3n.ToString();
        }
        if (num == "4")
        {
            pn = pro4;
            np = IsPer(pn) ? Mathf.RoundToInt(pro4n / 10000f).ToString() : pro4n.ToString();
        }
        // Speed is scaled but gets no percent sign.
        if (pn == "暴击" || pn == "暴击伤害" || pn == "谋略命中" || pn == "谋略抵抗" || pn == "攻击加成" || pn == "防御加成" || pn == "兵力加成")
            return "+" + np + "%";
        return "+" + np;
    }

    /// <summary>
    /// Because of the else-if chain, only the first matching sub-property is counted; the main
    /// property is added on top.
    /// </summary>
    public int GetProByProType(string pro)
    {
        int s = 0;
        if (pro1 == pro)
            s += pro1n;
        else if (pro2 == pro)
            s += pro2n;
        else if (pro3 == pro)
            s += pro3n;
        else if (pro4 == pro)
            s += pro4n;
        if (mpro == pro)
            s += mpron;
        return s;
    }

    /// <summary>
    /// Cost rises by half the base per level. Example: star 2 gives base 1500, and level 3 then
    /// costs 1500+3*1500/2 = 3750.
    /// </summary>
    public int GetLevelupExp()
    {
        int baseN = (star * 500 + 500);
        return baseN + (level * baseN / 2);
    }

    public int GetLevelupExp(int l)
    {
        int baseN = (star * 500 + 500);
        return baseN + (l * baseN / 2);
    }

    /// <summary>
    /// Feed value is the larger of a star-based floor and the total experience spent reaching the
    /// current level. Beyond the first three levels, only 80% of the extra counts.
    /// </summary>
    public int GetQianghuaExp()
    {
        int qhexp = star * 250 + 250;
        int exp = 0;
        for (int i = 0; i < level; i++)
        {
            exp += GetLevelupExp(i);
        }
        qhexp = qhexp > exp ? qhexp : exp;
        // Example: star 1 at level 5 spent 10000, the first three levels took 4500, so
        // (10000-4500)*80/100+4500 = 8900.
        if (level > 3)
        {
            int s = 0;
            for (int i = 0; i < 3; i++)
            {
                s += GetLevelupExp(i);
            }
            qhexp = (qhexp - s) * 80 / 100 + s;
        }
        return qhexp;
    }

    /// <summary>
    /// Spends ex level by level from the current level. Example: star 0 at level 0 with 1300 pays
    /// 500 and then 750, stopping at level 2 with 50 left.
    /// </summary>
    public int WillLvupNum(int ex)
    {
        int n = this.level;
        while (ex >= GetLevelupExp(n))
        {
            ex -= GetLevelupExp(n);
            n++;
        }
        // The cap is applied after the loop, so large ex still runs the loop past 15 before
        // clamping.
        if (n > 15)
        {
            n = 15;
        }
        return n;
    }

    /// <summary>
    /// Stars 1 to 6 map to fixed amounts; any other star gives 0.
    /// </summary>
    public int GetHSMoney()
    {
        int r = 0;
        if (star == 1)
            r = 100;
        else if (star == 2)
            r = 200;
        else if (star == 3)
            r = 300;
        else if (star == 4)
            r =500;
        else if (star == 5)
            r = 1000;
        else if (star == 6)
            r = 5000;
        return r;
    }

    public int GetHSCanhun()
    { 
        int r=0;
        if(star==5)
            r=2;
        else
            r=0;
        return r;
    }

    /// <summary>
    /// Only star 6 yields anything: 50 when special, 2 otherwise.
    /// </summary>
    public int GetHSJinhun()
    {
        int r = 0;
        if (star == 6)
        {
            if(IsSp())
            r = 50;
            else
            r = 2;
        }
        else
            r = 0;
        return r;
    }

    /// <summary>
    /// Only a special star-6 item gives 2; all others give 0.
    /// </summary>
    public int GetHSYuanhun()
    {
        int r = 0;
        if (star == 6)
        {
            if (IsSp())
                r = 2;
        }
        else
            r = 0;
        return r;
    }

}
