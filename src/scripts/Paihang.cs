/*
 * One leaderboard entry parsed from a comma record; the sixth field duanwei is optional and stays
 * empty when absent.
 */
using UnityEngine;

public class Paihang  {

	public string id;
	public string name;
	public int rank;
	public int power;
	public int lv;
    public string duanwei = string.Empty;
	public Paihang( string info)
	{
		Debug.Log(info);
		string[] strs = info.Split(',');
		id = strs[0];
		name = strs[1];
		rank = int.Parse(strs[2]);
		power = int.Parse(strs[3]);
		lv = int.Parse(strs[4]);
        if (strs.Length > 5)
        {
            duanwei = strs[5];
        }
	}
	
}
