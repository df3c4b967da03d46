/*
 * Parses a '_'-separated string into two integers and a '|'-separated list of enemy entries.
 * AllOver reports whether every entry's '+'-separated field 4 is "1" or "2"; an empty list counts
 * as all over.
 */
using System.Collections.Generic;

public class Userzhudi
{
    public List<string> zhudienemys = new List<string>();
    public int jiponum;
    public int point;

    public Userzhudi() { }
    public Userzhudi(string info)
    {
        string[] infos = info.Split('_');
        jiponum = int.Parse(infos[0]);
        point = int.Parse(infos[1]);
        string[] tempinfos = infos[2].Split('|');
        foreach (string s in tempinfos)
        {
            zhudienemys.Add(s);
        }
    }

    public bool AllOver()
    {
        foreach (string s in zhudienemys)
        {
            string[] infos = s.Split('+');
            if (infos[4] != "1" && infos[4] != "2")
                return false;
        }
        return true;
    }
}
