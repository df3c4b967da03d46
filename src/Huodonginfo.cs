/*
 * Holds an event parsed from a '_'-separated record whose fields run name, desc, start, end, para,
 * type.
 */
using System;
using UnityEngine;

public class Huodonginfo
{
    public string name;
    public string hdtype;
    public string para;
    public string desc;
    public DateTime starttime;
    public DateTime endtime;

    public Huodonginfo(string info)
    {
        string[] info2 = info.Split('_');
        name = info2[0];
        hdtype = info2[5];
        para = info2[4];
        desc = info2[1];
        starttime = SGManager.GetDateTime(info2[2]);
        endtime = SGManager.GetDateTime(info2[3]);
    }

    /// <summary>
    /// Both bounds are inclusive.
    /// </summary>
    public bool IsInTime()
    {
        DateTime time = SGManager.GetNowTime();
        if (time >= starttime && time <= endtime)
            return true;
        return false;
    }
}
