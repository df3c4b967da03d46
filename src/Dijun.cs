/*
 * Builds an enemy force from a server string, either as one '_'-separated record or as a pre-split
 * array in which numeric slots refer back to earlier enemy definitions. It can serialize the
 * enemies back into a string and reports the first enemy's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dijun
{
    public int id;
    public string dia;
    public string dia2;
    public List<ZhandouWujiang> enemys;
    public Dijun(string info)
    {
        // Fields are id, dia, dia2 and then one enemy record per remaining field; fewer than three
        // fields throws.
        string[] newinfos = info.Split('_');
        id = int.Parse(newinfos[0]);
        dia = newinfos[1];
        dia2 = newinfos[2];
        enemys = new List<ZhandouWujiang>();
        for (int i = 3; i < newinfos.Length; i++)
        {
            ZhandouWujiang ew = new ZhandouWujiang(newinfos[i]);
            enemys.Add(ew);
        }
    }

    public Dijun(string[] ds)
    {
        dia = ds[1].Split('+')[0];
        dia2 = ds[1].Split('+')[1];
        enemys = new List<ZhandouWujiang>();
        for (int i = 2; i < ds.Length; i++)
        {
            // The values "1" to "4" reuse the definitions at ds[2] to ds[5], so the same enemy can
            // fill several positions. Example: ds = [x, "a+b", def, "1"] yields def twice,
            // provided def has at least three comma fields.
            if (ds[i] == "1")
            {
                ZhandouWujiang ew = new ZhandouWujiang(ds[2], "1");
                enemys.Add(ew);
            }
            else if (ds[i] == "2")
            {
                ZhandouWujiang ew = new ZhandouWujiang(ds[3], "1");
                enemys.Add(ew);
            }
            else if (ds[i] == "3")
            {
                ZhandouWujiang ew = new ZhandouWujiang(ds[4], "1");
                enemys.Add(ew);
            }
            else if (ds[i] == "4")
            {
                ZhandouWujiang ew = new ZhandouWujiang(ds[5], "1");
                enemys.Add(ew);
            }
            else if (ds[i].Split(',').Length >= 3)
            {
                ZhandouWujiang ew = new ZhandouWujiang(ds[i], "1");
                enemys.Add(ew);
            }
        }
        // Every enemy joins team 10, and positions run from 6 in list order.
        for (int i = 0; i < enemys.Count; i++)
        {
			enemys [i].teamcode = 10;
			enemys [i].poscode = i+6;
        }
    }

    /// <summary>
    /// Each enemy is prefixed with "_", so the result starts with an underscore and holds neither
    /// id nor dia. It is empty when there are no enemies.
    /// </summary>
    public string ToStr()
    {
        string info = string.Empty;
        foreach (ZhandouWujiang e in enemys)
        {
            info += ("_" + e.ZdwjToString());
        }

        return info;     
    }

    /// <summary>
    /// Needs at least one enemy, or indexing throws.
    /// </summary>
    public string GetName()
    {
        return enemys[0].name;
    }
}
