/*
 * Central singleton that holds the logged-in player's data and runs shared UI flows. Login data
 * arrives as delimited strings, with '|' between records and '_', '=' or ',' inside them.
 * GetMyWujiangs and the Add, Remove and Change helpers parse these strings into lists, which the
 * lookup, sort and grading methods then read. Update polls each frame to advance batched list
 * loading, resend the oldest pending purchase receipt while the game panel is idle, and handle the
 * disconnect tip. Other screens reach this object through the static _instance set in Awake, and
 * many methods also read MyWujiangsManager._instance.selectedWJ.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SGManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently woken instance. The static helpers GetNowTime and
    /// GetDateTime read timesp through it, so an SGManager must have woken before they are called.
    /// </summary>
    public static SGManager _instance;

    public UILabel tofontl;

    /// <summary>
    /// Update changes this value only while it is 5 or below and leaves anything above 5 alone, so
    /// the default of 10 means idle.
    /// </summary>
    [HideInInspector]
    public float dingxiangTimer = 10;

    /// <summary>
    /// Purchase receipts still waiting for confirmation, oldest first. UpdateReceiptList copies
    /// them to PlayerPrefs after every add or remove, and InitTransactionList reloads them.
    /// </summary>
    [HideInInspector]
    public List<string> transactionreceiptList = new List<string>();

    /// <summary>
    /// Unity runs Awake before any Start, so the singleton and the two text tables loaded here are
    /// ready before other components start.
    /// </summary>
    void Awake()
    {
        _instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // For a text asset, ToString yields the text content, which GetSkillinfoByName later
        // splits into lines. If the asset is missing, Load returns null and this line throws.
        skillinfo = Resources.Load("sgskillinfo").ToString();
        enemywujianginfo = Resources.Load("sgenemyinfo").ToString();
        Application.targetFrameRate = 120;
    }

    // Use this for initialization
    void Start () {

        // Twenty names. Start maps each name to its zero-based position in jhtypeDic, and
        // GetJianghunTypeNum feeds that position into the jianghun sort weight.
        jianghuntypeinfo = "应龙,白虎,青龙,朱雀,玄武,伏羲,女娲,神农,祝融,盘古,贪狼,伏龙,雏凤,幼麟,冢虎,麒麟,七杀,破军,共工,蚩尤";

        // Experience needed per level, read at index lv-1: level 1 needs 180, level 2 needs 240,
        // and level 40 holds a sentinel too large to reach. GetExpByLevel reads it.
        expinfo = "180,240,420,630,1040,1440,2160,2790,3900,4800,6380,7580,9720,11280,14040,15990,19460,21840,26100,28950,34080,37440,43520,47430,54540,59040,67260,72390,81800,87600,98280,104790,116820,124080,137540,151920,167250,183560,200880,99999999";

        peiyangexpinfo = "";

        // Records are separated by '|' and each holds three '_' fields. The loop in Start keys
        // jianghuninfos by the first field and stores the other two rejoined with '_', which
        // Get2jiantao and Get4jiantao later split again.
        jianghuninfo = "";
        jianghuninfo += "应龙_暴击15%_暴击时有40%几率造成目标兵力上限10%的伤害，此伤害不超过自身攻击的120%";
        jianghuninfo += "|白虎_攻击加成15%_目标生命低于30%时造成伤害提升50%";
        jianghuninfo += "|青龙_攻击加成15%_受到伤害有35%几率反击";
        jianghuninfo += "|伏羲_兵力加成15%_受到伤害有30%几率反弹100%伤害";
        jianghuninfo += "|祝融_防御加成15%_造成伤害有20%几率睡眠敌人一回合";
        jianghuninfo += "|盘古_暴击15%_对当前兵力大于70%的目标伤害提升40%";
        jianghuninfo += "|玄武_兵力加成15%_受到伤害减免30%";
        jianghuninfo += "|贪狼_攻击加成15%_回复造成伤害15%的兵力";
        jianghuninfo += "|朱雀_谋略抵抗15%_造成伤害有25%几率让目标随机受到减益";
        jianghuninfo += "|伏龙_防御加成15%_行动前有50%几率提升2点谋略";
        jianghuninfo += "|雏凤_兵力加成15%_每次被暴击会为自己附加最大兵力10%的护盾为每个友军分别有30%几率附加";
        jianghuninfo += "|幼麟_谋略命中15%_战斗开始时谋略提升3";
        jianghuninfo += "|冢虎_攻击加成15%_行动后20%几率再次行动";
        jianghuninfo += "|麒麟_暴击15%_50%几率无视目标45%的防御";
        jianghuninfo += "|七杀_暴击15%_每损失1%的兵力伤害提升千分之四";
        jianghuninfo += "|破军_防御加成15%_攻击时20%几率让目标被击退30%行动条有增益的目标几率额外提升10%";
        jianghuninfo += "|神农_兵力加成15%_治疗效果提升20%";
        jianghuninfo += "|女娲_谋略命中15%_战斗开始时为友军全体附加兵力10%的护盾";
        jianghuninfo += "|共工_兵力加成15%_造成伤害有8%几率眩晕目标一回合";
        jianghuninfo += "|蚩尤_防御加成15%_造成伤害有15%几率反间敌人一回合";

        needjlinfo = "20,20,20,20,20,30,20,100,50,50,100,100,200,150,200,50,250,100,50,50,100,100,200,150,200,50,250,100,50,50,100";

        // Dictionary.Add throws on a repeated key, so every name in jianghuntypeinfo must be
        // unique. Start must also run only once, or the second pass would throw on the first name.
        string[] typearr = jianghuntypeinfo.Split(',');
        for (int i = 0; i < typearr.Length;i++ )
        {
            jhtypeDic.Add(typearr[i], i);
        }

        string[] jianghuninfos2 = jianghuninfo.Split('|');
        foreach (string si in jianghuninfos2)
        {
            // Each record needs at least three '_' fields, or sis[2] throws. Any fields after the
            // third are dropped.
            string[] sis = si.Split('_');
            jianghuninfos.Add(sis[0], sis[1]+"_"+sis[2]);
        }

	}
	
	// Update is called once per frame
	void Update () {

        // A value of 1 or below climbs by four times the frame time, so from 0 it passes 1 after
        // about 0.25 s. On the next frame the value is at most 5, so it snaps to 10 and stops
        // moving.
        if (dingxiangTimer <= 1)
        {
            dingxiangTimer += Time.deltaTime * 4;
        }
        else if (dingxiangTimer <= 5)
        {
            dingxiangTimer = 10;
        }

        // Batched loading: while isjiazai is set, every 0.5 s of game time builds the next batch
        // through Luxijiazai2 until that method clears the flag. The timer resets to 0 rather than
        // subtracting 0.5, so one long frame still yields only one batch.
        if (isjiazai)
        {
            jiazaiTimer += Time.deltaTime;
            if (jiazaiTimer > 0.5f)
            {
                jiazaiTimer = 0;
                jiazaiIndex++;
                Luxijiazai2();
            }
        }

        // While the disconnect tip is visible, any left click or tap reloads scene 0 through
        // BackMain.
        if (DiaoxianTip.activeInHierarchy)
        {
            if (Input.GetMouseButtonDown(0))
            {
                BackMain();
            }
        }
        // The oldest receipt is resent on every frame in which the game panel is active and
        // SGGameManager reports no send in progress. It stays at index 0 until RemoveReceiptList
        // drops it, so the same receipt is retried until then.
        if (transactionreceiptList.Count > 0)
        {
            if (sggame.activeInHierarchy)
            {
                if (SGGameManager._instance.isSending == false)
                {
                    CheckReceiptList();
                }
            }
        }
        // The flag is cleared before Diaoxian runs, so the tip is activated on a single frame no
        // matter how long the flag stayed set.
        if (isdiaoxian)
        {
            isdiaoxian = false;
            Diaoxian();
        }

    }
    [HideInInspector]
    public string url = "203.0.113.10:9001";

    /// <summary>
    /// Any code may set this flag to request the disconnect tip, and Update handles it on its next
    /// frame.
    /// </summary>
    public bool isdiaoxian = false;

    /// <summary>
    /// First part of the stage key that GetCurrentGuanqiaInfo builds.
    /// </summary>
    [HideInInspector]
    public string zhandoutype = string.Empty;
    /// <summary>
    /// Story part of the current stage. GetCurrentGuanqiaInfo and GetZhangjieIndex read it together
    /// with zhangjienow.
    /// </summary>
    [HideInInspector]
    public int piannow = 1;
    [HideInInspector]
    public int zhangjienow = 1;
    [HideInInspector]
    public int pianIndex = 1;
    [HideInInspector]
    public int zhangjieIndex = 2;
    [HideInInspector]
    public string targetid = string.Empty;
    public GameObject startgame;
    public GameObject register;
    public GameObject sggame;
    public GameObject mywujiangs;
    public string id;
    public GameObject wujianginfodesc;
    public GameObject jianghuninfodesc;

    [HideInInspector]
    public List<Wujiang> wujiangs = new List<Wujiang>();
    [HideInInspector]
    public List<Jianghun> jianghuns = new List<Jianghun>();
    [HideInInspector]
    public List<MapDaoju> daojus = new List<MapDaoju>();
    [HideInInspector]
    public Userziyuan userziyuan = new Userziyuan();
    [HideInInspector]
    public Userzhudi userzhudi = new Userzhudi();
    [HideInInspector]
    public UserFriends userfriends = new UserFriends();
    [HideInInspector]
    public List<Task> tasks = new List<Task>();
    [HideInInspector]
    public List<Achieve> achieves = new List<Achieve>();
    [HideInInspector]
    public List<MailInfo> mails = new List<MailInfo>();
    [HideInInspector]
    public Userzhudirank uzdrk = new Userzhudirank();
    [HideInInspector]
    public List<Wujiang> zhaomulist = new List<Wujiang>();
    [HideInInspector]
    public List<string> dianjianglist = new List<string>();
    [HideInInspector]
    public string needjlinfo = string.Empty;
    [HideInInspector]
    public string enemywujianginfo = string.Empty;
    [HideInInspector]
    public string skillinfo = string.Empty;
    [HideInInspector]
    public string jianghuntypeinfo = string.Empty;
    [HideInInspector]
    public string peiyangexpinfo = string.Empty;
    [HideInInspector]
    public Dictionary<string, int> jhtypeDic = new Dictionary<string, int>();
    [HideInInspector]
    public string expinfo = string.Empty;
    [HideInInspector]
    public string jianghuninfo = string.Empty;
    [HideInInspector]
    public Dictionary<string, string> jianghuninfos = new Dictionary<string, string>();
    [HideInInspector]
    public Dictionary<string, string> guanqialvchanchuinfo = new Dictionary<string, string>();
    [HideInInspector]
    public string jianghunzhenglitype = string.Empty;
    [HideInInspector]
    public List<KachiInfo> kachiinfo = new List<KachiInfo>();
    [HideInInspector]
    public List<Huodonginfo> huodonginfo = new List<Huodonginfo>();
    [HideInInspector]
    public List<WujiangInfoSkill> wujiangskillinfo = new List<WujiangInfoSkill>();

    public float zonghitspd = 0.5f;

    /// <summary>
    /// Batch size used by Luxijiazai and Luxijiazai2. At the default of 40, batch k covers list
    /// indices k*40 through k*40+39.
    /// </summary>
    public int perjiazaiNum = 40;

    /// <summary>
    /// Linear scan that returns the first entry with a matching wujiangid, or null when none
    /// matches.
    /// </summary>
    public WujiangInfoSkill GetWujiangskillInfoByWujiangid(int wujiangid)
    {
        foreach (WujiangInfoSkill wis in wujiangskillinfo)
        {
            if (wis.wujiangid == wujiangid)
            {
                return wis;
            }
        }
        return null;
    }

    /// <summary>
    /// Precondition: transactionreceiptList is not empty, because index 0 is read, and Update only
    /// calls this method then. It sends the oldest receipt with the checktimeoutdingdan action and
    /// shows FriendsManager's checkInter object.
    /// </summary>
    public void CheckReceiptList()
    {
        SGGameManager._instance.SetAction2000("checktimeoutdingdan", transactionreceiptList[0]);
        FriendsManager._instance.checkInter.SetActive(true);
    }

    /// <summary>
    /// Appends the receipt at the end, so it is checked after every older one, and rewrites the
    /// stored copy at once.
    /// </summary>
    public void AddReceiptList(string s)
    {
        transactionreceiptList.Add(s);
        UpdateReceiptList();
    }

    /// <summary>
    /// Drops the oldest receipt and rewrites the stored copy. It throws if the list is empty.
    /// Remove(list[0]) deletes the first equal string, which is that same index-0 entry.
    /// </summary>
    public void RemoveReceiptList()
    {
        transactionreceiptList.Remove(transactionreceiptList[0]);
        UpdateReceiptList();
    }

    /// <summary>
    /// Joins the receipts with '|' under the receiptlist key: [a, b] is stored as "a|b", and an
    /// empty list stores an empty string. A receipt that itself contains '|' comes back from
    /// InitTransactionList as two entries.
    /// </summary>
    public void UpdateReceiptList()
    {
        string s = string.Empty;
        foreach (string ss in transactionreceiptList)
        {
            if (s == string.Empty)
            {
                s = ss;
            }
            else
            {
                s = s + "|" + ss;
            }
        }
        PlayerPrefs.SetString("receiptlist", s);
    }

    /// <summary>
    /// Rebuilds the pending list from PlayerPrefs, reversing UpdateReceiptList. A missing key reads
    /// as an empty string and leaves the list empty. Any receipts already held in memory are
    /// discarded first.
    /// </summary>
    public void InitTransactionList()
    {
        transactionreceiptList.Clear();
        string s = PlayerPrefs.GetString("receiptlist");
        if (s != string.Empty)
        {
            string[] sarr = s.Split('|');
            foreach (string ss in sarr)
            {
                transactionreceiptList.Add(ss);
            }
        }
    }

    /// <summary>
    /// Looks up the drop info for the current stage with the key "type,pian,chapter": zhandoutype
    /// t, piannow 2 and zhangjienow 3 give "t,2,3". When the key is missing, TryGetValue sets s to
    /// null, so callers get null rather than an empty string.
    /// </summary>
    public string GetCurrentGuanqiaInfo()
    {
        string s = string.Empty;
        guanqialvchanchuinfo.TryGetValue(zhandoutype + "," + piannow + "," + zhangjienow, out s);
        return s;
    }

    /// <summary>
    /// Returns the first task whose name matches, or null when none does.
    /// </summary>
    public Task GetTask(string n)
    {
        foreach (Task t in tasks)
        {
            if (t.name == n)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first achievement with this numeric id, or null when none matches.
    /// </summary>
    public Achieve GetAchieve(int id)
    {
        foreach (Achieve t in achieves)
        {
            if (t.id == id)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the count of the first item named name, or 0 when the player holds none, so a
    /// missing item and a zero count look the same. GetSLevel passes this count as the level
    /// argument of GetZhuanjingNumByProNameAndLv.
    /// </summary>
    public int GetDaojuNumByName(string name)
    {
        foreach (MapDaoju mp in daojus)
        {
            if (mp.name == name)
            {
                return mp.num;
            }
        }
        return 0;
    }

    /// <summary>
    /// True when at least one owned wujiang has a non-empty zhenying and a skillsp whose second '='
    /// field is "4", as in "x=4". A non-empty skillsp without any '=' throws on index 1.
    /// </summary>
    public bool CanEnterjiyi()
    {
        foreach (Wujiang wj in wujiangs)
        {
            if (wj.zhenying != string.Empty && wj.skillsp != string.Empty && wj.skillsp.Split('=')[1] == "4")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces zhaomulist from a single string. With isjh the records are split on '_' and built
    /// with the two-argument Wujiang constructor; otherwise they are split on '|'. Unlike
    /// WujiangAdds, this method does not skip empty segments.
    /// </summary>
    public void UpdateZhaomulist(string p, bool isjh = false)
    {
        zhaomulist.Clear();
        if (isjh)
        {
            string[] pa = p.Split('_');
            foreach (string s in pa)
            {
                zhaomulist.Add(new Wujiang(s,true));
            }
        }
        else
        {
            string[] pa = p.Split('|');
            foreach (string s in pa)
            {
                zhaomulist.Add(new Wujiang(s));
            }
        }
    }

    /// <summary>
    /// Returns the first shard whose name matches, searched in userziyuan.suipians, or null.
    /// </summary>
    public Suipian GetSuipianByName(string name)
    {
        foreach (Suipian sp in userziyuan.suipians)
        {
            if (sp.name == name)
            {
                return sp;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the numeric wujiangid rendered as text, so "7" finds id 7 but "07" does not.
    /// </summary>
    public Suipian GetSuipianById(string id)
    {
        foreach (Suipian sp in userziyuan.suipians)
        {
            if (sp.wujiangid.ToString() == id)
            {
                return sp;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by display name. HasThisWujiang checks the numeric wujiangid instead, and
    /// GetWujiangById checks the per-instance id.
    /// </summary>
    public bool IsHasThisWujiang(string n)
    {
        foreach (Wujiang wj in wujiangs)
        {
            if (wj.name == n)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks up by the per-instance id string, the same key that WujiangRemove and WujiangChange
    /// use.
    /// </summary>
    public Wujiang GetWujiangById(string id)
    {
        foreach (Wujiang wj in wujiangs)
        {
            if (wj.id == id)
            {
                return wj;
            }
        }
        return null;
    }

    public Wujiang GetWujiangByWjId(string id)
    {
        foreach (Wujiang wj in wujiangs)
        {
            if (wj.wujiangid.ToString() == id)
            {
                return wj;
            }
        }
        return null;
    }

    public Jianghun GetJianghunById(string id)
    {
        foreach (Jianghun wj in jianghuns)
        {
            if (wj.id == id)
            {
                return wj;
            }
        }
        return null;
    }

    /// <summary>
    /// Parses '|'-separated records and appends each as a new Jianghun. Empty input and empty
    /// segments, such as the one after a trailing '|', are skipped. No duplicate check is made, so
    /// an id already present ends up in the list twice.
    /// </summary>
    public void JianghunAdds(string jhsinfo)
    {
        if (jhsinfo != string.Empty)
        {
            string[] jhss = jhsinfo.Split('|');
            foreach (string s in jhss)
            {
                if (s != string.Empty)
                {
                    JianghunAdd(new Jianghun(s));
                }
            }
        }
    }

    /// <summary>
    /// Removes each '|'-separated id. JianghunRemove ignores ids it cannot find.
    /// </summary>
    public void JianghunRemoves(string jhids)
    {
        if (jhids != string.Empty)
        {
            string[] jhss = jhids.Split('|');
            foreach (string s in jhss)
            {
                if (s != string.Empty)
                {
                    JianghunRemove(s);
                }
            }
        }
    }

    public void JianghunAdd(Jianghun jh)
    {
        jianghuns.Add(jh);
    }

    /// <summary>
    /// Removes only the first jianghun with this id.
    /// </summary>
    public void JianghunRemove(string jhid)
    {
        Jianghun wj = GetJianghunById(jhid);
        if (wj != null)
        {
            jianghuns.Remove(wj);
        }
    }

    /// <summary>
    /// Replacement is remove-then-append, so the updated entry moves to the end of jianghuns. If
    /// the id was absent, the entry is simply added.
    /// </summary>
    public void JianghunChange(Jianghun jh)
    {
        JianghunRemove(jh.id);
        JianghunAdd(jh);
    }

    /// <summary>
    /// Applies JianghunChange to each non-empty '|' record, parsing each one into a fresh Jianghun
    /// first.
    /// </summary>
    public void JianghunChanges(string jhcginfos)
    {
        if (jhcginfos != string.Empty)
        {
            string[] jhss = jhcginfos.Split('|');
            foreach (string s in jhss)
            {
                if (s != string.Empty)
                {
                    JianghunChange(new Jianghun(s));
                }
            }
        }
    }

    /// <summary>
    /// Same parsing rules as JianghunAdds, applied to wujiangs: empty segments are skipped and
    /// duplicates are not checked.
    /// </summary>
    public void WujiangAdds(string wjsinfo)
    {
        if (wjsinfo != string.Empty)
        {
            string[] wjss = wjsinfo.Split('|');
            foreach (string s in wjss)
            {
                if (s != string.Empty)
                {
                    WujiangAdd(new Wujiang(s));
                }
            }
        }
    }

    /// <summary>
    /// Removes each non-empty '|'-separated instance id from wujiangs; ids that are not found are
    /// ignored.
    /// </summary>
    public void WujiangRemoves(string wjids)
    {
        if (wjids != string.Empty)
        {
            string[] wjss = wjids.Split('|');
            foreach (string s in wjss)
            {
                if (s != string.Empty)
                {
                    WujiangRemove(s);
                }
            }
        }
    }

    public void WujiangAdd(Wujiang wj)
    {
        wujiangs.Add(wj);
    }

    public void WujiangRemove(string wjid)
    {
        Wujiang wj = GetWujiangById(wjid);
        if (wj != null)
        {
            wujiangs.Remove(wj);
        }
    }

    /// <summary>
    /// Like JianghunChange, the refreshed wujiang moves to the end of wujiangs.
    /// UpdateShowMywujiangs re-sorts the list before showing it.
    /// </summary>
    public void WujiangChange(Wujiang wj)
    {
        WujiangRemove(wj.id);
        WujiangAdd(wj);
    }

    public void WujiangChanges(string wjcginfos)
    {
        if (wjcginfos != string.Empty)
        {
            string[] wjss = wjcginfos.Split('|');
            foreach (string s in wjss)
            {
                if (s != string.Empty)
                {
                    WujiangChange(new Wujiang(s));
                }
            }
        }
    }

    //玩家登陆游戏获得所有的玩家数据
    public void GetMyWujiangs(string jhs, string wjs, string ziyuan, string map, string dj, string zhudi, string tks, string acs, string umail, string ufd)
    {
        // Each argument replaces its own part of the state only when it is non-empty. An empty
        // argument leaves the earlier value as it is, so a partial payload keeps older data. List
        // parts are cleared before they are refilled.
        if (ziyuan != string.Empty)
        {
            userziyuan = new Userziyuan(ziyuan);
        }

        if (jhs != string.Empty)
        {
            jianghuns.Clear();
            string[] jhss = jhs.Split('|');
            foreach (string s in jhss)
            {
                jianghuns.Add(new Jianghun(s));
            }
        }

        if (wjs != string.Empty)
        {
            wujiangs.Clear();
            string[] wjss = wjs.Split('|');
            foreach (string s in wjss)
            {
                wujiangs.Add(new Wujiang(s));
            }
        }

        if (map != string.Empty)
        {
            currentMap = new MapInfo(map);
        }

        if (dj != string.Empty)
        {
            daojus.Clear();
            string[] djs = dj.Split('|');
            foreach (string s in djs)
            {
                daojus.Add(new MapDaoju(s));
            }
        }

        if (zhudi != string.Empty)
        {
            userzhudi = new Userzhudi(zhudi);
        }

        if (tks != string.Empty)
        {
            tasks.Clear();
            string[] tkss = tks.Split('|');
            foreach (string s in tkss)
            {
                tasks.Add(new Task(s));
            }
        }

        if (acs != string.Empty)
        {
            achieves.Clear();
            string[] acss = acs.Split('|');
            foreach (string s in acss)
            {
                achieves.Add(new Achieve(s));
            }
        }

        // The first '|' segment of umail is skipped, and mails start from segment 1. A non-empty
        // umail with a single segment still clears mails and leaves it empty.
        if (umail != string.Empty)
        {
            mails.Clear();
            string[] umails = umail.Split('|');
            if (umails.Length > 1)
            {
                for (int i = 1; i < umails.Length; i++)
                {
                    mails.Add(new MailInfo(umails[i]));
                }
            }
        }

        if (ufd != string.Empty)
        {
            userfriends = new UserFriends(ufd);
        }
    }

    /// <summary>
    /// jianghuninfos stores the second and third record fields joined by '_'. This method returns
    /// the second field, and Get4jiantao returns the third. For an unknown key, TryGetValue sets s
    /// to null, which returns an empty string.
    /// </summary>
    public string Get2jiantao(string k)
    {
        string s = string.Empty;
        jianghuninfos.TryGetValue(k,out s);
        if (s == null || s == string.Empty)
        {
            return string.Empty;
        }
        return s.Split('_')[0];
    }

    public string Get4jiantao(string k)
    {
        string s = string.Empty;
        jianghuninfos.TryGetValue(k, out s);
        if (s == null || s == string.Empty)
        {
            return string.Empty;
        }
        return s.Split('_')[1];
    }

    /// <summary>
    /// Rarity filter shared by the list builders. Luxijiazai and Luxijiazai2 filter only on the
    /// four values SSR, SR, R and N. JiazaiWujiangsStart instead filters on any non-empty value by
    /// equality.
    /// </summary>
    public string currentur = string.Empty;
    public void UpdateSSR()
    {
        UpdateShowMywujiangs("SSR");
    }

    public void UpdateSR()
    {
        UpdateShowMywujiangs("SR");
    }

    public void UpdateR()
    {
        UpdateShowMywujiangs("R");
    }

    public void UpdateN()
    {
        UpdateShowMywujiangs("N");
    }
    /// <summary>
    /// True while more batches remain. Luxijiazai sets it, and Luxijiazai2 clears it after the
    /// final batch.
    /// </summary>
    [HideInInspector]
    public bool isjiazai = false;
    [HideInInspector]
    public GameObject jzGrid;
    [HideInInspector]
    public GameObject jzpref;
    [HideInInspector]
    public List<Wujiang> jzlist = new List<Wujiang>();
    /// <summary>
    /// Number of the batch most recently built; batch 0 is the one Luxijiazai builds at once.
    /// </summary>
    [HideInInspector]
    public int jiazaiIndex = 0;
    [HideInInspector]
    public float jiazaiTimer = 0;

    /// <summary>
    /// Builds batch jiazaiIndex of jzlist, from jiazaiIndex*perjiazaiNum up to the smaller of the
    /// next batch start and the list count. With 100 entries and 40 per batch, index 1 covers
    /// 40..79. Index 2 covers 80..99, and since 100 &lt; 120 it clears isjiazai. With exactly 80
    /// entries, index 2 builds nothing and then stops loading.
    /// </summary>
    public void Luxijiazai2()
    {
        int istart = jiazaiIndex * perjiazaiNum;
        int maxindex = jzlist.Count < (jiazaiIndex + 1) * perjiazaiNum ? jzlist.Count : (jiazaiIndex + 1) * perjiazaiNum;
        for (int i = istart; i < maxindex; i++)
        {
            if (currentur == "SSR")
            {
                if (jzlist[i].ur != "SSR")
                {
                    continue;
                }
            }
            if (currentur == "SR")
            {
                if (jzlist[i].ur != "SR")
                {
                    continue;
                }
            }
            if (currentur == "R")
            {
                if (jzlist[i].ur != "R")
                {
                    continue;
                }
            }
            if (currentur == "N")
            {
                if (jzlist[i].ur != "N")
                {
                    continue;
                }
            }

            // These checks run again against the current selectedWJ, which may differ from the one
            // used when Luxijiazai built jzlist.
            if (jztype == "shengji")
            {
                if (jzlist[i].zhenying != string.Empty)
                {
                    continue;
                }
                if (jzlist[i].name == "精英校尉")
                {
                    continue;
                }
                if (jzlist[i] == MyWujiangsManager._instance.selectedWJ)
                {
                    continue;
                }
            }
            if (jztype == "shengxing")
            {
                if (jzlist[i].zhenying != string.Empty)
                {
                    continue;
                }
                if (jzlist[i].name == "百炼校尉")
                {
                    continue;
                }
                if (jzlist[i] == MyWujiangsManager._instance.selectedWJ)
                {
                    continue;
                }
                if (jzlist[i] == MyWujiangsManager._instance.selectedWJ || jzlist[i].star != MyWujiangsManager._instance.selectedWJ.star)
                {
                    continue;
                }
            }

            // isSelect is reset on each entry shown, so a rebuilt list starts with nothing
            // selected.
            jzlist[i].isSelect = false;

            // When isjiazai is false, the method returns before adding the row and also skips the
            // grid reposition at the end.
            if (!isjiazai)
            {
                return;
            }
            GameObject obj = NGUITools.AddChild(jzGrid, jzpref);
            // Changes transform.position, so each new row is moved 10 world units down before the
            // grid lays it out again.
            obj.transform.position += new Vector3(0, -10, 0);
            obj.GetComponent<MyWujiangPref>().UpdateShow(jzlist[i]);

            // For jztype "chuzheng", the row component is also recorded in mwjps, the list passed
            // to Luxijiazai. That list must then not be null.
            if (jztype == "chuzheng")
            {
                mwjps.Add(obj.GetComponent<MyWujiangPref>());
            }
        }
        // The last-batch test uses the full count, not the number of rows added, so rows skipped
        // by the filters do not lengthen loading.
        if (jzlist.Count < (jiazaiIndex + 1) * perjiazaiNum)
        {
            isjiazai = false;
        }
        // repositionNow makes the NGUI UIGrid arrange its children again on its next update.
        jzGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    [HideInInspector]
    public string jztype = string.Empty;

    /// <summary>
    /// List passed in by the caller of Luxijiazai. It is appended to only for jztype chuzheng, so
    /// it may be null for other types.
    /// </summary>
    [HideInInspector]
    public List<MyWujiangPref> mwjps;

    /// <summary>
    /// Starts a batched build into grid gri. It filters list by jzt into a new list, destroys the
    /// grid's current children, stores the grid, prefab and list for Luxijiazai2, and builds batch
    /// 0 at once. Update then calls Luxijiazai2 every 0.5 s for the following batches.
    /// </summary>
    public void Luxijiazai(GameObject gri, GameObject pre, List<Wujiang> list, string jzt, List<MyWujiangPref> mwjp = null)
    {
        mwjps = mwjp;
        jztype = jzt;
        List<Wujiang> wjl = new List<Wujiang>();
        if(jztype == "shengji")
        {
            foreach (Wujiang wj in list)
            {
                if (wj.zhenying != string.Empty)
                {
                    continue;
                }

                if (wj.name == "精英校尉")
                {
                    continue;
                }

                if (wj == MyWujiangsManager._instance.selectedWJ)
                {
                    continue;
                }

                wjl.Add(wj);
            }
        }
        else if (jztype == "shengxing")
        {
            foreach (Wujiang wj in list)
            {
                if (wj.zhenying != string.Empty)
                {
                    continue;
                }

                if (wj.name == "百炼校尉")
                {
                    continue;
                }

                if (wj == MyWujiangsManager._instance.selectedWJ)
                {
                    continue;
                }

                if (wj == MyWujiangsManager._instance.selectedWJ || wj.star != MyWujiangsManager._instance.selectedWJ.star)
                {
                    continue;
                }

                wjl.Add(wj);
            }
        }
        else if (jztype == "mywujiangs")
        {
            foreach (Wujiang wj in list)
            {
                if (currentur == "SSR")
                {
                    if (wj.ur != "SSR")
                    {
                        continue;
                    }
                }
                if (currentur == "SR")
                {
                    if (wj.ur != "SR")
                    {
                        continue;
                    }
                }
                if (currentur == "R")
                {
                    if (wj.ur != "R")
                    {
                        continue;
                    }
                }
                if (currentur == "N")
                {
                    if (wj.ur != "N")
                    {
                        continue;
                    }
                }
                wjl.Add(wj);
            }
        }

        // Loading is switched off while the old rows are destroyed and switched on again
        // afterwards. The timer is zeroed so batch 1 arrives 0.5 s after this call.
        jiazaiIndex = 0;
        isjiazai = false;
        jiazaiTimer = 0;
        // Unity defers Destroy to the end of the frame, so the old children still exist while the
        // new ones are added below. The loop walks from the last child to the first.
        for (int i = gri.transform.childCount-1; i >= 0; i--)
        {
            UnityEngine.GameObject.Destroy(gri.transform.GetChild(i).gameObject);
        }
        isjiazai = true;
        jzGrid = gri;
        jzpref = pre;
        jzlist = wjl;
        // Batch 0 covers index 0 up to min(count, perjiazaiNum): 25 entries give 0..24 and 100
        // give 0..39. A list shorter than one batch still leaves isjiazai set. The first
        // Luxijiazai2 call, 0.5 s later, adds nothing and then clears it.
        int maxnum = wjl.Count < (jiazaiIndex + 1) * perjiazaiNum ? wjl.Count : (jiazaiIndex + 1) * perjiazaiNum;
        for (int ii = jiazaiIndex * perjiazaiNum; ii < maxnum; ii++)
        {
            if (currentur == "SSR")
            {
                if (wjl[ii].ur != "SSR")
                {
                    continue;
                }
            }
            if (currentur == "SR")
            {
                if (wjl[ii].ur != "SR")
                {
                    continue;
                }
            }
            if (currentur == "R")
            {
                if (wjl[ii].ur != "R")
                {
                    continue;
                }
            }
            if (currentur == "N")
            {
                if (wjl[ii].ur != "N")
                {
                    continue;
                }
            }
            wjl[ii].isSelect = false;
            GameObject obj = NGUITools.AddChild(gri, pre);
            obj.GetComponent<MyWujiangPref>().UpdateShow(wjl[ii]);
            if (jztype == "chuzheng")
            {
                mwjps.Add(obj.GetComponent<MyWujiangPref>());
            }
        }
        gri.GetComponent<UIGrid>().repositionNow = true;
    }

    [HideInInspector]
    public int testinex = 0;
    /// <summary>
    /// Each call renders the unlimitedGrid of mywujiangsGrid at index testinex and then advances
    /// it, so successive calls step one item further. This method never resets testinex.
    /// </summary>
    public void MyGridMove()
    {
        mywujiangsGrid.GetComponent<unlimitedGrid>().renderItemByIndex(testinex);
        testinex++;
    }

    /// <summary>
    /// Runs immediately: it calls renderItemByLastIndex on gd's unlimitedGrid.
    /// </summary>
    public void DelayExcuteAction(GameObject gd)
    {
        gd.GetComponent<unlimitedGrid>().renderItemByLastIndex();
    }

    /// <summary>
    /// Rebuilds mywujiangslist from wujiangs according to tp and resets isSelect on every wujiang
    /// it visits. It then resets the unlimitedGrid with Init and hands over to JiazaiWujiangs. Any
    /// tp without its own branch keeps every wujiang.
    /// </summary>
    public void JiazaiWujiangsStart(GameObject gd, List<Wujiang> list, string tp)
    {
        if (tp == "mywujiangs")
        {
            mywujiangslist.Clear();
            foreach (Wujiang wj in wujiangs)
            {
                wj.isSelect = false;
                if (currentur != string.Empty)
                {
                    if (currentur == wj.ur)
                    {
                        mywujiangslist.Add(wj);
                    }
                }
                else
                {
                    mywujiangslist.Add(wj);
                }

            }
        }
        else if (tp == "shengji")
        {
            mywujiangslist.Clear();
            foreach (Wujiang wj in wujiangs)
            {
                wj.isSelect = false;
                if (wj.zhenying != string.Empty)
                {
                    continue;
                }

                if (wj.name == "精英校尉")
                {
                    continue;
                }

                if (wj == MyWujiangsManager._instance.selectedWJ)
                {
                    continue;
                }

                mywujiangslist.Add(wj);
            }
        }
        else if (tp == "shengxing")
        {
            mywujiangslist.Clear();
            foreach (Wujiang wj in wujiangs)
            {
                wj.isSelect = false;
                if (wj.zhenying != string.Empty)
                {
                    continue;
                }

                if (wj.name == "百炼校尉")
                {
                    continue;
                }

                // selectedWJ must be set here, because its star is read for every candidate and
                // only wujiangs with that exact star remain.
                if (wj == MyWujiangsManager._instance.selectedWJ || wj.star != MyWujiangsManager._instance.selectedWJ.star)
                {
                    continue;
                }

                mywujiangslist.Add(wj);
            }
        }
        else if (tp == "pvpbp")
        {
            mywujiangslist.Clear();
            foreach (Wujiang wj in wujiangs)
            {
                wj.isSelect = false;
                // Keeps only the wujiangs that PvpTeamManager reports as pickable, checked by
                // instance id.
                if (PvpTeamManager._instance.IsCanpick(wj.id) == false)
                {
                    continue;
                }

                mywujiangslist.Add(wj);
            }
        }
        else
        {
            mywujiangslist.Clear();
            foreach (Wujiang wj in wujiangs)
            {
                wj.isSelect = false;
                mywujiangslist.Add(wj);
            }
        }


        gd.GetComponent<unlimitedGrid>().Init();
        JiazaiWujiangs(gd, mywujiangslist, tp);
    }

    /// <summary>
    /// The render callback is assigned only when none is set, so a grid first wired to another
    /// callback keeps that callback. itemCount is 32 for mywujiangs and 24 otherwise. creatItem and
    /// initData(list.Count) then prepare the grid before the first render. The three wujiang-list
    /// types start rendering from the last index; all others start from index 0.
    /// </summary>
    public void JiazaiWujiangs(GameObject gd, List<Wujiang> list, string tp)
    {
        if (gd.GetComponent<unlimitedGrid>().renderItem == null)
        {
            gd.GetComponent<unlimitedGrid>().renderItem = UpdateWujiangPref;
        }
        if (tp == "mywujiangs")
        {
            gd.GetComponent<unlimitedGrid>().itemCount = 32;
        }
        else
        {
            gd.GetComponent<unlimitedGrid>().itemCount = 24;
        }
        gd.GetComponent<unlimitedGrid>().creatItem();
        gd.GetComponent<unlimitedGrid>().initData(list.Count);
        if (tp == "mywujiangs")
        {
            DelayExcuteAction(gd);
        }
        else if(tp == "shengji")
        {
            DelayExcuteAction(gd);
        }
        else if (tp == "shengxing")
        {
            DelayExcuteAction(gd);
        }
        else
        {
            gd.GetComponent<unlimitedGrid>().renderItemByIndex(0);
        }
    }


    /// <summary>
    /// Keeps messages of type tp. With a non-empty idt it keeps only those sent by or to that user
    /// id. UpdateChatMsgPref reads the filtered msglist, so msglist must be built before the grid
    /// renders.
    /// </summary>
    public void JiazaiMsgStart(GameObject gd, List<Message> list, string tp,string idt = "")
    {
        msglist.Clear();
        foreach (Message msg in list)
        {
            if (msg.messageType == tp)
            {
                if (idt != string.Empty)
                {
                    if (idt == msg.fromUserId || idt == msg.toUserId )
                    {
                        msglist.Add(msg);
                    }
                }
                else
                {
                    msglist.Add(msg);
                }
            }
        }

        JiazaiMsg(gd, msglist, tp);
    }

    /// <summary>
    /// Same grid setup as JiazaiWujiangs, with UpdateChatMsgPref as the callback. itemCount is 6
    /// for tofriend and 5 otherwise, and the first render is at index list.Count, one past the last
    /// message.
    /// </summary>
    public void JiazaiMsg(GameObject gd, List<Message> list, string tp)
    {
        if (gd.GetComponent<unlimitedGrid>().renderItem == null)
        {
            gd.GetComponent<unlimitedGrid>().renderItem = UpdateChatMsgPref;
        }
        if (tp == "tofriend")
        {
            gd.GetComponent<unlimitedGrid>().itemCount = 6;
        }
        else
        {
            gd.GetComponent<unlimitedGrid>().itemCount = 5;
        }
        gd.GetComponent<unlimitedGrid>().creatItem();
        gd.GetComponent<unlimitedGrid>().initData(list.Count);
        gd.GetComponent<unlimitedGrid>().renderItemByIndex(list.Count);
    }

    /// <summary>
    /// Render callback for chat rows. A dataindex below 0 or past the end of msglist shows an empty
    /// row, so the grid can ask for slots outside the data. It reads msglist, not the list passed
    /// to JiazaiMsg.
    /// </summary>
    public void UpdateChatMsgPref(Transform item, int index, int dataindex)
    {
        Debug.Log(index + ".." + dataindex);
        if (dataindex < 0)
        {
            item.GetComponent<FriendChatMsg>().UpdateShow(null,false);
            return;
        }
        if (dataindex >= msglist.Count)
        {
            item.GetComponent<FriendChatMsg>().UpdateShow(null, false);
        }
        else
        {
            item.GetComponent<FriendChatMsg>().UpdateShow(msglist[dataindex],false);
        }
    }

    /// <summary>
    /// Backing data for UpdateWujiangPref. JiazaiWujiangsStart rebuilds it before each grid load.
    /// </summary>
    [HideInInspector]
    public List<Wujiang> mywujiangslist = new List<Wujiang>();
    [HideInInspector]
    public List<Message> msglist = new List<Message>();
    [HideInInspector]
    public List<Jianghun> jhlist = new List<Jianghun>();


    /// <summary>
    /// Lists only unequipped jianghuns, meaning those with an empty equipid. For equip it lists all
    /// of them; for qianghua and huishou it lists all except selectedJH. Any other tp leaves jhlist
    /// empty. Each listed entry has isSelect reset.
    /// </summary>
    public void JiazaiJianghunStart(GameObject gd, List<Jianghun> list, string tp)
    {
        jhlist.Clear();
        if (tp == "equip")
        {
            foreach (Jianghun jh in list)
            {
                if (jh.equipid == string.Empty)
                {
                    jh.isSelect = false;
                    jhlist.Add(jh);
                }

            }
        }
        if (tp == "qianghua" || tp == "huishou")
        {
            foreach (Jianghun jh in list)
            {
                if (jh.equipid == string.Empty)
                {
                    if (jh == MyWujiangsManager._instance.selectedJH)
                    {
                        continue;
                    }
                    jh.isSelect = false;
                    jhlist.Add(jh);
                }

            }
        }

        JiazaiJianghun(gd,jhlist,tp);
    }

    /// <summary>
    /// itemCount is 25 for every tp. After setup, the grid renders from its last index through
    /// DelayExcuteAction.
    /// </summary>
    public void JiazaiJianghun(GameObject gd, List<Jianghun> list,string tp)
    {
        if (gd.GetComponent<unlimitedGrid>().renderItem == null)
        {
            gd.GetComponent<unlimitedGrid>().renderItem = UpdateJianghunPref;
        }
        if (tp == "equip")
        {
            gd.GetComponent<unlimitedGrid>().itemCount = 25;
        }
        else
        {
            gd.GetComponent<unlimitedGrid>().itemCount = 25;
        }
        gd.GetComponent<unlimitedGrid>().creatItem();
        gd.GetComponent<unlimitedGrid>().initData(list.Count);
        DelayExcuteAction(gd);
    }

    /// <summary>
    /// Same bounds rule as the chat callback: a negative or past-the-end dataindex shows an empty
    /// JianghunEquipPref row. The data comes from jhlist.
    /// </summary>
    public void UpdateJianghunPref(Transform item, int index, int dataindex)
    {
        if (dataindex < 0)
        {
            item.GetComponent<JianghunEquipPref>().UpdateShow(null, false);
            return;
        }
        if (dataindex >= jhlist.Count)
        {
            item.GetComponent<JianghunEquipPref>().UpdateShow(null, false);
        }
        else
        {
            item.GetComponent<JianghunEquipPref>().UpdateShow(jhlist[dataindex], false);
        }
    }

    /// <summary>
    /// A negative or past-the-end dataindex passes null to MyWujiangPref.UpdateShow. Otherwise the
    /// row shows the entry from mywujiangslist.
    /// </summary>
    public void UpdateWujiangPref(Transform item, int index,int dataindex)
    {
        if (dataindex < 0)
        {
            item.GetComponent<MyWujiangPref>().UpdateShow(null);
            return;
        }
        if (dataindex >= mywujiangslist.Count)
        {
            item.GetComponent<MyWujiangPref>().UpdateShow(null);
        }
        else
        {
            item.GetComponent<MyWujiangPref>().UpdateShow(mywujiangslist[dataindex]);
        }
    }

    public GameObject mywujiangsGrid;
    public GameObject mywujiangpref;
    public GameObject suipinpref;

    public MapInfo currentMap;
    public GameObject guanqiaDesc;
    public Team currenTeam;
    public Pvpteam currentPvpteam;
    public MyWujiangPref currentmwjp;
    public UIFont oldfont;
    public UIFont newfont;
    public bool iszidong;

    /// <summary>
    /// Sorts wujiangs in place by descending GetJiaquan, rebuilds the grid for rarity ur, then sets
    /// the selection. A selected wujiang that is not the new first entry is kept. When nothing is
    /// selected, or the selection equals wujiangs[0], wujiangs[0] is selected. Either way the name,
    /// level and stage labels are refreshed, so wujiangs must not be empty.
    /// </summary>
    public void UpdateShowMywujiangs(string ur = "")
    {
        currentur = ur;

        WujiangListSort(wujiangs, string.Empty, true);

        JiazaiWujiangsStart(mywujiangsGrid, mywujiangslist, "mywujiangs");
        if (MyWujiangsManager._instance.selectedWJ != null)
        {
            if (MyWujiangsManager._instance.selectedWJ != wujiangs[0])
            {
                MyWujiangsManager._instance.selectedWJname.text = MyWujiangsManager._instance.selectedWJ.name;
                MyWujiangsManager._instance.selectWjLv.text = "Lv." + MyWujiangsManager._instance.selectedWJ.level;
                // The stage comes from the second '=' field of skillsp and defaults to 1 when
                // skillsp is empty. Stage 4 switches the action label to its alternate text.
                int ji = 1;
                if (MyWujiangsManager._instance.selectedWJ.skillsp == string.Empty)
                {
                    MyWujiangsManager._instance.selectWjjie.text = ji + "阶";
                }
                else
                {
                    ji = int.Parse(MyWujiangsManager._instance.selectedWJ.skillsp.Split('=')[1]);
                    MyWujiangsManager._instance.selectWjjie.text = ji + "阶";
                }
                if (ji == 4)
                {
                    MyWujiangsManager._instance.jinshengorjiyilabel.text = "回收记忆";
                }
                else
                {
                    MyWujiangsManager._instance.jinshengorjiyilabel.text = "晋升";
                }
            }
            else
            {
                MyWujiangsManager._instance.selectedWJ = wujiangs[0];
                MyWujiangsManager._instance.selectedWJname.text = wujiangs[0].name;
                MyWujiangsManager._instance.selectWjLv.text = "Lv." + wujiangs[0].level;
                int ji = 1;
                if (MyWujiangsManager._instance.selectedWJ.skillsp == string.Empty)
                {
                    MyWujiangsManager._instance.selectWjjie.text = ji + "阶";
                }
                else
                {
                    ji = int.Parse(MyWujiangsManager._instance.selectedWJ.skillsp.Split('=')[1]);
                    MyWujiangsManager._instance.selectWjjie.text = ji + "阶";
                }
                if (ji == 4)
                {
                    MyWujiangsManager._instance.jinshengorjiyilabel.text = "回收记忆";
                }
                else
                {
                    MyWujiangsManager._instance.jinshengorjiyilabel.text = "晋升";
                }
            }
        }
        else
        {
            MyWujiangsManager._instance.selectedWJ = wujiangs[0];
            MyWujiangsManager._instance.selectedWJname.text = wujiangs[0].name;
            MyWujiangsManager._instance.selectWjLv.text = "Lv." + wujiangs[0].level;
            int ji = 1;
            if (MyWujiangsManager._instance.selectedWJ.skillsp == string.Empty)
            {
                MyWujiangsManager._instance.selectWjjie.text = ji + "阶";
            }
            else
            {
                ji = int.Parse(MyWujiangsManager._instance.selectedWJ.skillsp.Split('=')[1]);
                MyWujiangsManager._instance.selectWjjie.text = ji + "阶";
            }
            if (ji == 4)
            {
                MyWujiangsManager._instance.jinshengorjiyilabel.text = "回收记忆";
            }
            else
            {
                MyWujiangsManager._instance.jinshengorjiyilabel.text = "晋升";
            }
        }
        // The shard cost treats an empty skillsp as stage 0, not the 1 shown above. needsp =
        // jie*50 below stage 4: "x=2" needs 100, "x=3" needs 150, and stage 4 needs 0.
        int jie = 1;
        if (MyWujiangsManager._instance.selectedWJ.skillsp == string.Empty)
        {
            jie = 0;
        }
        else
        {
            jie = int.Parse(MyWujiangsManager._instance.selectedWJ.skillsp.Split('=')[1]);
        }
        int needsp = jie == 4 ? 0 : jie * 50;
        MyWujiangsManager._instance.jinshengspnum.text = "碎片 " + userziyuan.GetSuipianNumByWjid(MyWujiangsManager._instance.selectedWJ.wujiangid) + "/" + needsp;
    }

    /// <summary>
    /// Checks by numeric wujiangid as text, so id "12" matches wujiangid 12.
    /// </summary>
    public bool HasThisWujiang(string id)
    {
        foreach (Wujiang wj in wujiangs)
        {
            if (wj.wujiangid.ToString() == id)
            {
                return true;
            }
        }
        return false;
    }

    public GameObject mysuipiansGrid;

    /// <summary>
    /// Rebuilds the shard grid with one row per suipian, then selects the first shard and fills its
    /// name and num/neednum labels. With no shards it returns after clearing the grid, leaving
    /// seletedSP unchanged.
    /// </summary>
    public void UpdateShowMysuipians()
    {
        for (int i = mysuipiansGrid.transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.GameObject.Destroy(mysuipiansGrid.transform.GetChild(i).gameObject);
        }
        foreach (Suipian sp in userziyuan.suipians)
        {
            NGUITools.AddChild(mysuipiansGrid, suipinpref).GetComponent<WujiangSuipianManager>().Updateshow(sp);
        }
        mysuipiansGrid.GetComponent<UIGrid>().repositionNow = true;
        if (userziyuan.suipians.Count == 0)
        {
            return;
        }
        MyWujiangsManager._instance.seletedSP = userziyuan.suipians[0];
        MyWujiangsManager._instance.selectedSPname.text = userziyuan.suipians[0].name + "碎片";
        MyWujiangsManager._instance.spnum.text = userziyuan.suipians[0].num + "/" + userziyuan.suipians[0].neednum;
    }

    /// <summary>
    /// Sets the label's base colour and both gradient colours for a rarity, each written as 0-255
    /// channels divided by 255. With issetur false the label's text is kept. An unrecognised ur
    /// still turns the gradient on but leaves the previous colours.
    /// </summary>
    public static void ChangeColor(UILabel l,string ur,bool issetur = true)
    {
        l.applyGradient = true;
        if (issetur)
        {
            l.text = ur;
        }
        if (ur == "SSR")
        {
            l.color = new Color(255.0f / 255, 214.0f / 255, 0.0f / 255);
            l.gradientTop = new Color(255f / 255, 143f / 255, 0f / 255);
            l.gradientBottom = new Color(255f / 255, 214f / 255, 0f / 255);
        }
        else if (ur == "SP")
        {
            l.color = new Color(255f / 255, 127f / 255, 127f / 255);
            l.gradientTop = new Color(255f / 255, 0f / 255, 0f / 255);
            l.gradientBottom = new Color(255f / 255, 255f / 255, 255f / 255);
        }
        else if (ur == "SR")
        {
            l.color = new Color(255.0f / 255, 102.0f / 255, 255.0f / 255);
            l.gradientTop = new Color(153.0f / 255, 0.0f / 255, 255.0f / 255);
            l.gradientBottom = new Color(255.0f / 255, 255.0f / 255, 255.0f / 255);
        }
        else if (ur == "R")
        {
            l.color = new Color(102.0f / 255, 153.0f / 255, 255.0f / 255);
            l.gradientTop = new Color(2.553f / 255, 97.665f / 255, 255.0f / 255);
            l.gradientBottom = new Color(255.0f / 255, 255.0f / 255, 255.0f / 255);
        }
        else if (ur == "N")
        {
            l.color = new Color(153f / 255, 153f / 255, 153f / 255);
            l.gradientTop = new Color(153f / 255, 153f / 255, 153f / 255);
            l.gradientBottom = new Color(255f / 255, 255f / 255, 255f / 255);
        }
    }

    /// <summary>
    /// The grade colours reuse the rarity palette: S matches SSR, A matches SR, B matches R and D
    /// matches N, with a green set for C. The label text is always replaced.
    /// </summary>
    public static void ChangeSlevelColor(UILabel l, string sl)
    {
        l.text = sl;
        l.applyGradient = true;
        if (sl == "S")
        {
            l.color = new Color(255.0f / 255, 214.0f / 255, 0.0f / 255);
            l.gradientTop = new Color(255f / 255, 143f / 255, 0f / 255);
            l.gradientBottom = new Color(255f / 255, 214f / 255, 0f / 255);
        }
        else if (sl == "A")
        {
            l.color = new Color(255.0f / 255, 102.0f / 255, 255.0f / 255);
            l.gradientTop = new Color(153.0f / 255, 0.0f / 255, 255.0f / 255);
            l.gradientBottom = new Color(255.0f / 255, 255.0f / 255, 255.0f / 255);
        }
        else if (sl == "B")
        {
            l.color = new Color(102.0f / 255, 153.0f / 255, 255.0f / 255);
            l.gradientTop = new Color(2.553f / 255, 97.665f / 255, 255.0f / 255);
            l.gradientBottom = new Color(255.0f / 255, 255.0f / 255, 255.0f / 255);
        }
        else if (sl == "D")
        {
            l.color = new Color(153f / 255, 153f / 255, 153f / 255);
            l.gradientTop = new Color(153f / 255, 153f / 255, 153f / 255);
            l.gradientBottom = new Color(255f / 255, 255f / 255, 255f / 255);
        }

        else if (sl == "C")
        {
            l.color = new Color(153f / 255, 255f / 255, 153f / 255);
            l.gradientTop = new Color(0f / 255, 255f / 255, 0f / 255);
            l.gradientBottom = new Color(255f / 255, 255f / 255, 255f / 255);
        }
    }

    /// <summary>
    /// Reads expinfo at index lv-1, so lv 1 gives 180 and lv 2 gives 240. Levels above 40 give 0,
    /// and lv below 1 throws. The name check below halves the value with integer division, so 240
    /// becomes 120. expinfo is split again on every call.
    /// </summary>
    public int GetExpByLevel(int lv,string wjname)
    {
        string[] expstr = expinfo.Split(',');
        int myexp = 0;
        if (lv <= 40)
        {
            myexp = int.Parse(expstr[lv - 1]);
        }

        if (wjname == "精英校尉")
        {
            myexp = myexp / 2;
        }
        return myexp;
    }


    /// <summary>
    /// Grades one stat of a wujiang from S to D. For str, hp and def, num is scaled by bl raised to
    /// 60 - (lv + (star-2)*5). The result is divided by stage and awakening factors and by an item
    /// bonus, then compared with fixed thresholds. spd and crt compare num itself. Any other type
    /// returns "S".
    /// </summary>
    public string GetSLevel(Wujiang wj, string type, int num,int lv, int star)
    {
        string s = "S";
        float bl;
        if (type == "str")
        {
            bl = 1.0528f;
        }
        else if (type == "hp")
        {
            bl = 1.041f;
        }
        else if (type == "def")
        {
            bl = 1.0305f;
        }
        else
        {
            bl = 1.0528f;
        }
        // With type str, num 1000, lv 58 and star 2, the exponent is 2, so 1000 * 1.0528^2 =
        // 1108.39, truncated to 1108. At lv 60 and star 2, num is left unchanged.
        int zhengshu = (int)(num * (Mathf.Pow(bl,(60 - (lv + (star - 2) * 5)))));
        int jindu = 1;
        if (wj.skillsp != string.Empty && wj.skillsp != null)
        {
            jindu = int.Parse(wj.skillsp.Split('=')[1]);
        }
        // juexinginfo must hold at least eight '=' fields. The values at positions 1, 3, 5 and 7
        // are summed into the awakening total. Its tier is 0 below 10, 1 below 20, 2 below 40 and
        // 3 from 40 up. Tier 3 adds 5 to both values derived below.
        string[] jxinfo = wj.juexinginfo.Split('=');
        int juexingpointnum = int.Parse(jxinfo[1]) + int.Parse(jxinfo[3]) + int.Parse(jxinfo[5]) + int.Parse(jxinfo[7]);
        int shuaixingzenum = juexingpointnum < 10 ? 0 : juexingpointnum < 20 ? 1 : juexingpointnum < 40 ? 2 : 3;
        int num2 = int.Parse(jxinfo[3]);
        int defshuaixing = num2 + (shuaixingzenum == 3 ? 5 : 0);
        int num3 = int.Parse(jxinfo[5]);
        // Field 5 counts one per point up to 5 and two per point after that: 8 gives (8-5)*2+5 =
        // 11, or 16 at tier 3.
        int temp = (num3 <= 5 ? num3 : (num3 - 5) * 2 + 5) + (shuaixingzenum == 3 ? 5 : 0);

        // Each step uses integer division. At stage 1 with temp 0 the value becomes
        // zhengshu*10000/100/80, so 1108 turns into 110800/80 = 1385. At stage 4 and above the
        // value is only divided by (100+temp)/100.
        if (jindu <= 3)
        {
            zhengshu = zhengshu * 10000 / (100 + temp) / (80 + (jindu - 1) * 5);
        }
        else
        {
            zhengshu = zhengshu * 100 / (100 + temp);
        }
        if (type == "spd")
        {
            zhengshu = zhengshu - defshuaixing + 10;
        }

        if (type == "str")
        {
            // The bonus is the player's count of the matching item, which
            // GetZhuanjingNumByProNameAndLv returns unchanged for this name. Holding 10 of them
            // divides by 110/100. With no items, 1385 grades D because it is not above 2100.
            zhengshu = zhengshu * 100 / (100 + _instance.GetZhuanjingNumByProNameAndLv(wj.pro, wj.pro + "职进攻",
                GetDaojuNumByName(wj.pro + "职进攻")));
            if (zhengshu > 3000)
            {
                s = "S";
            }
            else if (zhengshu > 2700)
            {
                s = "A";
            }
            else if (zhengshu > 2400)
            {
                s = "B";
            }
            else if (zhengshu > 2100)
            {
                s = "C";
            }
            else
            {
                s = "D";
            }

        }
        else if (type == "hp")
        {
            zhengshu = zhengshu * 100 / (100 + _instance.GetZhuanjingNumByProNameAndLv(wj.pro, wj.pro + "职统帅",
                GetDaojuNumByName(wj.pro + "职统帅")));
            if (zhengshu > 12700)
            {
                s = "S";
            }
            else if (zhengshu > 11200)
            {
                s = "A";
            }
            else if (zhengshu > 10100)
            {
                s = "B";
            }
            else if (zhengshu > 9000)
            {
                s = "C";
            }
            else
            {
                s = "D";
            }
        }
        else if (type == "def")
        {
            zhengshu = zhengshu * 100 / (100 + _instance.GetZhuanjingNumByProNameAndLv(wj.pro, wj.pro + "职守备",
            GetDaojuNumByName(wj.pro + "职守备")));
            if (zhengshu > 480)
            {
                s = "S";
            }
            else if (zhengshu > 440)
            {
                s = "A";
            }
            else if (zhengshu > 400)
            {
                s = "B";
            }
            else if (zhengshu > 360)
            {
                s = "C";
            }
            else
            {
                s = "D";
            }
        }
        else if (type == "spd")
        {
            zhengshu = num;
            if (zhengshu > 109)
            {
                s = "S";
            }
            else if (zhengshu > 104)
            {
                s = "A";
            }
            else if (zhengshu > 99)
            {
                s = "B";
            }
            else if (zhengshu > 94)
            {
                s = "C";
            }
            else
            {
                s = "D";
            }
        }
        else if (type == "crt")
        {
            zhengshu = num;
            if (zhengshu > 9)
            {
                s = "S";
            }
            else if (zhengshu > 7)
            {
                s = "A";
            }
            else if (zhengshu > 4)
            {
                s = "B";
            }
            else if (zhengshu > 2)
            {
                s = "C";
            }
            else
            {
                s = "D";
            }
        }

        return s;

    }

    /// <summary>
    /// In-place exchange sort. For each i, every earlier j with a lower weight is swapped with i,
    /// which keeps the prefix 0..i ordered. With iszheng the highest GetJiaquan comes first, so
    /// [1,3] becomes [3,1]; otherwise the lowest comes first. The cost is quadratic, and GetJiaquan
    /// is called twice per pair.
    /// </summary>
    public void WujiangListSort(List<Wujiang> list,string n,bool iszheng = true)
    {
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (iszheng)
                {
                    if (list[i].GetJiaquan() > list[j].GetJiaquan())
                    {
                        Wujiang wj = list[i];
                        list[i] = list[j];
                        list[j] = wj;
                    }
                }
                else
                {
                    if (list[i].GetJiaquan() < list[j].GetJiaquan())
                    {
                        Wujiang wj = list[i];
                        list[i] = list[j];
                        list[j] = wj;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same exchange sort, ordered by the stat named con, highest first.
    /// </summary>
    public void JianghunListSortBycon(List<Jianghun> list,string con)
    {
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (list[i].GetProByProType(con) > list[j].GetProByProType(con))
                {
                    Jianghun jh = list[i];
                    list[i] = list[j];
                    list[j] = jh;
                }
            }
        }
    }

    /// <summary>
    /// Sort weight is level*10000 + star*1000 - typeIndex*10 - pos. Level 3, star 2, type index 1
    /// and pos 4 give 30000 + 2000 - 10 - 4 = 31986. Level dominates, then star, then the lower
    /// type index, then the lower pos, as long as star, type index and pos stay small enough not to
    /// cross into the next band.
    /// </summary>
    public int JianghunQuanzhong(Jianghun jh)
    {
        int zhong = 0;
        zhong -= GetJianghunTypeNum(jh.type) * 10;
        zhong += jh.level * 10000;
        zhong += jh.star * 1000;
        zhong -= jh.pos;
        return zhong;
    }

    public void JianghunListSort(List<Jianghun> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (JianghunQuanzhong(list[i]) > JianghunQuanzhong(list[j]))
                {
                    Jianghun jh = list[i];
                    list[i] = list[j];
                    list[j] = jh;
                }
            }
        }
    }

    /// <summary>
    /// For an unknown type, TryGetValue leaves 0, the same value as the first name in
    /// jianghuntypeinfo.
    /// </summary>
    public int GetJianghunTypeNum(string type)
    {
        int i = 0;
        jhtypeDic.TryGetValue(type, out i);
        return i;
    }

    /// <summary>
    /// Linear scan of the enemy text, one record per '\n' line. It matches the first ',' field and
    /// returns the whole line, or an empty string when nothing matches. The text is split again on
    /// each call.
    /// </summary>
    public string GetEnemyinfoByName(string n)
    {
        string[] ss = enemywujianginfo.Split('\n');
        foreach (string s in ss)
        {
            if (s.Split(',')[0] == n)
            {
                return s;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same lookup over the skill text, except that the name is the first '+' field.
    /// </summary>
    public string GetSkillinfoByName(string n)
    {
        string[] ss = skillinfo.Split('\n');
        foreach (string s in ss)
        {
            if (s.Split('+')[0] == n)
            {
                return s;
            }
        }
        return string.Empty;
    }

    public GameObject zhandou;
    public GameObject zhandouresult;
    public GameObject zhandoumap;
    [HideInInspector]
    public bool ishuifang;

    [HideInInspector]
    public string zhandoustr = string.Empty;

    [HideInInspector]
    public string zhandoupingjia = string.Empty;

    /// <summary>
    /// Stores the battle string for the battle view, hides the map and shows the battle object.
    /// ZhandouOver returns to the map, and MapOver then moves on to the result screen.
    /// </summary>
    public void OpenZhandou(string s)
    {
        zhandoustr = s;
        zhandoumap.SetActive(false);
        zhandou.SetActive(true);
    }
    [HideInInspector]
    public string zhandouactions = string.Empty;

    /// <summary>
    /// This method sets ishuifang but never clears it; a false ishf leaves the existing value as it
    /// is. The game panel is hidden in place of the map.
    /// </summary>
    public void OpenPvpZhandou(string s,string a,bool ishf = false)
    {
        if (ishf)
        {
            ishuifang = true;
        }
        zhandouactions = a;
        zhandoustr = s;
        sggame.SetActive(false);
        zhandou.SetActive(true);
    }

    public void ZhandouOver()
    {
        zhandou.SetActive(false);
        zhandoumap.SetActive(true);
    }

    public void MapOver()
    {
        zhandoumap.SetActive(false);
        zhandouresult.SetActive(true);
        // After showing the result screen, tells SGGameManager that the stage has ended.
        SGGameManager._instance.ZhudiOver();
    }

    /// <summary>
    /// Switches from the preparation panel to the map and has ZhandouMapManager initialise the map
    /// for the new run.
    /// </summary>
    public void OpenMap()
    {
        chuzhan.SetActive(false);
        zhandoumap.SetActive(true);
        ZhandouMapManager._instance.MapInit();
    }

    [HideInInspector]
    public string zhunbeiType = string.Empty;

    /// <summary>
    /// Marks the preparation as a battle in zhunbeiType before swapping the game panel for the
    /// preparation panel; ChuzhanCancel reverses the swap.
    /// </summary>
    public void ZhuxianChuzhan()
    {
        zhunbeiType = "zhandou";
        sggame.SetActive(false);
        chuzhan.SetActive(true);
    }

    public void ChuzhanCancel()
    {
        chuzhan.SetActive(false);
        sggame.SetActive(true);
    }

    /// <summary>
    /// Flattens part and chapter into one running index. Part 1 adds 0, part 2 adds 7, part 3 adds
    /// 12 and part 4 adds 20, so part 2 chapter 1 gives 8. Any other piannow gives 0.
    /// </summary>
    public int GetZhangjieIndex()
    {
        int zji = 0;
        if (piannow == 1)
        {
            zji = zhangjienow;
        }
        else if (piannow == 2)
        {
            zji = zhangjienow + 7;
        }
        else if (piannow == 3)
        {
            zji = zhangjienow + 12;
        }
        else if (piannow == 4)
        {
            zji = zhangjienow + 20;
        }
        return zji;
    }

    public void Chetui()
    {
        SGGameManager._instance.SetAction2000("chetui", string.Empty);
    }

    [HideInInspector]
    public long timesp = 0;

    /// <summary>
    /// Server-adjusted current time: whole UTC seconds since the Unix epoch, plus timesp,
    /// multiplied by 10,000,000 ticks per second and added to the epoch converted to local time.
    /// Convert.ToInt64 rounds fractional seconds to the nearest whole second.
    /// </summary>
    public static DateTime GetNowTime()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
        long timechuo = Convert.ToInt64(ts.TotalSeconds); //秒
        timechuo = (timechuo + _instance.timesp) * 10000000;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.Add(new TimeSpan(timechuo));
    }

    /// <summary>
    /// Converts a seconds timestamp string into local time, adding timesp as GetNowTime does.
    /// long.Parse throws on non-numeric or empty text.
    /// </summary>
    public static DateTime GetDateTime(string timechuo)
    {
        long timechuol = (long.Parse(timechuo) + _instance.timesp) * 10000000;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.Add(new TimeSpan(timechuol));
    }

    /// <summary>
    /// Same conversion as GetDateTime but without adding timesp.
    /// </summary>
    public static DateTime GetCurrentDateTime(string timechuo)
    {
        long timechuol = long.Parse(timechuo) * 10000000;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.Add(new TimeSpan(timechuol));
    }



    /// <summary>
    /// Raw device seconds since the Unix epoch, without timesp, so the result can differ from
    /// GetNowTime by that offset.
    /// </summary>
    public static long GetNowTimechuo()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
        return Convert.ToInt64(ts.TotalSeconds); //秒
    }

    /// <summary>
    /// Milliseconds since the Unix epoch, returned as text and without timesp.
    /// </summary>
    public static string GetNowTimechuoMill()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
        return Convert.ToInt64(ts.TotalMilliseconds) + "";
    }

    /// <summary>
    /// Refreshes the jianghun view for the filter in jianghunzhenglitype. A numeral from one to six
    /// lists the unequipped jianghuns at that pos. A stat name sorts the whole list by that stat.
    /// Anything else lists every jianghun when the filter is empty, or the unequipped ones of that
    /// type. Both listing branches sort by JianghunQuanzhong.
    /// </summary>
    public void JianghunZhengli()
    {
        string type = jianghunzhenglitype;
        int i = 0;
        if (type == "一")
        {
            i = 1;
        }
        if (type == "二")
        {
            i = 2;
        }
        if (type == "三")
        {
            i = 3;
        }
        if (type == "四")
        {
            i = 4;
        }
        if (type == "五")
        {
            i = 5;
        }
        if (type == "六")
        {
            i = 6;
        }
        if (type == "一" || type == "二" || type == "三" || type == "四" || type == "五" || type == "六")
        {
            MyWujiangsManager._instance.showlist.Clear();
            foreach (Jianghun jh in _instance.jianghuns)
            {
                if (jh.pos == i && jh.equipid == string.Empty)
                {
                    MyWujiangsManager._instance.showlist.Add(jh);
                }
            }
            _instance.JianghunListSort(MyWujiangsManager._instance.showlist);
            MyWujiangsManager._instance.UpdateJianghuns(MyWujiangsManager._instance.showlist);
        }

        else if (type == "攻击" || type == "攻击加成" || type == "防御" || type == "防御加成" || type == "兵力" || type == "兵力加成" || type == "暴击" || type == "暴击伤害" || type == "谋略命中" || type == "谋略抵抗" || type == "速度")
        {
            // This branch reorders the shared jianghuns list itself and shows every entry,
            // equipped ones included, so every later reader sees the new order.
            _instance.JianghunListSortBycon(_instance.jianghuns, type);
            MyWujiangsManager._instance.UpdateJianghuns(_instance.jianghuns);
        }

        else
        {
            MyWujiangsManager._instance.showlist.Clear();
            foreach (Jianghun jh in _instance.jianghuns)
            {
                if (type == string.Empty)
                {
                    MyWujiangsManager._instance.showlist.Add(jh);
                }
                else if (jh.type == type && jh.equipid == string.Empty)
                {
                    MyWujiangsManager._instance.showlist.Add(jh);
                }
            }

            _instance.JianghunListSort(MyWujiangsManager._instance.showlist);
            MyWujiangsManager._instance.UpdateJianghuns(MyWujiangsManager._instance.showlist);
        }

    }

    public GameObject DiaoxianTip;

    public void Diaoxian()
    {
        DiaoxianTip.SetActive(true);
    }

    /// <summary>
    /// Loads the first scene in the build settings by index.
    /// </summary>
    public void BackMain()
    {
        Application.LoadLevel(0);
    }

    public GameObject chuzhan;
    public GameObject yorn;

    /// <summary>
    /// Replaces the characters that this file's record formats split on, plus a few others. ','
    /// becomes a full-width comma and '.' an ideographic full stop, while '_', '|', ';' and ':'
    /// become spaces. The text can then sit inside a record without adding fields.
    /// </summary>
    public static string MsgStrReplace(string s)
    {
        return s.Replace(',', '，').Replace('_', ' ').Replace('|', ' ').Replace('.', '。').Replace(';',' ').Replace(':',' ');
    }

    /// <summary>
    /// Maps a level to a bonus value by name group. The three pro-prefixed stat names return lv
    /// unchanged. The eight listed skills give 5..9 for lv 1..5, 11, 13, 15 and 17 for lv 6..9, and
    /// 20 at lv 10; lv 7 gives (7-6)*2+11 = 13. The third group gives 5, 7, 9, 11 and 13, then 16,
    /// 19, 22 and 25, then 30. Levels above 10 and unknown names give 0.
    /// </summary>
    public int GetZhuanjingNumByProNameAndLv(string pro,string n,int lv)
    {
        int zhuo = 0;
        if (n == pro + "职进攻" || n == pro + "职守备" || n == pro + "职统帅")
        {
            zhuo = lv;
        }
        else if (n == "对枪专长" || n == "对骑专长" || n == "对剑专长" || n == "正面交锋" || n == "高速移动" || n == "先发制人" || n == "压制射击" || n == "运筹帷幄")
        {
            if (lv == 0)
            {
                zhuo = 0;
            }
            else if (lv <= 5)
            {
                zhuo = lv - 1 + 5;
            }
            else if (lv <= 9)
            {
                zhuo = (lv - 6) * 2 + 11;
            }
            else if (lv == 10)
            {
                zhuo = 20;
            }
        }
        else if (n == "背水一战" || n == pro + "职领袖"||n == "韬光养晦")
        {
            if (lv == 0)
            {
                zhuo = 0;
            }
            else if (lv <= 5)
            {
                zhuo = (lv - 1) * 2 + 5;
            }
            else if (lv <= 9)
            {
                zhuo = (lv - 5) * 3 + 13;
            }
            else if (lv == 10)
            {
                zhuo = 30;
            }
        }
        return zhuo;
    }

}
