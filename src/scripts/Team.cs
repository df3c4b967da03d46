/*
 * Represents a three-player team lobby parsed from one '|' record: leader, mode, status, wait
 * time, three teammates and five chosen generals. Helpers test whether a general is already
 * chosen, find a teammate's slot and turn the mode string into a display name.
 */
using UnityEngine;
using System;
public class Team  {

	public string teamleaderUid;
	public string zhandoutypeinfo;
	public string teamstatus;
    public string teamtype;
	public DateTime waitTime;

	/// <summary>
	/// The teammate arrays have 3 slots and the general arrays have 5; the record fills them in
	/// that order.
	/// </summary>
	public string[] teammateUids = new string[]{string.Empty,string.Empty,string.Empty};
	public int[] teammatestatus = new int[3];
	public string[] nicknames = new string[]{string.Empty,string.Empty,string.Empty};
    
    public string[] wjnames = new string[] {string.Empty,string.Empty, string.Empty, string.Empty, string.Empty };
    public string[] wjuid = new string[] {string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
	public string[] wjids = new string[] {string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
	public int[] teammatelv = new int[3];
	
	/// <summary>
	/// Needs at least 32 '|' pieces, and the status and level pieces must parse as int.
	/// </summary>
	public Team(string info)
	{
		Debug.Log(info);
		string[] strs =info.Split('|');
		teamleaderUid =strs[0];
		zhandoutypeinfo = strs[1];
		teamstatus =strs[2];
        teamtype = strs[3];
		waitTime = SGManager.GetDateTime(strs[4]);
		teammateUids[0]=strs[5];
		teammateUids[1]=strs[6];
		teammateUids[2]=strs[7];
		teammatestatus[0] = int.Parse(strs[8]);
		teammatestatus[1] = int.Parse(strs[9]);
		teammatestatus[2] = int.Parse(strs[10]);
		nicknames[0] =strs[11];
		nicknames[1] =strs[12];
		nicknames[2] =strs[13];
		wjnames[0]=strs[14];
		wjnames[1]=strs[15];
		wjnames[2]=strs[16];
        wjnames[3] = strs[17];
        wjnames[4] = strs[18];
        wjuid[0] = strs[19];
        wjuid[1] = strs[20];
        wjuid[2] = strs[21];
        wjuid[3] = strs[22];
        wjuid[4] = strs[23];
        wjids[0] = strs[24];
        wjids[1] = strs[25];
        wjids[2] = strs[26];
        wjids[3] = strs[27];
        wjids[4] = strs[28];
        teammatelv[0] = int.Parse(strs[29]);
        teammatelv[1] = int.Parse(strs[30]);
        teammatelv[2] = int.Parse(strs[31]);

	}


    /// <summary>
    /// Compares against all five general ids, so passing string.Empty returns true whenever any
    /// slot is empty.
    /// </summary>
    public bool IsChoose(string wjid)
    {
        foreach (string s in wjids)
        {
            if (s == wjid)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the three teammate uids are searched; an empty uid or no match returns -1.
    /// </summary>
    public int GetwjPos(string uid)
    {
        if (uid == string.Empty)
            return -1;

        for (int i = 0; i < 3; i++)
        {
            if (uid == teammateUids[i])
                return i;
        }

        return -1;


    }


    /// <summary>
    /// Expects zhandoutypeinfo as "code,floor", so "jx2,3" gives 白虎祠 followed by 第三层. An unknown
    /// code or floor adds nothing, and a string without a comma throws when strs[1] is read.
    /// </summary>
    public string GetMapname()
    {
        string[] strs = zhandoutypeinfo.Split(',');
        string leixing = string.Empty;
        string ceng = string.Empty;
        if (strs[0] == "jx1")
            leixing = "青龙祠";
        else if (strs[0] == "jx2")
            leixing = "白虎祠";
        else if (strs[0] == "jx3")
            leixing = "朱雀祠";
        else if (strs[0] == "jx4")
            leixing = "玄武祠";
        else if (strs[0] == "jh1")
            leixing = "火神殿";
        else if (strs[0] == "jh2")
            leixing = "娲皇宫";
        else if (strs[0] == "jh3")
            leixing = "蚩尤城";
        else if (strs[0] == "jh4")
            leixing = "盘古庙";

        if (strs[1] == "1")
            ceng = "第一层";
        else if (strs[1] == "2")
            ceng = "第二层";
        else if (strs[1] == "3")
            ceng = "第三层";
        else if (strs[1] == "4")
            ceng = "第四层";
        else if (strs[1] == "5")
            ceng = "第五层";
        else if (strs[1] == "6")
            ceng = "第六层";
        else if (strs[1] == "7")
            ceng = "第七层";
        else if (strs[1] == "8")
            ceng = "第八层";
        else if (strs[1] == "9")
            ceng = "第九层"; 
        else if (strs[1] == "10")
            ceng = "第十层"; 


        return leixing + ceng;
    }
}
