/*
 * Holds an item record parsed from "id,name,rate,time,star"; fewer than five fields, or a
 * non-integer number field, throws.
 */
using UnityEngine;

public class ZhudiDaoju
{
    public string id;
    public string name;
    public int rate;
    public int time;
    public int star;

    public ZhudiDaoju(string info)
    {
        string[] strs=info.Split(',');
        id = strs[0];
        name = strs[1];
        rate =int.Parse(strs[2]);
        time = int.Parse(strs[3]);
        star = int.Parse(strs[4]);
    }
}
