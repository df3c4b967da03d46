/*
 * Holds the player's resource counters parsed from one '_'-separated string of 41 fields, the last
 * being a '|'-separated list of Suipian entries. GetZhangjieIndex turns the pianIndex and
 * zhangjieIndex pair into one running index. The two Suipian helpers search the parsed list by
 * wujiangid or by name. djs is never filled by the parser.
 */
using System.Collections.Generic;
using UnityEngine;

public class Userziyuan
{
    public List<Suipian> suipians = new List<Suipian>();
    public List<ZhudiDaoju> djs = new List<ZhudiDaoju>();
    public int hunshi;
    public int baoshi;
    public int gold;
    public int longling;
    public int longlinz;
    public int longlind;
    public int fengyug;
    public int fengyuz;
    public int fengyud;
    public int huzhaog;
    public int huzhaoz;
    public int huzhaod;
    public int guikeg;
    public int guikez;
    public int guiked;
    public int junliang;
    public int pianIndex;
    public int zhangjieIndex;
    public int jiangyin;
    public int bingfu;
    public int minxin;
    public int jianghunIndex;
    public int qinglongIndex;
    public int baihuIndex;
    public int zhuqueIndex;
    public int xuanwuIndex;
    public int dianjiang;
    public int zhudi;
    public string shoubei;
    public int zznum;
    public int jknum;
    public int zsnum;
    public int lv;
    public int lvexp;
    /// <summary>
    /// Parsed with long.Parse, unlike the int fields around it.
    /// </summary>
    public long lastshouchengtime;
    public int rongyu;
    public int qinglongxin;
    public int baihuxin;
    public int zhuquexin;
    public int xuanwuxin;
    public Userziyuan()
    {
    }
    public Userziyuan(string info)
    {
        // Field order is fixed by index. A string with fewer than 41 fields throws at the first
        // missing index, and a non-numeric value in any int field makes int.Parse throw. Index 28
        // is kept as text.
        string[] infos = info.Split('_');
        hunshi = int.Parse(infos[0]);
        baoshi = int.Parse(infos[1]);
        gold = int.Parse(infos[2]);
        longling = int.Parse(infos[3]);
        longlinz = int.Parse(infos[4]);
        longlind = int.Parse(infos[5]);
        fengyug = int.Parse(infos[6]);
        fengyuz = int.Parse(infos[7]);
        fengyud = int.Parse(infos[8]);
        huzhaog = int.Parse(infos[9]);
        huzhaoz = int.Parse(infos[10]);
        huzhaod = int.Parse(infos[11]);
        guikeg = int.Parse(infos[12]);
        guikez = int.Parse(infos[13]);
        guiked = int.Parse(infos[14]);
        junliang = int.Parse(infos[15]);
        pianIndex = int.Parse(infos[16]);
        zhangjieIndex = int.Parse(infos[17]);
        jiangyin = int.Parse(infos[18]);
        bingfu = int.Parse(infos[19]);
        minxin = int.Parse(infos[20]);
        jianghunIndex = int.Parse(infos[21]);
        qinglongIndex = int.Parse(infos[22]);
        baihuIndex = int.Parse(infos[23]);
        zhuqueIndex = int.Parse(infos[24]);
        xuanwuIndex = int.Parse(infos[25]);
        dianjiang = int.Parse(infos[26]);
        zhudi = int.Parse(infos[27]);
        shoubei = infos[28];
        zznum = int.Parse(infos[29]);
        jknum = int.Parse(infos[30]);
        zsnum = int.Parse(infos[31]);
        lv = int.Parse(infos[32]);
        lvexp = int.Parse(infos[33]);
        lastshouchengtime = long.Parse(infos[34]);
        rongyu = int.Parse(infos[35]);
        qinglongxin = int.Parse(infos[36]);
        baihuxin = int.Parse(infos[37]);
        zhuquexin = int.Parse(infos[38]);
        xuanwuxin = int.Parse(infos[39]);
        string[] tempinfos = infos[40].Split('|');
        foreach (string s in tempinfos)
        {
            suipians.Add(new Suipian(s));
        }
    }

    /// <summary>
    /// Adds an offset per pianIndex: 1 adds 0, 2 adds 7, 3 adds 12 and 4 adds 20; any other
    /// pianIndex returns 0. Example: pianIndex 3 with zhangjieIndex 2 gives 14.
    /// </summary>
    public int GetZhangjieIndex()
    {
        int output = 0;
        if (pianIndex == 1)
        {
            output = zhangjieIndex;
        }
        else if (pianIndex == 2)
        {
            output = zhangjieIndex + 7;
        }
        else if (pianIndex == 3)
        {
            output = zhangjieIndex + 12;
        }
        else if (pianIndex == 4)
        {
            output = zhangjieIndex + 20;
        }
        Debug.Log(output);
        return output;
    }

    /// <summary>
    /// Returns the num of the first Suipian with that wujiangid, or 0 when none matches, so a
    /// missing entry and a zero count look the same.
    /// </summary>
    public int GetSuipianNumByWjid(int wjid)
    {
        foreach (Suipian s in suipians)
        {
            if (s.wujiangid == wjid)
            {
                return s.num;
            }
        }
        return 0;
    }

    /// <summary>
    /// Matches on name only and stops at the first hit.
    /// </summary>
    public bool IsHasThisSuipian(string  n)
    {
        foreach (Suipian s in suipians)
        {
            if (s.name == n)
            {
                return true;
            }
        }
        return false;
    }
}
