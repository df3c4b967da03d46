/*
 * Holds a two-player PVP team parsed from one '_' record, with paired arrays where index 0 and 1
 * are the two teammates, plus each teammate's six defending generals. Battle playback data is
 * loaded separately by GetAllActions and GetAllInits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Pvpteam   {

    public int currentindex = 0;
    /// <summary>
    /// Every teammate... array has length 2, one slot per teammate in record order.
    /// </summary>
    public string[] teammateuids = { string.Empty, string.Empty };
    public int[] teammatestatus = new int[2];
    public string[] nicknames = { string.Empty, string.Empty};
    public int[] teammatelv = new int[2];
    public string teamstatus = string.Empty;
    public string[] teammatehelpids = { string.Empty, string.Empty };
    public string[] teammatebanids = { string.Empty, string.Empty};
    public DateTime waitTime = DateTime.Now;

    public int[] teammatefightindex = new int[2];

//wj3队伍1防守武将
    public string[] teammatewujiangs1name = {string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
    public string[] teammatewujiangs1pro = {string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
    public string[] teammatewujiangs1id = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    //	wj3队伍2防守武将
    public string[] teammatewujiangs2name = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    public string[] teammatewujiangs2pro = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    public string[] teammatewujiangs2id = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };


	//战斗过程
	public List<string> allactions = new List<string>();
    public List<string> allinits = new List<string>();

    /// <summary>
    /// Stays -1 until GetAllInits loads the init list and sets it to 0.
    /// </summary>
    public int index = -1;                               
	/// <summary>
	/// Needs at least 27 pieces: fields 0 to 14 are per-teammate values and team state, 15 to 20
	/// are team 1's six slots, and 21 to 26 are team 2's.
	/// </summary>
	public Pvpteam(string info)
    {
        Debug.Log(info);
		string[] strs = info.Split('_');
		teammateuids[0] = strs[0];
		teammateuids[1] = strs[1];
		 teammatestatus[0] = int.Parse(strs[2]);
		 teammatestatus[1] = int.Parse(strs[3]);
		nicknames[0] = strs[4];
		nicknames[1] = strs[5];
		 teammatelv[0] = int.Parse(strs[6]);
		 teammatelv[1] = int.Parse(strs[7]);
		currentindex = int.Parse(strs[8]);
		teamstatus = strs[9];
		waitTime = SGManager.GetDateTime(strs[10]);
		teammatehelpids[0] = strs[11];
		teammatehelpids[1] = strs[12];
		
		
		teammatebanids[0] = strs[13];
		teammatebanids[1] = strs[14];



			for (int j=0;j<6;j++)
				{

                    // A slot is "name+pro+id"; an empty piece leaves that slot as string.Empty.
                    if (strs[j + 15] != string.Empty)
					{

                        teammatewujiangs1name[j] = strs[j + 15].Split('+')[0];
                        teammatewujiangs1pro[j] = strs[j + 15].Split('+')[1];
                        teammatewujiangs1id[j] = strs[j + 15].Split('+')[2];
					
				}

			}


            for (int j = 0; j < 6; j++)
            {
                if (strs[j+21] != string.Empty)
                {
                    teammatewujiangs2name[j] = strs[j+21].Split('+')[0];
                    teammatewujiangs2pro[j] = strs[j+21].Split('+')[1];
                    teammatewujiangs2id[j] = strs[j+21].Split('+')[2];

                }
            }

		}


    /// <summary>
    /// Replaces the action list with the '='-separated pieces of para.
    /// </summary>
    public void GetAllActions(string para)
    {
        allactions.Clear();
        string[] temps = para.Split('=');
        foreach (string temp in temps)
        {
            allactions .Add( temp);
        }
    }

    /// <summary>
    /// Like GetAllActions, but also sets index to 0 so that playback starts at the first init.
    /// </summary>
    public void GetAllInits(string para)
    {
        allinits.Clear();
        string[] temps = para.Split('=');
        foreach (string temp in temps)
        {
            allinits.Add(temp);
        }
        index = 0;
    }


}
