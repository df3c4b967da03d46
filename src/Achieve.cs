/*
 * Parses one comma-separated record into an achievement: id, name, description, status, bonus,
 * then current and maximum task counts in that field order; int.Parse throws if any numeric field
 * is malformed.
 */
using UnityEngine;

public class Achieve
{
    public int id;
    public string name;
    public string desc;
    public string status;
    public string bonus;
    public int tasknum;
    public int tasknummax;

    public Achieve(string info)
    {
        string[] newinfos = info.Split(',');
        id = int.Parse(newinfos[0]);
        name = newinfos[1];
        desc = newinfos[2];
        status = newinfos[3];
        bonus = newinfos[4];
        tasknum = int.Parse(newinfos[5]);
        tasknummax = int.Parse(newinfos[6]);
    }
}
