/*
 * One task with its progress and refresh time, parsed from an eight-field comma record.
 */
using UnityEngine;
using System;

public class Task    {

	public int id ;
	public string name;
	public string desc;
	public string status;
	public string bonus;
	public int tasknum;
	public int tasknummax;
    public DateTime refreshDate;

	public Task(string info)
	{
		string[] strs =info.Split(',');
		id=int.Parse(strs[0]);
		 name =strs[1];
		 desc =strs[2];
		 status =strs[3];
		 bonus =strs[4];
		tasknum =int.Parse(strs[5]);
		tasknummax =int.Parse(strs[6]);
        // The eighth field is turned into a DateTime by SGManager.GetDateTime.
        refreshDate = SGManager.GetDateTime(strs[7]);
	
    }
}
