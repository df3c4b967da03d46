/*
 * Tracks a general's fragment count and how many fragments the rarity ur requires, parsed from a
 * comma record.
 */
using UnityEngine;

public class Suipian  {

	public int wujiangid;
	public int num;
	public string name;
	public string ur;
	public int neednum;
	

	public Suipian(string info)
	{


        string[] strs = info.Split(',');
        wujiangid = int.Parse(strs[0]);
        name = strs[1];
        ur = strs[2];
        num = int.Parse(strs[3]);

		// SSR needs 50, SR 40, R 30 and N 25; any other rarity leaves neednum at 0.
		if(ur == "SSR")
		{
			neednum =50;
		}
		else if(ur == "SR")
		{
			neednum =40;
		}
		else if(ur == "R")
		{
			neednum =30;
		}
		else if(ur == "N")
		{
			neednum =25;
		}
		
	}

	/// <summary>
	/// Overwrites the fields with a fixed SR sample.
	/// </summary>
	public void Init()
	{

        wujiangid = 1;
		num=30;
        name = "刘备";
        ur = "SR";
		neednum =40;
	}

}
