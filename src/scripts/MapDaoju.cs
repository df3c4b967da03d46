/*
 * Holds one map item and fills it either with fixed sample values or by splitting one
 * underscore-separated record into its fields.
 */
using UnityEngine;
using System;

public class MapDaoju
{
    public string id;
    public int daojuid;
    public string name;
    public string desc;
    public string zhangjie;
    public int zhangjieid;
    public int x;
    public int y;
    public int num;

    /// <summary>
    /// Fixed sample item; daojuid, zhangjieid and num keep their default 0.
    /// </summary>
    public MapDaoju()
    {
        id = "1";
        name = "藏宝图";
        desc = "宝藏的地点在幽州(4,5)";
        zhangjie = "幽州";
        x = 4;
        y = 5;
    }

    /// <summary>
    /// Expects at least eight '_' pieces in the order id, daojuid, name, desc, zhangjieid, x, y,
    /// num; zhangjie is not set here, and a non-numeric numeric piece makes int.Parse throw.
    /// </summary>
    public MapDaoju(string s)
    {
        string[] strs = s.Split('_');
        id = strs[0];
        daojuid =int.Parse(strs[1]);
        name = strs[2];
        desc = strs[3];
        zhangjieid = int.Parse(strs[4]);
        x = int.Parse(strs[5]);
        y = int.Parse(strs[6]);
        num = int.Parse(strs[7]);
    }
}
