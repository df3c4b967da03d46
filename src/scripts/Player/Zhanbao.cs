/*
 * Parses a ':'-separated record of seven fields (id, name, level, two data strings, a time and a
 * result flag) and renders how long ago the time was.
 */
using System;

public class Zhanbao
{
    public string jingongid;
    public string jingongname;
    public int lv;
    public string initstr;
    public string actionstr;
    public DateTime time;
    public int isvic;
    public Zhanbao(string info)
    {
        string[] infos = info.Split(':');
        jingongid = infos[0];
        jingongname = infos[1];
        lv = int.Parse(infos[2]);
        initstr = infos[3];
        actionstr = infos[4];
        time = SGManager.GetDateTime(infos[5]);
        isvic = int.Parse(infos[6]);
    }

    /// <summary>
    /// Reports only the largest whole unit, e.g. 1 day 3 hours gives "1天前"; under one minute, or a
    /// time in the future, gives "1分钟内".
    /// </summary>
    public string GetTimeInfo()
    {
        string output = string.Empty;
        TimeSpan t = SGManager.GetNowTime() - time;
        if (t.Days > 0)
        {
            output = t.Days + "天前";
        }
        else if (t.Hours > 0)
        {
            output = t.Hours + "小时前";
        }
        else if (t.Minutes > 0)
        {
            output = t.Minutes + "分钟前";
        }
        else
        {
            output = "1分钟内";
        }
        return output;

    }
}
