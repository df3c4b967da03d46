/*
 * Holds a named entry with tip text and a time window, parsed from '_'-separated fields. IsInTime
 * checks the current time against both bounds, inclusive.
 */
using System;

public class KachiInfo
{
	public string name;
	public string tip;
	public DateTime starttime;
	public DateTime endtime;
	public KachiInfo(string info)
	{
		string[] info2 = info.Split ('_');
		name = info2 [0];
		tip = info2[1];
		starttime = SGManager.GetDateTime (info2 [2]);
		endtime = SGManager.GetDateTime (info2 [3]);
	}
	public bool IsInTime()
	{
		DateTime time = SGManager.GetNowTime ();
		if (time >= starttime && time <= endtime)
			return true;
		return false;
	}
}
