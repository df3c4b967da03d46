/*
 * Holds ranking and PvP figures parsed from a comma-separated line, and maps the duanwei text to
 * reward description strings for the daily and weekly tiers.
 */
using UnityEngine;

public class Userzhudirank
{
    public int userid;
    public string name;
    public int point;
    public int vicnum;
    public int defnum;
    public int rank;
    public int lasttime;
    public int pvppoint;
    public int pvprank;
    public string duanwei;
    public int lasttimepvp;
    public int isjinji;
    public int shengli;
    public int shibai;
    public int liansheng;
    public int pvpvicnum;
    public Userzhudirank()
    {
    }
    /// <summary>
    /// Fourteen fields are read. Index 3 goes to lasttime and index 4 to rank, not in declaration
    /// order. userid and name are not set from this string.
    /// </summary>
    public Userzhudirank(string info)
    {
        Debug.Log(info);
        string[] infos = info.Split(',');
        point = int.Parse(infos[0]);
        vicnum = int.Parse(infos[1]);
        defnum = int.Parse(infos[2]);
        rank = int.Parse(infos[4]);
        lasttime = int.Parse(infos[3]);
        pvppoint = int.Parse(infos[5]);
        pvprank = int.Parse(infos[6]);
        duanwei = infos[7];
        lasttimepvp = int.Parse(infos[8]);
        isjinji = int.Parse(infos[9]);
        shengli = int.Parse(infos[10]);
        shibai = int.Parse(infos[11]);
        liansheng = int.Parse(infos[12]);
        pvpvicnum = int.Parse(infos[13]);
    }
    //每日奖励
    public string Getmeirijiangli()
    {
        // Exact-match lookup on duanwei across ten tier strings; any other value, including null,
        // yields an empty string. From "白银1" down, the daily reward has no 宝石 part, e.g. "白银1"
        // gives "勋章x50".
        string output = string.Empty;
        if (duanwei == "王者")
        {

            output = "勋章x100 宝石x20";
        }
        else if (duanwei == "黄金1")
        {
            output = "勋章x80 宝石x15";
        }
        else if (duanwei == "黄金2")
        {
            output = "勋章x70 宝石x10";
        }
        else if (duanwei == "黄金3")
        {

            output = "勋章x60 宝石x5";
        }
        else if (duanwei == "白银1")
        {
            output = "勋章x50";
        }
        else if (duanwei == "白银2")
        {
            output = "勋章x40";
        }
        else if (duanwei == "白银3")
        {

            output = "勋章x30";
        }
        else if (duanwei == "青铜1")
        {

            output = "勋章x25";
        }
        else if (duanwei == "青铜2")
        {

            output = "勋章x20";
        }
        else if (duanwei == "青铜3")
        {

            output = "勋章x15";
        }
        return output;
    }

    //每周奖励
    public string Getmeizhoujiangli()
    {
        // Same tiers as the daily lookup with larger amounts. Here only "青铜3" lacks a 宝石 part, and
        // an unknown duanwei again returns an empty string.
        string output = string.Empty;
        if (duanwei == "王者")
        {

            output = "勋章x500 宝石x200";
        }
        else if (duanwei == "黄金1")
        {
            output = "勋章x400 宝石x150";
        }
        else if (duanwei == "黄金2")
        {
            output = "勋章x350 宝石x100";
        }
        else if (duanwei == "黄金3")
        {

            output = "勋章x300 宝石x80";
        }
        else if (duanwei == "白银1")
        {
            output = "勋章x250 宝石x60";
        }
        else if (duanwei == "白银2")
        {
            output = "勋章x200 宝石x50";
        }
        else if (duanwei == "白银3")
        {

            output = "勋章x150 宝石x50";
        }
        else if (duanwei == "青铜1")
        {

            output = "勋章x120 宝石x40";
        }
        else if (duanwei == "青铜2")
        {

            output = "勋章x100 宝石x30";
        }
        else if (duanwei == "青铜3")
        {

            output = "勋章x80";
        }
        return output;
    }
}
