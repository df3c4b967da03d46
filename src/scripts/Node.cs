/*
 * A single map cell with terrain type, coordinates, durability, dialogue, item and the enemies on
 * it. It is built from its '#'-separated text or from coordinates plus type, and ToStr writes the
 * text form back out.
 */
using UnityEngine;
using System.Collections.Generic;

public class Node   {

	public string name;
	public string type;
	public int x;
	public int y;
	public string desc;
    public List<Dijun> enemylist = new List<Dijun>();
    public string dia = string.Empty;
    public string item = string.Empty;

	public bool istansuo;

	public string status;
    public int naijiu;
    public int naijiunow;

    /// <summary>
    /// Fields 0 to 10 are fixed, and "1" in field 5 means explored. Every later non-empty piece is
    /// one enemy, so the empty piece after ToStr's trailing '#' is skipped.
    /// </summary>
    public Node(string info)
	{
        Debug.Log(info);

        string[] strs = info.Split('#');
        name = strs[0];
        type = strs[1];
		x = int.Parse(strs[2]);
        y = int.Parse(strs[3]);
        desc = strs[4];

        istansuo = strs[5] == "1";
        status = strs[6];
        naijiu = int.Parse(strs[7]);
        naijiunow = int.Parse(strs[8]);
        dia = strs[9];
        item = strs[10];
		enemylist = new List<Dijun>();
        for (int i = 11; i < strs.Length; i++)
		{
			if(strs[i]!=string.Empty)
				enemylist.Add(new Dijun(strs[i]));
		}
	}
	
	/// <summary>
	/// naijiunow starts equal to naijiu; desc, dia and item keep their defaults.
	/// </summary>
	public Node( int _x, int _y,string t,string n,int nj =0 ) 
	{
		x = _x;
		y = _y;
        name = n;
        type = t;
	
			status = string.Empty;
      naijiu = nj;
      naijiunow = naijiu;
	} 

    //返回结点字符串
    public string ToStr()
    {
string info = string.Empty;

        // Every field and every enemy is followed by '#', the order the string constructor reads
        // back.
        info += name + "#" + type + "#" + x + "#" + y + "#" + desc + "#" + (istansuo ? 1 : 0) + "#" + status + "#" + naijiu + "#" + naijiunow+"#";
        info += dia+ "#" + item+"#";
        foreach (Dijun d in enemylist)
        {
            // The enemy's id, dia and dia2 are written ahead of its own ToStr text.
            info += d.id + "_" + d.dia + "_" + d.dia2 + d.ToStr() + "#";
        }

        return info;
    }
}
