/*
 * Runs a battle screen: it builds unit objects from a serialized setup string, then plays back a
 * queue of serialized actions, at most one per frame. Each action can move turn-bar markers,
 * change HP bars, buffs, CP and skill cooldowns. OnEnable clears the previous battle, calls Init
 * with SGManager's setup string, and then fills zdactionList through GetActionList from SGManager
 * (replay or pvp) or from ZhandouMapManager's delayed actions. Update drains the queue through
 * ParseActionList while isParsing is false. An "end" action sets isover, and one second later
 * Update passes the result to the pvp, replay or map flow. When the queue is empty in a live
 * battle, the acting unit's skill panel opens, or in auto mode an execute command is sent at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ZhandouManager : MonoBehaviour {

	/// <summary>
	/// Singleton reference, assigned in Awake. Several methods below also go through it instead of
	/// through this.
	/// </summary>
	public static ZhandouManager _instance;
	/// <summary>
	/// Dialogue frames are indexed in the same order as currenTeam.teammateUids, because ShowDia
	/// picks a frame by the sender's index there.
	/// </summary>
	public List<ZhandouDiaFrame> zhandoudias = new List<ZhandouDiaFrame>();
	/// <summary>
	/// Countdown start time, converted from Unix seconds to local time by SetJishiTime.
	/// </summary>
	public DateTime jishitime;
	/// <summary>
	/// Local clock minus server clock, from CalChazhi. UpdateShengyuTime subtracts it so the
	/// countdown follows server time.
	/// </summary>
	public TimeSpan chazhi;
	public GameObject wjcontainer;
	public GameObject pref;
	public GameObject ePref;
	public GameObject atzero;
	public GameObject atnodePref;
	/// <summary>
	/// Screen slots indexed by poscode - 1. For example, poscode 3 uses poslist[2].
	/// </summary>
	public List<GameObject> poslist = new List<GameObject>();
	/// <summary>
	/// Action queue. ParseActionList always handles and removes element 0.
	/// </summary>
	public List<ZhandouAction> zdactionList = new List<ZhandouAction>();
	public List<ZhandouWujiangManager> wujiangs = new List<ZhandouWujiangManager>();
	/// <summary>
	/// Viewer's team code, taken from the setup string. In pvp and pvpzd it decides which side
	/// counts as friendly.
	/// </summary>
	public int teamcode;
	/// <summary>
	/// Battle kind from the setup string. The code compares it with "pvp", "pvpzd", "pve", "tve"
	/// and "over".
	/// </summary>
	public string zhandoutype;
	/// <summary>
	/// Starts as 0 because Init prepends "0_" to the setup string. UpdateCP later overwrites it for
	/// the viewer's side.
	/// </summary>
	public int cpower;
	public List<ZhandouSkillClick> skilclicks = new List<ZhandouSkillClick>();

	public UILabel skill1;
	public UILabel skill1cd;
	public UILabel skill2;
	public UILabel skill2cd;
	public UILabel skill3;
	public UILabel skill3cd;
	public UILabel skillsp;
	public UILabel skillspcd;
	public UILabel skilldesc;
	public UILabel skilldescneedcp;
	public UILabel wujiangnamelabel;
	public UILabel cp;
	public UISprite skilldescframe;
	public UISprite wujianginfoframe;
	/// <summary>
	/// Unit whose turn it is. UpdateCP sets it from each action's aposcode, and the empty-queue
	/// branch of ParseActionList reads it.
	/// </summary>
	public ZhandouWujiangManager nwj;
	public ZhandouSkill nowskill;
	/// <summary>
	/// Units currently highlighted as selectable targets. ClearTarget un-highlights them and
	/// empties the list.
	/// </summary>
	public List<ZhandouWujiangManager> targetlist = new List<ZhandouWujiangManager>();

	public UILabel booshp;
	public UISlider booshpslider;
	public GameObject booshpG;
	public GameObject enemeyinfoDesc;

	/// <summary>
	/// While true, Update does not take the next action. Some action types clear it at once; others
	/// leave it set until something else clears it.
	/// </summary>
	public bool isParsing = false;
	public float pTimer;
	public float pTime = 1;
	/// <summary>
	/// When set by NoAnimparse, Update clears isParsing after pTime seconds have built up in
	/// pTimer.
	/// </summary>
	public bool isNoAnimPasre = false;
	/// <summary>
	/// Set by the "end" action. Update waits until oTimer reaches one second before showing or
	/// passing on the result.
	/// </summary>
	public bool isover = false;
	public float oTimer = 0;
	/// <summary>
	/// When set, Update shows the countdown and, after more than 0.5 s, sends WaitExcuting once and
	/// clears the flag.
	/// </summary>
	public bool isWaitExcuting = false;
	public float waitExcutingTimer = 0;
    public UILabel sytime;
    public bool isjishiing = false;

    public GameObject taopaotip;
    public GameObject wintip;
    public UILabel taopaol;
    public UILabel winl;
    /// <summary>
    /// Set after replay results are shown, so that the next left click closes the battle view.
    /// </summary>
    public bool ishuifangover = false;
    public GameObject chetuibtn;

    /// <summary>
    /// Allows the player turn to start once when the queue empties. GetActionList sets it only for
    /// live, non-pvp battles.
    /// </summary>
    public bool isCanExcute = false;
    /// <summary>
    /// Holds the "end" action so that Update can read its result fields after the one-second delay.
    /// </summary>
    public ZhandouAction zaa;
    public GameObject zidongbtn;
    public GameObject quxiaozidongbtn;

    public UILabel hitspdl;
    public bool iszidong=false;

	void Awake()
	{
        _instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Closes a finished replay on any left click: hides both result tips, clears the replay
        // flag and switches back to the game view.
        if (Input.GetMouseButtonDown(0) &&ishuifangover)
        {
            ishuifangover = false;
            taopaotip.SetActive(false);
            wintip.SetActive(false);
            SGManager._instance.ishuifang = false;
            SGManager._instance.zhandou.SetActive(false);
            SGManager._instance.sggame.SetActive(true);
        }
        // The countdown text only shows for team play while isjishiing is set. Otherwise it is
        // blanked.
        if (isWaitExcuting)
        {
            if (SGManager._instance.currenTeam != null)
            {
                if (isjishiing)
                {
                    UpdateShengyuTime();
                }
                else
                {
                    sytime.text = string.Empty;
                }
            }
           
            waitExcutingTimer += Time.deltaTime;
            if (waitExcutingTimer > 0.5f)
            {
                waitExcutingTimer = 0;
                WaitExcuting();
                isWaitExcuting = false;
            }
          
        }
        
		// At most one action is started per frame. While parsing, this method can only release the
		// no-animation timer; other releases happen elsewhere.
		if(!isParsing)
		{
			ParseActionList();
		}
		else
		{
			if(isNoAnimPasre)
			{
				// For example, with pTime 1 at 60 frames per second, isParsing is cleared after
				// about 60 frames.
				pTimer += Time.deltaTime;
				if(pTimer>pTime)
				{
					pTimer = 0;
					isNoAnimPasre = false;
					isParsing = false;
				}
			}
		}
       

		if(isover)
		{
			oTimer += Time.deltaTime;
			if(oTimer >= 1)
			{
				oTimer = 0;
				isover = false;
				if(SGManager._instance.ishuifang)
                {
                    // For the end action, bposanddmgandres holds '_'-separated fields. The first
                    // is the winner's name and the optional second is a name shown in the taopao
                    // tip. For example, "A_B" shows both tips; "A" alone leaves def empty and
                    // skips the taopao tip.
                    string[] a=zaa.bposanddmgandres.Split('_');

                    string vic=a[0];
                    string def=string.Empty;
                    if(a.Length>1)
                    {
                         def=a[1];
                    }
                    
                    if(def!=string.Empty)
                    {
                        taopaotip.SetActive(true);
                        taopaol.text=def+"逃跑了!";
                    }

                    // Replays of pvp battles show no win tip, only the optional taopao tip.
                    if(zhandoutype!="pvp")
                    {
                        wintip.SetActive(true);
                        winl.text=vic+"胜利了!";
                    }
                    
                    ishuifangover=true;
                }else
                {
                    // Live pvp: status "vic" means team 1 won, anything else means team 2. The
                    // loop keeps the name of the last matching unit in wujiangs.
                    if(zhandoutype=="pvp")
                    {
                        string winname=string.Empty;
                        int winteamcode=0;
                        if(zaa.status=="vic")
                        {
                            
                            foreach(var wj in wujiangs)
                            {
                                if(wj.teamcode==1)
                                {
                                    winname=wj.zdwj.name;
                                    winteamcode=wj.teamcode;
                                }
                            }
                        }else
                        {
                            foreach(var wj in wujiangs)
                            {
                                if(wj.teamcode==2)
                                {
                                    winname=wj.zdwj.name;
                                    winteamcode=wj.teamcode;
                                }
                            }
                        }

                          

                        SGManager._instance.zhandou.SetActive(false);
			            SGManager._instance.sggame.SetActive(true);
                        PvpTeamManager._instance.currenzhanbao.UpdateShow(winname,winteamcode);

                        // Moves on to the next recorded fight if there is one. For example, with 3
                        // entries in allinits, index 0 and 1 advance to the next fight, and index
                        // 2 calls FightOver.
                        Pvpteam pt=SGManager._instance.currentPvpteam;
                        if(pt.index<(pt.allinits.Count-1))
                        {
                            pt.index++;  
                            PvpTeamManager._instance.iswillfight=true;
                             PvpTeamManager._instance.AddZB(SGManager._instance.currentPvpteam.allinits[SGManager._instance.currentPvpteam.index],SGManager._instance.currentPvpteam.allactions[SGManager._instance.currentPvpteam.index]);
                        }else
                        {
                             PvpTeamManager._instance.FightOver();
                        }

                       
                        
                        
                    }else
                    {
                        // A "mapovervic" end marks the map as won before ZhandouOver runs.
                        if(zaa.at=="mapovervic")
                        {
                            ZhandouMapManager._instance.mapoverstr="vic";
                        }

                        SGManager._instance.ZhandouOver();

                        ZhandouMapManager._instance.vicordef = zaa.status;
                        if (ZhandouMapManager._instance.vicordef == "vic")
                        {

                            ZhandouMapManager._instance.ZhandouOverDia();

                             // After a win that is not a map end, a team member who is not the
                             // leader is put into the waiting state for the next team fight.
                             if (zaa.at !="mapovervic" && SGManager._instance.currenTeam != null && SGManager._instance.currenTeam.teamleaderUid != SGManager._instance.id)
                            {
                                ZhandouMapManager._instance.isteamwaitfighting = true;
                            }
                           
                        }
                        else
                        {
                            // Defeat sets the map result to "def" and queues and plays a dialogue
                            // line.
                            ZhandouMapManager._instance.mapoverstr = "def";
                            ZhandouMapManager._instance.SetDialogue(":全军溃败");
                            ZhandouMapManager._instance.ParseDialogue();

                        }

                        // skname carries '|'-separated messages. Each one is added to the map
                        // message list, and an empty skname adds nothing.
                        if (zaa.skname != string.Empty)
                        {
                            string[] msgs = zaa.skname.Split('|');
                            foreach (string msg in msgs)
                            {
                                ZhandouMapManager._instance.AddMsg(msg, "r", 1, 1);
                            }
                        }
                    }
                   

                    
                }
			}
		}
	}

	void OnEnable()
	{
        enemeyinfoDesc.SetActive(false);

        // The speed label follows zonghitspd: 0.5 shows the first label text, any other value
        // shows the second. ChangeSpd uses the same pairing.
        if(SGManager._instance.zonghitspd==0.5f)
        {
            hitspdl.text="正常";
        }else
        {
            hitspdl.text="倍速";
        }

        if (SGManager._instance.iszidong)
        {
            zidongbtn.SetActive(false);
            quxiaozidongbtn.SetActive(true);
        }
        else
        {
            zidongbtn.SetActive(true);
            quxiaozidongbtn.SetActive(false);
        }

        wintip.SetActive(false);
        taopaotip.SetActive(false);

        
        // The countdown label exists only in team play, meaning currenTeam is non-null.
        if (SGManager._instance.currenTeam == null)
        {
            sytime.gameObject.SetActive(false);
        }else
        {
            sytime.gameObject.SetActive(true);
        }
       

        foreach(var item in zhandoudias)
        {
            item.gameObject.SetActive(false);

        }
            isjishiing=false;
		// Children are destroyed from the last index down. Destroy in Unity is deferred to the end
		// of the frame, so the loop does not disturb the indices it visits.
		for(int i=atzero.transform.childCount-1;i>=0;i--)
		{
			Destroy(atzero.transform.GetChild(i).gameObject);
		}

		for(int i=wjcontainer.transform.childCount-1;i>=0;i--)
		{
			Destroy(wjcontainer.transform.GetChild(i).gameObject);
		}
		
		// The queue and unit list are emptied before Init rebuilds the units, and isParsing is
		// reset so that Update starts parsing the new battle.
		zdactionList.Clear();
		wujiangs.Clear();
		
		isParsing = false;

		// Init must run before GetActionList, because GetActionList reads zhandoutype and the
		// queued actions look up units by poscode.
		Init (SGManager._instance.zhandoustr);
        Debug.Log(SGManager._instance.GetDaojuNumByName("教学"));
        Debug.Log(SGManager._instance.ishuifang);
		// Replays and pvp play SGManager.zhandouactions with the retreat button and boss bar
		// hidden. Map battles play the map's delayed action string and then clear it so it is not
		// replayed. In map battles the retreat button shows only when the "教学" item count is
		// non-zero.
		if(SGManager._instance.ishuifang)
        { 
            chetuibtn.SetActive(false);
            booshpG.SetActive(false);
			GetActionList (SGManager._instance.zhandouactions);
		}else
        {
            if (zhandoutype == "pvp")
            {
                chetuibtn.SetActive(false);
                booshpG.SetActive(false);
                GetActionList(SGManager._instance.zhandouactions);
            }
            else
            {
                Debug.Log(SGManager._instance.GetDaojuNumByName("教学"));
                if (SGManager._instance.GetDaojuNumByName("教学") == 0)
                {
                   
                    chetuibtn.SetActive(false);
                    
                }else
                {
                    chetuibtn.SetActive(true);
                }
                booshpG.SetActive(true);
                GetActionList(ZhandouMapManager._instance.delayaction);
                ZhandouMapManager._instance.delayaction = string.Empty;
                ZhandouMapManager._instance.diastatus = string.Empty;
            }
			
		}
	}
    //处理对话

    public void ShowDia(Message m)
    {
        Debug.Log(m.content);
        
        // Finds the sender's index in teammateUids and fills the dialogue frame with the same
        // index. This needs currenTeam to be non-null and needs at least as many frames as
        // teammates.
        for (int j = 0; j < SGManager._instance.currenTeam.teammateUids.Length; j++)
        {
            if (m.fromUserId == SGManager._instance.currenTeam.teammateUids[j])
            {
                _instance.zhandoudias[j].Init(new Friend(m));
                _instance.zhandoudias[j].ShowDia(m.content);

            }
        }
        
              
    }


    public void UpdateShengyuTime()
    {
        // Server-aligned now is local now minus chazhi. Elapsed seconds are truncated and
        // subtracted from 40. For example, 12.7 s elapsed gives 12 and shows "28". There is no
        // lower bound, so after 40 s the value goes negative.
        DateTime ch = DateTime.Now.Subtract(chazhi);

        double jiaquzhi = (ch - jishitime).TotalSeconds;

        int jg=(int)jiaquzhi;

        sytime.text = (40 - jg) + "";
    }


    public void SetJishiTime(string jishitimechuo)
    {
        // Unix seconds times 10,000,000 gives DateTime ticks of 100 ns each. For example, "60"
        // becomes 600,000,000 ticks, which is 60 s after the local-time epoch.
        long ja = long.Parse(jishitimechuo) * 10000000;

        DateTime dt= TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        jishitime=dt.Add(new TimeSpan(ja)); 



    }

    public void CalChazhi(string bztimechuo)
    {
        long bz = long.Parse(bztimechuo) * 10000000;

        DateTime bztime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).Add(new TimeSpan(bz));

        // Positive when the local clock is ahead of the server timestamp, negative when it is
        // behind.
        chazhi = DateTime.Now.Subtract(bztime);


    }

    



    public void WaitExcuting()
    {
        // Sends the "teamwaitexcuting" command with an empty payload through SGGameManager.
        SGGameManager._instance.SetAction2000("teamwaitexcuting", string.Empty); 
    }

	public void GetActionList(string s)
	{
		// Actions are separated by '$', and each piece is parsed by the ZhandouAction constructor
		// in order. The new actions are appended after anything already queued.
		string[] ss0 = s.Split('$');
		foreach(string ss01 in ss0)
		{
			Debug.Log(ss01);
			zdactionList.Add(new ZhandouAction(ss01));
		}

        // Only live, non-pvp battles let the player act once the queue drains. Replays and pvp
        // simply play to the end.
        if (!SGManager._instance.ishuifang && zhandoutype!="pvp")
        {
            isCanExcute = true;
        }
	}
	
	public void Init(string ss)
	{
		Debug.Log(ss);
        // Prepending "0_" fixes field 0 as "0" for cpower, so field 1 is the team code and field 2
        // the type. For example, "2_pve_x_y_u1_u2" splits to [0, 2, pve, x, y, u1, u2]. Units
        // start at index 3 for pvp and at index 5 otherwise, so fields 3 and 4 are skipped there.
        string pp="0_" + ss;
		string[] sss = pp.Split ('_');
		teamcode = int.Parse (sss [1]);
		cpower = int.Parse (sss [0]);
		zhandoutype = sss [2];
        Debug.Log(zhandoutype);
		Debug.Log (pp);


		// Runs after cpower is parsed, so the CP label starts at 0.
		InitUI ();



        // In pvp, units on the viewer's team use pref with a blue marker and the other side uses
        // ePref with a red marker. A viewer on team 2 sees the sides mirrored.
        if (zhandoutype == "pvp")
        {
            for (int i = 3; i < sss.Length; i++)
            {
                ZhandouWujiang zw = new ZhandouWujiang(sss[i]);

                GameObject go = null;
                // Each unit gets a turn-bar marker under atzero, labeled with the unit's name. Its
                // position later drives buffpos.
                GameObject atnodeGO = NGUITools.AddChild(atzero, atnodePref);

                atnodeGO.transform.GetChild(0).GetComponent<UILabel>().text = zw.name;


                if (teamcode == 1)
                {
                    if (zw.teamcode == 1)
                    {
                        go = NGUITools.AddChild(wjcontainer, pref);
                        atnodeGO.GetComponent<UISprite>().color = new Color(0.4f, 0.85f, 1f, 1f);

                    }
                    else
                    {
                        go = NGUITools.AddChild(wjcontainer, ePref);
                        atnodeGO.GetComponent<UISprite>().color = new Color(1f, 0.55f, 0.55f, 1f);
                    }
                    ZhandouWujiangManager zdm = go.GetComponent<ZhandouWujiangManager>();
                    zdm.pos = poslist[zw.poscode - 1];
                    zdm.poscode = zw.poscode;
                    zdm.teamcode = zw.teamcode;

                    zdm.zdwj = zw;
                    zdm.Init();


                    zdm.atnode = atnodeGO;
                    // buffpos starts at the marker's current position until UpdateAt moves it
                    // along the bar.
                    zdm.buffpos = zdm.atnode.transform.position;
                    zdm.istongbubuffatnod = true;

                    wujiangs.Add(zdm);

                    // Units that arrive already dead are put into the dead state after Init.
                    if (zw.status == "dead")
                    {
                        zdm.Dead();
                    }

                }
                else
                {
                    if (zw.teamcode == 2)
                    {
                        go = NGUITools.AddChild(wjcontainer, pref);
                        atnodeGO.GetComponent<UISprite>().color = new Color(0.4f, 0.85f, 1f, 1f);

                    }
                    else
                    {
                        go = NGUITools.AddChild(wjcontainer, ePref);
                        atnodeGO.GetComponent<UISprite>().color = new Color(1f, 0.55f, 0.55f, 1f);
                    }
                    ZhandouWujiangManager zdm = go.GetComponent<ZhandouWujiangManager>();

                    // Mirrored slots for team-2 viewers: poscode 1 takes poslist[5] and poscode 6
                    // takes poslist[0]. Other poscodes leave pos unassigned here.
                    if (zw.poscode == 1)
                    {
                        zdm.pos = poslist[zw.poscode - 1 + 5];
                    }
                    else if (zw.poscode == 6)
                    {
                        zdm.pos = poslist[zw.poscode - 1 - 5];
                    }

                    zdm.poscode = zw.poscode;
                    zdm.teamcode = zw.teamcode;

                    zdm.zdwj = zw;
                    zdm.Init();


                    zdm.atnode = atnodeGO;
                    zdm.buffpos = zdm.atnode.transform.position;
                    zdm.istongbubuffatnod = true;


                    wujiangs.Add(zdm);

                    if (zw.status == "dead")
                    {
                        zdm.Dead();
                    }

                }




            }
        }else
        {
		// In pve and tve, teamcode below 10 is friendly and 10 or above is the enemy. In pvpzd,
		// team 1 is friendly. Any other type builds no units.
		for(int i = 5;i<sss.Length;i++)
		{
			ZhandouWujiang zw = new ZhandouWujiang(sss[i]);
            if (zhandoutype == "pve" || zhandoutype=="tve")
            {
                GameObject go = null;
                GameObject atnodeGO = NGUITools.AddChild(atzero, atnodePref);

                atnodeGO.transform.GetChild(0).GetComponent<UILabel>().text = zw.name;

                if (zw.teamcode < 10)
                {
                    go = NGUITools.AddChild(wjcontainer, pref);
                    atnodeGO.GetComponent<UISprite>().color = new Color(0.4f, 0.85f, 1f, 1f);

                }
                else
                {
                    go = NGUITools.AddChild(wjcontainer, ePref);
                    atnodeGO.GetComponent<UISprite>().color = new Color(1f, 0.55f, 0.55f, 1f);
                }
                ZhandouWujiangManager zdm = go.GetComponent<ZhandouWujiangManager>();
                zdm.pos = poslist[zw.poscode - 1];
                zdm.poscode = zw.poscode;
                zdm.teamcode = zw.teamcode;

                zdm.zdwj = zw;
                zdm.Init();


                zdm.atnode = atnodeGO;
                zdm.buffpos = zdm.atnode.transform.position;
                zdm.istongbubuffatnod = true;

                wujiangs.Add(zdm);

                if (zw.status == "dead")
                {
                    zdm.Dead();
                }

            }else if(zhandoutype=="pvpzd")
            {
                
                GameObject go = null;
                GameObject atnodeGO = NGUITools.AddChild(atzero, atnodePref);

                atnodeGO.transform.GetChild(0).GetComponent<UILabel>().text = zw.name;


                if (zw.teamcode == 1)
                {
                    
                        go = NGUITools.AddChild(wjcontainer, pref);
                        atnodeGO.GetComponent<UISprite>().color = new Color(0.4f, 0.85f, 1f, 1f);
                    

                }else
                {
                    go = NGUITools.AddChild(wjcontainer, ePref);
                    atnodeGO.GetComponent<UISprite>().color = new Color(1f, 0.55f, 0.55f, 1f);
                }
                ZhandouWujiangManager zdm = go.GetComponent<ZhandouWujiangManager>();

                zdm.pos = poslist[zw.poscode - 1];

               
                zdm.poscode = zw.poscode;
                zdm.teamcode = zw.teamcode;

                zdm.zdwj = zw;
                zdm.Init();


                zdm.atnode = atnodeGO;
                zdm.buffpos = zdm.atnode.transform.position;
                zdm.istongbubuffatnod = true;


                wujiangs.Add(zdm);

                if (zw.status == "dead")
                {
                    zdm.Dead();
                }

            }
            
		}
        }
	}

	/// <summary>
	/// Returns the first unit with the given poscode, or null if none matches. The callers in this
	/// class use the result directly, so action strings are expected to name positions that exist.
	/// </summary>
	public ZhandouWujiangManager GetZDWJMByPoscode(int posc)
	{
		foreach(ZhandouWujiangManager zm in wujiangs)
		{
			if(zm.poscode==posc)
			{
				return zm;
			}
		}
		return null;
	}

    /// <summary>
    /// Same lookup as GetZDWJMByPoscode but returns the unit's turn-bar marker, or null.
    /// </summary>
    public GameObject GetatnodMByPoscode(int posc)
    {
        foreach (ZhandouWujiangManager zm in wujiangs)
        {
            if (zm.poscode == posc)
            {
                return zm.atnode;
            }
        }
        return null;
    }

	/// <summary>
	/// Counts living teammates of zw, excluding zw itself by reference. A unit with any status
	/// other than "normal" is not counted.
	/// </summary>
	public int GetFriendsNum(ZhandouWujiang zw)
	{
		int re = 0;
		foreach(ZhandouWujiangManager zm in wujiangs)
		{
			if(zm.zdwj.IsTeamMate(zw)&&zm.zdwj.status=="normal"&&zm.zdwj!=zw)
			{
				re++;
			}
		}
		return re;
	}
	//zhihui
	public int GetZhihui(ZhandouWujiang zw,string zhtype)
	{
		// Returns the highest dmg among living teammates, zw included, whose skill2 or skillsp has
		// smalltype equal to zhtype or "strdefspdcrt". For example, teammates with matching dmg 10
		// and 25 give 25. No match gives 0.
		int max = 0;
		foreach(ZhandouWujiangManager zm in wujiangs)
		{
			if(zm.zdwj.IsTeamMate(zw)&&zm.zdwj.status=="normal")
			{
                if (zm.zdwj.skill2.smalltype == zhtype || zm.zdwj.skill2.smalltype == "strdefspdcrt")
				{
                    if (zm.zdwj.skill2.dmg > max)
					{
                        max = zm.zdwj.skill2.dmg;
					}
				}
                if (zm.zdwj.skillsp.smalltype == zhtype || zm.zdwj.skillsp.smalltype == "strdefspdcrt")
                {
                    if (zm.zdwj.skillsp.dmg > max)
                    {
                        max = zm.zdwj.skillsp.dmg;
                    }
                }
			}
		}
		return max ;
	}
	//zhihui
	public int GetEnemyZhihui(ZhandouWujiang zw,string sn)
	{
		// Highest skillsp dmg among living units not on zw's team whose special skill is named sn.
		// Returns 0 if none.
		int max = 0;
		foreach(ZhandouWujiangManager zm in wujiangs)
		{
			if(!zm.zdwj.IsTeamMate(zw)&&zm.zdwj.status=="normal")
			{
				if(zm.zdwj.skillsp.skillname==sn)
				{
					if(zm.zdwj.skillsp.dmg>max)
					{
						max = zm.zdwj.skillsp.dmg;
					}
				}
			}
		}
		return max ;
	}

	public void UpdateAt(ZhandouAction za)
	{
		// at holds '|'-separated "poscode+value" pairs. Value divided by 1,000,000 is the bar
		// fraction, and the marker target sits 0.93 units along x from atzero at full. For
		// example, "3+500000" gives t = 0.5 and an offset of 0.465.
		string[] ss = za.at.Split('|');
		for(int i = 0;i<ss.Length;i++)
		{
			string[] ss0 = ss[i].Split('+');
			float t = int.Parse(ss0[1])/1000000f;
			ZhandouWujiangManager zw = GetZDWJMByPoscode(int.Parse(ss0[0]));
			zw.zdwj.atbar = int.Parse(ss0[1]);
			zw.buffpos = atzero.transform.position + new Vector3(t*0.93f,0,0);
		}
	}

	public void UpdateBuffs(ZhandouAction za)
	{
		// status is '_'-separated: fields 0 and 1 are the CP and cooldowns read by UpdateCP, and
		// each field from index 2 describes one unit, starting with its poscode before '|'.
		string[] ss = za.status.Split ('_');

		// Every unit's buffs are cleared first, so a unit not listed in this action ends up with
		// no buffs.
		foreach(ZhandouWujiangManager zm in wujiangs)
		{
			zm.zdwj.buffs.Clear();
		}

		if (ss.Length > 2) {
						for (int i = 2; i < ss.Length; i++) {
								string[] ss0 = ss [i].Split ('|');
								ZhandouWujiangManager zw = GetZDWJMByPoscode (int.Parse (ss0 [0]));
								zw.UpdateBuffs (ss [i]);
						}
				}
	}

    public void ShuaxinbossHp(ZhandouAction za)
    {
        // Same "poscode+maxnow+hp+max" entries as ShuaxinHp. Only the entry for poscode 6 is
        // shown, and only while the boss slider is active. For example, hp 300 of 1200 shows
        // "300/1200" and 0.25.
        string[] ss= za.bposanddmgandres.Split('|');
        foreach(string sss in ss)
        {
            string[] sss0 = sss.Split('+');
            int q = int.Parse(sss0[1]);
            int to = int.Parse(sss0[2]);
            int om = int.Parse(sss0[3]);
            float percnt = (float)to / om;


            if (_instance.booshpslider.gameObject.activeInHierarchy && int.Parse(sss0[0])==6)
            {
                _instance.booshp.text=to + "/" + om + "";
               
                _instance.booshpslider.value =  percnt;
            }
        }
    }

	public void ShuaxinHp(ZhandouAction za)
	{
		// Each '|' entry is "poscode+q+to+om". Both the current maximum q and the hp to are shown
		// as fractions of om. For example, q 800, to 400, om 1000 set the max slider to 0.8 and
		// the hp slider to 0.4.
		string[] ss= za.bposanddmgandres.Split('|');
		foreach(string sss in ss)
		{
			string[] sss0 = sss.Split('+');
			ZhandouWujiangManager zw = GetZDWJMByPoscode(int.Parse(sss0[0]));
			int q = int.Parse(sss0[1]);
			int to = int.Parse(sss0[2]);
			int om = int.Parse(sss0[3]);
			float percnt1= (float)q/om;
			float percnt= (float)to/om;

            zw.zdwj.hpmaxnow = q;
            
            zw.hpvalue=percnt;
			zw.hpmaxSlider.value = percnt1;
            zw.hpSlider.value = percnt;

           
		}
	}

	public void UpdateCP(ZhandouAction za)
	{
		// status field 0 is CP and field 1 holds four '|'-separated cooldowns for skill1, skill2,
		// skill3 and skillsp.
		string[] ss = za.status.Split('_');
		ZhandouWujiangManager z = GetZDWJMByPoscode(za.aposcode);
		string[] ss0 = ss[1].Split('|');
		// Enemies (teamcode 10 or above) are checked first, so in pve and tve an enemy's CP goes
		// to the unit and never to the shared cpower and label.
		if(z.teamcode>=10)//他人的不用动  敌方
		{
			z.zdwj.cp = int.Parse(ss[0]);
			z.zdwj.skill1.nowcd = int.Parse(ss0[0]);
			z.zdwj.skill2.nowcd = int.Parse(ss0[1]);
			z.zdwj.skill3.nowcd = int.Parse(ss0[2]);
			z.zdwj.skillsp.nowcd = int.Parse(ss0[3]);
			z.UpdateCP();
		}
		else if(zhandoutype=="pve" || zhandoutype=="tve")
		{
				cpower = int.Parse(ss[0]);
				cp.text=cpower+"";
				z.zdwj.skill1.nowcd = int.Parse(ss0[0]);
				z.zdwj.skill2.nowcd = int.Parse(ss0[1]);
				z.zdwj.skill3.nowcd = int.Parse(ss0[2]);
				z.zdwj.skillsp.nowcd = int.Parse(ss0[3]);
				z.UpdateCP();
		}
		else if(z.teamcode==teamcode)
		{
			cpower = int.Parse(ss[0]);
			cp.text=cpower+"";
			z.zdwj.skill1.nowcd = int.Parse(ss0[0]);
			z.zdwj.skill2.nowcd = int.Parse(ss0[1]);
			z.zdwj.skill3.nowcd = int.Parse(ss0[2]);
			z.zdwj.skillsp.nowcd = int.Parse(ss0[3]);
			z.UpdateCP();
		}else//不是自己的队伍
		{
			z.zdwj.skill1.nowcd = int.Parse(ss0[0]);
			z.zdwj.skill2.nowcd = int.Parse(ss0[1]);
			z.zdwj.skill3.nowcd = int.Parse(ss0[2]);
			z.zdwj.skillsp.nowcd = int.Parse(ss0[3]);
			z.UpdateCP();
		}
		// The acting unit becomes nwj whatever the branch. The empty-queue turn logic relies on
		// this.
		nwj = z;
		wujiangnamelabel.text = nwj.zdwj.name;
	}

	//解析
	public void ParseActionList()
	{
		// Handles the front action. Types that clear isParsing here let the next action start on
		// the next frame. Damage and skill types leave it true, so the queue stalls until it is
		// cleared, for example by the NoAnimparse timer in Update.
		if(zdactionList.Count>0)
		{
            Debug.Log(zdactionList.Count);
			isParsing = true;
			ZhandouAction za = zdactionList[0];

			// Order matters here: UpdateCP sets nwj and cooldowns before UpdateBuffs applies the
			// new buff state.
			if(za.type == "atbefore")
			{
				ZhandouWujiangManager zw = GetZDWJMByPoscode(za.aposcode);
				zw.ParseZDAction(za);
				UpdateAt(za);
				UpdateCP(za);
                UpdateBuffs(za);
				isParsing = false;		
			}
			else if(za.type=="atafter")
			{
				UpdateAt(za);
                UpdateBuffs(za);
				isParsing = false;	
			}else if(za.type=="gamestart")
			{
				string[] ss = za.bposanddmgandres.Split('|');
				foreach(string s in ss)
				{
					// Empty entries, such as the one after a trailing '|', are skipped. Each other
					// entry is "poscode+tip" and plays that unit's skill tip.
					if(s!=string.Empty)
					{
						string[] ss0 = s.Split('+');
						ZhandouWujiangManager z = GetZDWJMByPoscode(int.Parse(ss0[0]));
						z.SkillTipAnim(ss0[1]);
					}

				}
				
				isParsing = false;

			}else if(za.type=="ddmg1duan"||za.type=="admg1duan" 
			         ||za.type=="ddmg3duan0"||za.type=="ddmg3duan01"||za.type=="ddmg3duan012"
			         ||za.type=="admg3duan0"||za.type=="admg3duan01"||za.type=="admg3duan012"
			         ||za.type=="ddmg2duan0"||za.type=="ddmg2duan01"||za.type=="ddmg2duan012")
			{
                
				ZhandouWujiangManager zw = GetZDWJMByPoscode(za.aposcode);
				zw.ParseZDAction(za);
				UpdateCP(za);
			}else if(za.type=="fuhuodanti"||za.type=="huifudanti"
			         ||za.type=="latiaonormal"||za.type=="chaofengaoe"
			         ||za.type=="shuimianaoe"||za.type=="dunaoe"||za.type=="buff"
			         ||za.type=="actionnow"||za.type=="fuhuoaoe"||za.type=="huifuaoe"
			         ||za.type=="dehp")
			{
				ZhandouWujiangManager zw = GetZDWJMByPoscode(za.aposcode);
				zw.ParseZDAction(za);
				UpdateCP(za);
                UpdateBuffs(za);
			}else if(za.type=="bebuff")
			{
				ZhandouWujiangManager zw = GetZDWJMByPoscode(za.aposcode);
				zw.ParseZDAction(za);
				UpdateCP(za);
			}else if(za.type=="end"){
                isover = true;
                zaa = za;
			}else if(za.type=="shuaxinhp")
			{
				ShuaxinHp(za);
				isParsing = false;
			}else if(za.type=="shuaxinbosshp")
			{
                // The boss bar is not updated in pvp battles, where it is hidden anyway.
                if (zhandoutype != "pvp")
                {
                    ShuaxinbossHp(za);
                }
				isParsing = false;
			}

			// The action is removed only after its handler runs.
			zdactionList.Remove(zdactionList[0]);
		}else{
            // An empty queue starts the player turn once, because isCanExcute is cleared
            // immediately. In team play the panel opens only on the viewer's team turn, and
            // WaitExcuting is sent either way. Solo play always opens the panel.
            if (zhandoutype != "over" && isCanExcute)// if(释放完了且是我的回合)
            {
                _instance.isCanExcute = false;
                Debug.Log(string.Concat(nwj.teamcode,"...",teamcode));
                
                if (SGManager._instance.currenTeam != null)
                {
                    if (nwj.teamcode == teamcode)
                    {
                        UpdateZhandouUI();
                        if (SGManager._instance.iszidong)
                        {
                            // In auto mode, poscode followed by ",,," is sent as the execute
                            // command, and the selection and panel are hidden right away.
                            SGGameManager._instance.SetAction2000("sendexcute", _instance.nwj.poscode + ",,,");
                            _instance.ClearTarget();
                            _instance.wujianginfoframe.alpha = 0;
                            _instance.nwj.isActioning = false;
                            _instance.nwj.sprite2.alpha = 0;
                        }
                        WaitExcuting();

                    }
                    else
                    {
                        WaitExcuting();
                    }
                }
                else
                {
                    UpdateZhandouUI();
                    if (SGManager._instance.iszidong)
                    {
                        SGGameManager._instance.SetAction2000("sendexcute", _instance.nwj.poscode + ",,,");
                        _instance.ClearTarget();
                        _instance.wujianginfoframe.alpha = 0;
                        _instance.nwj.isActioning = false;
                        _instance.nwj.sprite2.alpha = 0;
                    }
                }
            }
		}
	}

	public void SetZidong()
	{
        // If a turn is waiting for input, switching auto on or off first sends the execute command
        // for the current unit. Only then is the flag toggled and the matching button shown.
        if (nwj.isActioning)
        {
            SGGameManager._instance.SetAction2000("sendexcute", _instance.nwj.poscode + ",,,");
            _instance.ClearTarget();
            _instance.wujianginfoframe.alpha = 0;
            _instance.nwj.isActioning = false;
            _instance.nwj.sprite2.alpha = 0;
          
        }
        if (SGManager._instance.iszidong)
        {
            SGManager._instance.iszidong = false;
            zidongbtn.SetActive(true);
            quxiaozidongbtn.SetActive(false);
        }
        else
        {
            SGManager._instance.iszidong = true;
            zidongbtn.SetActive(false);
            quxiaozidongbtn.SetActive(true);

        }
	}
    public void ChangeSpd()
    {
        // The label text holds the state: the first label switches zonghitspd to 1 and the second
        // label, anything else switches to 0.5 and the first label.
        if (hitspdl.text == "正常")
        {
            
            SGManager._instance.zonghitspd=1;

            hitspdl.text = "倍速";
          
        }
        else
        {
            SGManager._instance.zonghitspd = 0.5f;
            hitspdl.text = "正常";
            
        }
    }


	/// <summary>
	/// Asks Update to clear isParsing after f seconds, 1 by default, to move past an action that
	/// has no animation to wait for.
	/// </summary>
	public void NoAnimparse(float f=1)
	{
		
		isNoAnimPasre = true;
		pTime = f;
	}

	/// <summary>
	/// Hides the unit panel and shows the current cpower.
	/// </summary>
	public void InitUI()
	{
		wujianginfoframe.alpha = 0;
		cp.text = cpower + "";
	}

	public void UpdateZhandouUI()
	{ 
		wujianginfoframe.alpha = 1;
		wujiangnamelabel.text = nwj.zdwj.name;
		skill1.text = nwj.zdwj.skill1.skillname;
		// A skill is cooling while nowcd is below needcd. The number shown is needcd minus nowcd,
		// or it is hidden when nowcd is negative, and the name turns black. For example, needcd 3
		// with nowcd 1 shows "2". When ready, the name is white.
		if (nwj.zdwj.skill1.nowcd < nwj.zdwj.skill1.needcd) {
						if (nwj.zdwj.skill1.nowcd < 0) {
								skill1cd.gameObject.SetActive(false);
						} else {
								skill1cd.gameObject.SetActive(true);
								skill1cd.text = (nwj.zdwj.skill1.needcd - nwj.zdwj.skill1.nowcd) + "";
						}
						skill1.color = new Color (0, 0, 0);
				} else {
						skill1cd.gameObject.SetActive(false);
						skill1.color = new Color (1, 1, 1);
				}

        // skill2 and skillsp with an empty name show the "未解锁" label. Their cooldown label and
        // colour keep whatever state they had before.
        if (nwj.zdwj.skill2.skillname == string.Empty)
        {
            skill2.text = "未解锁";
        }else
        {
            skill2.text = nwj.zdwj.skill2.skillname;
		    if (nwj.zdwj.skill2.nowcd < nwj.zdwj.skill2.needcd) {
						    if (nwj.zdwj.skill2.nowcd < 0) {
								    skill2cd.gameObject.SetActive(false);
						    } else {
								    skill2cd.gameObject.SetActive(true);
								    skill2cd.text = (nwj.zdwj.skill2.needcd - nwj.zdwj.skill2.nowcd) + "";
						    }
						    skill2.color = new Color (0, 0, 0);
				    } else {
						    skill2cd.gameObject.SetActive(false);
						    skill2.color = new Color (1, 1, 1);
				    }
        }
			skill3.text = nwj.zdwj.skill3.skillname;
			if (nwj.zdwj.skill3.nowcd < nwj.zdwj.skill3.needcd) {
						if (nwj.zdwj.skill3.nowcd < 0) {
								skill3cd.gameObject.SetActive(false);
						} else {
								skill3cd.gameObject.SetActive(true);
								skill3cd.text = (nwj.zdwj.skill3.needcd - nwj.zdwj.skill3.nowcd) + "";
						}
						skill3.color = new Color (0, 0, 0);
				} else {
						skill3cd.gameObject.SetActive(false);
						skill3.color = new Color (1, 1, 1);
				}
        if (nwj.zdwj.skillsp.skillname == string.Empty)
        {
            skillsp.text = "未解锁";
        }else
        {
            skillsp.text = nwj.zdwj.skillsp.skillname;
		    if (nwj.zdwj.skillsp.nowcd < nwj.zdwj.skillsp.needcd) {
						    if (nwj.zdwj.skillsp.nowcd < 0) {
								    skillspcd.gameObject.SetActive(false);
						    } else {
								    skillspcd.gameObject.SetActive(true);
								    skillspcd.text = (nwj.zdwj.skillsp.needcd - nwj.zdwj.skillsp.nowcd) + "";
						    }
						    skillsp.color = new Color (0, 0, 0);
				    } else {
						    skillspcd.gameObject.SetActive(false);
						    skillsp.color = new Color (1, 1, 1);
				    }
        }
			// Every turn starts with skill1 selected: its description and CP cost are shown, its
			// button is pressed, and targets are built for it.
			skilldesc.text = nwj.zdwj.skill1.desc;
			skilldescneedcp.text = nwj.zdwj.skill1.needcp+"";
			nowskill = nwj.zdwj.skill1;
			skilclicks [0].OnPress (true);
			UpdateSkillClick ();

			nwj.isActioning = true;
	}

	/// <summary>
	/// True if any unit on nwj's team has status "dead".
	/// </summary>
	public bool HasTeamMateDead()
	{
		bool re = false;
		foreach(ZhandouWujiangManager zm in wujiangs)
		{
			if(zm.teamcode==nwj.teamcode&&zm.zdwj.status=="dead")
			{
				re = true;
			}
		}
		return re;
	}

	public void UpdateSkillClick()
	{
		// Damage and control skills target living enemies, "fuhuo" targets dead allies, and
		// support types target living allies. In pve and tve, enemy means teamcode 10 or above; in
		// other battle kinds it means any teamcode other than the viewer's. Any other skill type
		// leaves the previous target list as it is.
		if(nowskill.type == "dantidmg"||nowskill.type == "aoedmg"
		   ||nowskill.type == "chaofeng"||nowskill.type =="shuimian")
		{
			ClearTarget ();
			foreach(ZhandouWujiangManager zm in wujiangs)
			{
                if (zhandoutype == "pve" || zhandoutype=="tve")
                {
					if (zm.teamcode >= 10 && zm.zdwj.status != "dead") {
								targetlist.Add (zm);
								zm.OpenCanSelect (string.Empty);
						}
				}else{
					if(zm.teamcode!=teamcode && zm.zdwj.status!="dead")
					{
						targetlist.Add(zm);
						zm.OpenCanSelect(string.Empty);
					}
				}
			}
		}else if(nowskill.type=="fuhuo")
		{
			ClearTarget();
			foreach(ZhandouWujiangManager zm in wujiangs)
			{
                if (zhandoutype == "pve" || zhandoutype=="tve")
                {
					if (zm.teamcode < 10 && zm.zdwj.status == "dead") {
								targetlist.Add (zm);
								zm.OpenCanSelect ("fuhuo");
						}
				}else
                {
					if(zm.teamcode==teamcode && zm.zdwj.status=="dead")
					{
						targetlist.Add(zm);
						zm.OpenCanSelect("fuhuo");
					}
				}
			}
		}else if(nowskill.type=="huifu" || nowskill.type=="latiao" || nowskill.type=="dun"||
		         nowskill.type=="buff"|| nowskill.type=="actionnow"|| nowskill.type=="dehp")
		{
			ClearTarget();
			foreach(ZhandouWujiangManager zm in wujiangs)
			{
				if (zhandoutype == "pve" || zhandoutype=="tve") {
									if (zm.teamcode < 10 && zm.zdwj.status != "dead") {
										targetlist.Add (zm);
										zm.OpenCanSelect ("huifu");
									}
				}else
                {
					if(zm.teamcode==teamcode && zm.zdwj.status!="dead")
					{
						targetlist.Add(zm);
						zm.OpenCanSelect("huifu");
					}
				}
			}
		}
	}

	public void ClearTarget()
	{
		foreach(ZhandouWujiangManager zm in targetlist)
		{
			// Dead units are closed in "fuhuo" mode, matching how UpdateSkillClick opened them.
			if(zm.zdwj.status == "dead")
			{
				zm.CloseCanSelect("fuhuo");
			}else
			{
				zm.CloseCanSelect(string.Empty);
			}
		}
		targetlist.Clear ();
	}

	public void Chetui()
	{
		// Retreat is ignored while a friend interaction is active or the enemy info panel is open.
		if(FriendsManager._instance.IsFriendInterActive())
		{
			return;
		}

        if (enemeyinfoDesc.activeInHierarchy)
        {
            return;
        }

		SGManager._instance.Chetui ();
	}
	
	/// <summary>
	/// Opens the enemy info panel for the unit at poscode 6. Nothing happens while a friend
	/// interaction is active or the panel is already showing.
	/// </summary>
	public void EnemyInfo()
	{
		if(FriendsManager._instance.IsFriendInterActive())
		{
			return;
		}

        if (enemeyinfoDesc.activeInHierarchy)
        {
            return;
        }

        enemeyinfoDesc.SetActive(true);

        EnemyInfoDescManager._instance.UpdateShow(GetZDWJMByPoscode(6).zdwj);

	}



}
