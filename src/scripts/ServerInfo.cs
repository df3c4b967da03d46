/*
 * One selectable server parsed from a comma record of id, name, url and status.
 */
using UnityEngine;

public class ServerInfo {

	public string url;
	public string name;
	public int id;
	public string status;

	public ServerInfo(string info)
	{
		Debug.Log(info);
		string[] strs = info.Split(',');
		id = int.Parse(strs[0]);
		name = strs[1];
		url = strs[2];
		status = strs[3];

	}

}
