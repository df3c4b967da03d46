using System.Collections.Generic;
using UnityEngine;

// The in-game main screen: owns the game's channel to the server (action 2000) and the panels other scripts look at.
public class SGGameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every script sends through this instance.
    /// </summary>
    public static SGGameManager _instance;
    public bool isSending;
    public bool isUping;
    public float wTimer;
    public List<DianjiangPrefManager> dianjianglist = new List<DianjiangPrefManager>();
    public GameObject team;
    public GameObject pvpteam;
    public GameObject shopWindow;
    public GameObject gongdazhudi;
    public GameObject zhudimain;
    public GameObject zhuxian;
    public GameObject jianghun;
    public GameObject juexing;
    public GameObject shop;
    public GameObject shopitempref;
    public GameObject zhaomu;
    public GameObject zhaomuresult;
    public GameObject zhaomupref;
    public GameObject huodong;
    public GameObject huodongpref;
    public GameObject huodongInter;
    public GameObject dianjiang;
    public GameObject dianjiangpref;
    public GameObject dianjiangsuipian;
    public GameObject dianjiangsuipianpref;
    List<ZhaomuPrefManager> zhaomucards = new List<ZhaomuPrefManager>();
    float djTimer;
    int djIndex;

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        // A card is started only while isUping is false. It is set here and cleared in ZhaomuBack
        // for a new draw.
        if (!isUping && zhaomucards.Count > 0)
        {
            isUping = true;
            zhaomucards[0].UpdateShow();
            zhaomucards.RemoveAt(0);
        }
        // Every 0.2 s the next cell lights, wrapping around and skipping taken cells; with 5 cells
        // it runs 1, 2, 3, 4, 0. Once wTimer reaches 0 the check fails, so DianjiangOver runs only
        // once.
        if (dianjiang.activeInHierarchy && wTimer > 0 && dianjianglist.Count > 0)
        {
            wTimer -= Time.deltaTime;
            if (wTimer <= 0)
            {
                DianjiangOver();
                return;
            }
            djTimer += Time.deltaTime;
            if (djTimer >= 0.2f)
            {
                djTimer = 0;
                djIndex = (djIndex + 1) % dianjianglist.Count;
                if (!dianjianglist[djIndex].isSelect)
                {
                    dianjianglist[djIndex].Faguang();
                }
            }
        }
    }

    public void SetAction2000(string testpa, string pa)
    {
        // The choice runs locally when playing alone or when this player leads. A member skips
        // this block and sends its choice as given.
        if (testpa == "sendexcute" && (SGManager._instance.currenTeam == null || SGManager._instance.currenTeam.teamleaderUid == SGManager._instance.id))
        {
            // The battle runs in the game: the choice goes to the project's battle code, its actions come back as an answer.
            // Auto battle ("pos,,,") leaves the choice to the game: the unit's first skill aimed as Zhandou.Ai aims its kind
            // (a heal at the weakest of its side, a buff at itself, else an enemy).
            // In a team it runs in the leader's game, which hands each step's actions to the server for the members;
            // a member's choice goes to the server for the leader's game.
            ZhandouWujiang z = Zhandou._instance.GetWJByPoscode(int.Parse(pa.Split(',')[0]));
            // Field 1 empty, as in "3,,,", means auto battle. The first field must be a number.
            if (pa.Split(',')[1] == string.Empty)
            {
                ZhandouWujiang t = z.skill1.type == "huifu" ? Zhandou._instance.GetHpminSelf(z) : z.skill1.type == "buff" ? z : Zhandou._instance.GetARandomEnemy(z);
                pa = z.poscode + "," + z.skill1.skillname + "," + t.poscode;
            }
            Zhandou._instance.SendExcute(pa.Replace(',', '+'));
            // The list is replaced before the new actions are loaded. zdactions gains them after a
            // '$' for the base report.
            ZhandouManager._instance.zdactionList = new List<ZhandouAction>();
            ZhandouManager._instance.GetActionList(Actions());
            zdactions += "$" + Actions();
            // Alone, the battle needs no send. The leader sends the actions instead of the choice.
            if (SGManager._instance.currenTeam == null)
            {
                return;
            }
            pa = Actions();
        }
        if (testpa == "checknode")
        {
            pa = SGManager._instance.currentMap.round.ToString();  // the rounds left as the map shows them (a battle's turns count too): the map is rated on them
        }
        isSending = true;
        ActionParam param = new ActionParam();
        // The server reads one string, e.g. "dianjiang,0,2".
        param["testpa"] = testpa + "," + pa;
        Debug.Log(testpa);
        Net.Instance.Send(2000, GameCallBack, param, true);
    }

    public void GameCallBack(ActionResult result)
    {
        isSending = false;
        string testpa = result.Get<string>("testpa");
        int actionstatus = result.Get<int>("actionstatus");
        // With 404 the player is taken offline and nothing else in the answer is used.
        if (actionstatus == 404)
        {
            SGManager._instance.Diaoxian();
            return;
        }
        if (testpa == "init")
        {
            Init(result);
        }
        if (testpa == "shop" || testpa == "buy" || testpa == "checktimeoutdingdan")
        {
            ShopBack(testpa, actionstatus, result);
        }
        if (testpa == "usejiangyin" || testpa == "usejiangyin10")
        {
            ZhaomuBack(result);
        }
        if (testpa == "dianjiang")
        {
            DianjiangBack(actionstatus, result);
        }
        if (testpa == "chuzheng" || testpa == "clicknode" || testpa == "checknode" || testpa == "rest" || testpa == "chetui" || testpa == "usedaoju" || testpa == "dropdaoju" || testpa == "shoubei")
        {
            MapAnswer(testpa, actionstatus, result);
        }
        if (testpa.StartsWith("team") || testpa == "getcaninvitelist" || testpa == "sendexcute")
        {
            TeamBack(testpa, actionstatus, result);
        }
        if (testpa == "zhudi" || testpa == "zhudiover")
        {
            ZhudiBack(actionstatus, result);
        }
        if (testpa == "pvpmatch" || testpa == "pvpwaiting" || testpa == "pvpban" || testpa == "pvppick")
        {
            PvpTeamManager._instance.PvpBack(Str(result, "pstr"), Str(result, "pstr2"), Str(result, "pstr3"), Str(result, "pstr4"));
        }
        SGManager sg = SGManager._instance;
        // Messages and the hero and soul changes are read from every answer, whatever it was for.
        // Souls are applied before heroes.
        foreach (string s in Records(Str(result, "msgs")))
        {
            sg.userfriends.AddMessage(new Message(s));
            TeamDia(new Message(s));
        }
        if (Str(result, "msgs") != string.Empty)
        {
            FriendsManager._instance.UpdateShowNewMsgs();
        }
        if (testpa == "addfriend" || (testpa == "tofriend" && actionstatus != 1))
        {
            AllSTipManager._instance.Add(Str(result, "pstr"));
        }
        if (testpa == "agreeaddfriend" || testpa == "disagreeaddfriend")
        {
            if (actionstatus == 1 && Str(result, "pstr") != string.Empty)
            {
                sg.userfriends.friends.Add(new Friend(Str(result, "pstr")));
            }
            FriendsManager._instance.OpenFriendInter();
        }
        if (testpa == "mapliuyan" || testpa == "mapliuyanagree" || testpa == "wujiangliuyan" || testpa == "wujiangliuyanagree")
        {
            FriendsManager._instance.UpdateShowLiuyan(Str(result, "pstr"));
        }
        if (testpa == "tuijian")
        {
            FriendsManager._instance.UpdateShowTuijian(Str(result, "pstr"));
        }
        if (testpa == "mingpian")
        {
            FriendsManager._instance.UpdateShowMingpian(Str(result, "pstr"));
        }
        if (testpa == "taskget" || testpa == "achieveget")
        {
            sg.GetMyWujiangs(string.Empty, string.Empty, Str(result, "ziyuan"), string.Empty, string.Empty, string.Empty, Str(result, "tks"), Str(result, "acs"), string.Empty, string.Empty);
            OpenTasks();
        }
        sg.JianghunAdds(Str(result, "jhadds"));
        sg.JianghunChanges(Str(result, "jhchanges"));
        sg.JianghunRemoves(Str(result, "jhremoves"));
        sg.WujiangAdds(Str(result, "wjadds"));
        sg.WujiangChanges(Str(result, "wjchanges"));
        sg.WujiangRemoves(Str(result, "wjremoves"));
        // jhadds and jhremoves alone do not refresh the heroes screen.
        if (sg.mywujiangs.activeInHierarchy && (Str(result, "wjadds") + Str(result, "wjchanges") + Str(result, "wjremoves") + Str(result, "jhchanges")) != string.Empty)
        {
            MyWujiangsManager._instance.Shuaxin();
        }
    }

    static string Str(ActionResult result, string key)
    {
        // A missing key reads as an empty string, so callers compare with string.Empty rather than
        // null.
        return result.Get<string>(key) ?? string.Empty;
    }

    static string[] Records(string s)
    {
        // An empty string gives no records; Split would give one empty record.
        return s == string.Empty ? new string[0] : s.Split('|');
    }

    // The answer to init: the player's whole state.
    void Init(ActionResult r)
    {
        SGManager sg = SGManager._instance;
        sg.id = Str(r, "id");
        // The server's time minus the local one. A missing timechuo reaches long.Parse as "" and
        // throws.
        sg.timesp = long.Parse(Str(r, "timechuo")) - SGManager.GetNowTimechuo();
        // An empty skill info keeps the list already held.
        if (Str(r, "wujiangskillinfo") != string.Empty)
        {
            sg.wujiangskillinfo.Clear();
            foreach (string s in Records(Str(r, "wujiangskillinfo")))
            {
                sg.wujiangskillinfo.Add(new WujiangInfoSkill(s));
            }
        }
        sg.GetMyWujiangs(Str(r, "jhs"), Str(r, "wjs"), Str(r, "ziyuan"), Str(r, "map"), Str(r, "dj"), Str(r, "zhudi"), Str(r, "tks"), Str(r, "acs"), Str(r, "umail"), Str(r, "ufd"));
        sg.kachiinfo.Clear();
        foreach (string s in Records(Str(r, "kachiinfo")))
        {
            sg.kachiinfo.Add(new KachiInfo(s));
        }
        sg.huodonginfo.Clear();
        foreach (string s in Records(Str(r, "huodonginfo")))
        {
            sg.huodonginfo.Add(new Huodonginfo(s));
        }
        sg.guanqialvchanchuinfo.Clear();
        foreach (string s in Records(Str(r, "guanqialvchanchuinfo")))
        {
            // Each record is "key=value", and a later key overwrites an earlier one. A record
            // without '=' throws.
            sg.guanqialvchanchuinfo[s.Split('=')[0]] = s.Split('=')[1];
        }
        if (Str(r, "uzdrk") != string.Empty)
        {
            sg.uzdrk = new Userzhudirank(Str(r, "uzdrk"));
        }
        FriendsManager._instance.zhedangInter.SetActive(false);
        sg.InitTransactionList();
        sg.dianjianglist = new List<string>(Records(Str(r, "dianjianglist")));
    }

    // The answer to usejiangyin / usejiangyin10: the spent 将印 or gems, and the result cards shown one by one.
    void ZhaomuBack(ActionResult r)
    {
        ZhaomuManager._instance.CloseBuyjiangyinInter();
        if (r.Get<int>("actionstatus") != 1)
        {
            GameSTipManager._instance.Add(Str(r, "pstr"));
            return;
        }
        SGManager sg = SGManager._instance;
        sg.GetMyWujiangs("", "", Str(r, "ziyuan"), "", Str(r, "dj"), "", "", "", "", "");
        sg.UpdateZhaomulist(Str(r, "pstr"), ZhaomuManager._instance.currenkachi == "fanhun");
        FriendsManager.ClearGrid(zhaomuresult);
        zhaomuresult.SetActive(true);
        zhaomucards.Clear();
        isUping = false;
        foreach (Wujiang wj in sg.zhaomulist)
        {
            ZhaomuPrefManager card = NGUITools.AddChild(zhaomuresult, zhaomupref).GetComponent<ZhaomuPrefManager>();
            // Each card takes six star sprites from starG's first six children, so starG needs at
            // least six.
            for (int i = 0; i < 6; i++)
            {
                card.star.Add(card.starG.transform.GetChild(i).GetComponent<UISprite>());
            }
            card.Init(wj);
            zhaomucards.Add(card);
        }
    }

    // The recruit screen's ×1 and ×10 buttons: the price confirm for that many.
    public void Zhaohuan(int n)
    {
        ZhaomuManager._instance.zhaohuannum = n;
        ZhaomuManager._instance.OpenBuyJiangyinInter();
    }

    // The 活动 button: the event list, a row for each event open now.
    public void Huodong()
    {
        huodong.SetActive(true);
        FriendsManager.ClearGrid(huodong);
        foreach (Huodonginfo hd in SGManager._instance.huodonginfo)
        {
            if (hd.IsInTime())
            {
                NGUITools.AddChild(huodong, huodongpref).GetComponent<HuodongPref>().UpdateShow(hd);
            }
        }
    }

    // The 点将 button: a cell for each of SGManager.dianjianglist, lit in turn while wTimer (seconds) lasts.
    public void Dianjiang()
    {
        dianjiangsuipian.SetActive(false);
        dianjiang.SetActive(true);
        FriendsManager.ClearGrid(dianjiang);
        dianjianglist.Clear();
        foreach (string s in SGManager._instance.dianjianglist)
        {
            DianjiangPrefManager dp = NGUITools.AddChild(dianjiang, dianjiangpref).GetComponent<DianjiangPrefManager>();
            dp.UpdateShow(s);
            dianjianglist.Add(dp);
        }
        // Ten seconds of lighting. DianjiangMore can lengthen or shorten it.
        wTimer = 10;
    }

    // The end of 点将 (wTimer ran out): the cells close and the taken ones go to the server.
    void DianjiangOver()
    {
        List<string> taken = new List<string>();
        for (int i = 0; i < dianjianglist.Count; i++)
        {
            dianjianglist[i].BuFaguang();
            if (dianjianglist[i].isSelect)
            {
                taken.Add(i.ToString());
            }
        }
        dianjiang.SetActive(false);
        // Indices of the taken cells, e.g. cells 0 and 2 send "dianjiang,0,2". None sends
        // "dianjiang,".
        SetAction2000("dianjiang", string.Join(",", taken));
    }

    // The answer to dianjiang: the taken cells' shards as DianjiangSuipianPref rows, the resources with the shards and
    // bonuses given; or the refusal.
    void DianjiangBack(int actionstatus, ActionResult r)
    {
        if (actionstatus != 1)
        {
            AllSTipManager._instance.Add(Str(r, "pstr"));
            return;
        }
        SGManager._instance.GetMyWujiangs(string.Empty, string.Empty, Str(r, "ziyuan"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        dianjiangsuipian.SetActive(true);
        FriendsManager.ClearGrid(dianjiangsuipian);
        foreach (string s in Records(Str(r, "pstr")))
        {
            NGUITools.AddChild(dianjiangsuipian, dianjiangsuipianpref).GetComponent<DianjiangSuipianPref>().Updateshow(s);
        }
    }

    // Opens the shop: its items come with the answer to "shop".
    public void Shop()
    {
        SetAction2000("shop", string.Empty);
    }

    // The shop's answers (the list, a purchase, a receipt's check): the player's resources and the items as
    // SGShopItem rows with their bought counts, or the refusal.
    void ShopBack(string testpa, int actionstatus, ActionResult r)
    {
        SGManager sg = SGManager._instance;
        // The receipts are removed even when the check is refused, since this runs before the
        // status test.
        if (testpa == "checktimeoutdingdan")
        {
            sg.RemoveReceiptList();
            FriendsManager._instance.checkInter.SetActive(false);
        }
        if (actionstatus != 1)
        {
            AllSTipManager._instance.Add(Str(r, "pstr"));
            return;
        }
        sg.GetMyWujiangs(string.Empty, string.Empty, Str(r, "ziyuan"), string.Empty, Str(r, "dj"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        // A message in pstr2 also closes the purchase window.
        if (Str(r, "pstr2") != string.Empty)
        {
            AllSTipManager._instance.Add(Str(r, "pstr2"));
            shopWindow.SetActive(false);
        }
        if (testpa != "checktimeoutdingdan")
        {
            FriendsManager.ClearGrid(shop);
            foreach (string s in Records(Str(r, "pstr")))
            {
                NGUITools.AddChild(shop, shopitempref).GetComponent<SGShopItem>().UpdateShow(new Task(s));
            }
            shop.SetActive(true);
        }
    }

    // The App Store plug-in's answer to a gem purchase: a paid purchase's receipt waits in the list for the
    // server's check; an unpaid one adds nothing.
    public void AppStoreBack(string receipt)
    {
        if (receipt == string.Empty)
        {
            AllSTipManager._instance.Add("支付未完成");
            return;
        }
        SGManager._instance.AddReceiptList(receipt);
    }

    public void ChuzhengGo(string info)
    {
        SetAction2000("chuzheng", info);
    }

    // The answers of the sortie and the map: pstr the message or the map, pstr2 the resources, pstr3 the items.
    void MapAnswer(string testpa, int status, ActionResult r)
    {
        SGManager sg = SGManager._instance;
        ZhandouMapManager m = ZhandouMapManager._instance;
        // Resources and items are applied before the status check, so a refusal still updates
        // them.
        if (Str(r, "pstr2") != string.Empty)
        {
            sg.userziyuan = new Userziyuan(Str(r, "pstr2"));
        }
        if (Str(r, "pstr3") != string.Empty)
        {
            sg.daojus.Clear();
            foreach (string s in Records(Str(r, "pstr3")))
            {
                sg.daojus.Add(new MapDaoju(s));
            }
        }
        if (status != 1)
        {
            AllSTipManager._instance.Add(Str(r, "pstr"));
            return;
        }
        if (testpa == "chuzheng")
        {
            sg.currentMap = new MapInfo(Str(r, "pstr"));
            sg.zhandoupingjia = "D";  // rated when the map is taken; a retreat or a loss earns no bonus
            // The base report starts empty for each sortie.
            zdinit = zdactions = string.Empty;
            sg.OpenMap();
        }
        else if (testpa == "clicknode" || testpa == "checknode")
        {
            if (Str(r, "pstr") == "vic")
            {
                m.mapoverstr = "vic";
                sg.zhandoupingjia = Str(r, "pstr4");
                sg.currentMap.items.AddRange(Records(Str(r, "pstr5")));
                if (sg.zhandouresult.activeInHierarchy)
                {
                    // The result is open already (the battle took the map's last city): its rows show the heroes' new exp.
                    sg.WujiangChanges(Str(r, "wjchanges"));
                    ZhandouResultManager._instance.UpdateShow(true);
                    return;
                }
                m.SetDialogue(sg.currentMap.enddia);
                m.ParseDialogue();
                return;
            }
            m.GetCurrentNodePref().CheckFight();
            if (m.diastatus == "fight")
            {
                // The encounter: the project's battle code starts from the string CheckFight built, in the game
                // (in a team, the leader's: its start and first actions go to the server for the members).
                ZhandouManager._instance.zhandoutype = Zhenying().Split('_')[1];
                new Zhandou(m.delaypa);
                m.delayaction = Actions();
                if (sg.currenTeam != null)
                {
                    // Members get the start without this side's prefix; each adds its own
                    // Zhenying, as Follow does.
                    SetAction2000("teamfight", m.delaypa + "$" + m.delayaction);
                }
                m.delaypa = Zhenying() + m.delaypa;
                zdinit = m.delaypa;
                zdactions = m.delayaction;
            }
        }
        else if (testpa == "rest")
        {
            foreach (string s in sg.currentMap.Rest())
            {
                m.AddMsg(s, "w", 1, 1);
            }
            m.UpdateShow();
        }
        else if (testpa == "chetui")
        {
            sg.ZhandouOver();
            m.mapoverstr = "def";
            m.CheckMapOver();
        }
        else if (testpa == "usedaoju" || testpa == "dropdaoju")
        {
            m.AddMsg(Str(r, "pstr"), "y", 1, 1);
            m.UpdateDaoju();
        }
        else
        {
            AllSTipManager._instance.Add(Str(r, "pstr"));
        }
    }

    // The battle's actions so far, as the answer a battle gives: ZhandouAction records joined by '$'.
    static string Actions()
    {
        // Each action's ToStr, joined by '$'.
        return string.Join("$", Zhandou._instance.actionlists.ConvertAll(a => a.ToStr()));
    }

    // The start of a battle string: my side's teamcode (my place in the team, 1 alone) and the battle's kind.
    static string Zhenying()
    {
        Team t = SGManager._instance.currenTeam;
        // A member at index 1 of teammateUids gives "2_tve_". An id not in the list gives IndexOf
        // −1, so teamcode 0.
        return t == null ? "1_pve_" : (System.Array.IndexOf(t.teammateUids, SGManager._instance.id) + 1) + "_tve_";
    }

    // The 组队 button: the team screen on the dungeon types open today.
    public void OpenTeam()
    {
        TeamManager tm = team.GetComponent<TeamManager>();
        team.SetActive(true);
        tm.main.SetActive(true);
        tm.UpdateShowLeis();
    }

    // The team's answers: the Team record (team, empty outside a team) is SGManager.currenTeam, with the server's time
    // (timechuo, ms) for the countdowns; the screen of the team's state shows and its poll goes on. On the map and in
    // battle a member's polls bring what the leader did.
    void TeamBack(string testpa, int status, ActionResult r)
    {
        SGManager sg = SGManager._instance;
        TeamManager tm = TeamManager._instance;
        // Wait polls go to Follow before any team state is touched.
        if (testpa == "teamwaitfighting" || testpa == "teamwaitexcuting")
        {
            Follow(r);
            return;
        }
        if (status != 1 || testpa == "teaminvite")
        {
            AllSTipManager._instance.Add(Str(r, "pstr"));
        }
        // These return before currenTeam is reassigned, so the team stays as it was.
        if (testpa == "sendexcute" || testpa == "teamfight")
        {
            return;
        }
        tm.CalChazhi(Str(r, "timechuo"));
        // The previous record is kept so the map opens only on the change into "map".
        Team old = sg.currenTeam;
        Team t = sg.currenTeam = Str(r, "team") == string.Empty ? null : new Team(Str(r, "team"));
        if (testpa == "getcaninvitelist")
        {
            List<Friend> list = new List<Friend>();
            foreach (string s in Records(Str(r, "pstr").Replace('_', '|')))
            {
                list.Add(new Friend(s));
            }
            tm.UpdateShowInviteList(list);
            tm.invitelist.SetActive(true);
        }
        if (t == null && status == 1 && (testpa == "teammatch" || testpa == "teammatching"))
        {
            tm.StartMatching();
        }
        else if (t == null && testpa != "teammatch")
        {
            tm.iswaiting = tm.ischoosing = false;
            tm.OverMatching();
            tm.TeamInterBackMain();
            tm.ChooseWjBackMain();
        }
        else if (t != null && t.teamstatus == "map" && (old == null || old.teamstatus != "map"))
        {
            // The team sets out: the map as a sortie opens it; a member's map then follows the leader's.
            tm.ischoosing = false;
            sg.sggame.SetActive(false);
            MapAnswer("chuzheng", 1, r);
            ZhandouMapManager._instance.isteamwaitfighting = t.teamleaderUid != sg.id;
        }
        else if (t != null && t.teamstatus == "choose")
        {
            if (!tm.choosewj.activeInHierarchy)
            {
                tm.OpenChooseWj();
            }
            foreach (Wujiang wj in sg.wujiangs)
            {
                wj.isSelect = false;
            }
            // Five slots: wjuid names each hero's owner and wjids the hero. This player's own
            // heroes are marked, so each must exist in sg.wujiangs.
            for (int k = 0; k < 5; k++)
            {
                if (t.wjuid[k] == sg.id)
                {
                    sg.GetWujiangById(t.wjids[k]).isSelect = true;
                }
            }
            tm.UpdateShowChooseWj();
            tm.UpdateShowChooseWjMp();
            tm.ischoosing = true;
        }
        else if (t != null && t.teamstatus == "wait")
        {
            if (testpa == "teambuild")
            {
                tm.OpenTeamInter();
            }
            else if (testpa == "teammatch" || testpa == "teammatching")
            {
                tm.OverMatching();
                tm.OpenMatachTeamInter();
            }
            tm.UpdateShowTeamWait();
            tm.iswaiting = true;
        }
    }

    // A member's game plays what the leader did on the team's map (its teamwaitfighting, or the leader's retreat during a
    // battle): the move, the battle the leader's game started, the rest, the retreat, the map's end; the map comes as the
    // server keeps it. In battle (teamwaitexcuting) the leader's game runs the choice handed on (a member's, or auto
    // battle's when the turn's 40 seconds ran out) and a member's game plays the actions the leader's game computed;
    // the poll goes on while nothing came and nothing is left to play.
    void Follow(ActionResult r)
    {
        SGManager sg = SGManager._instance;
        ZhandouMapManager m = ZhandouMapManager._instance;
        ZhandouManager z = ZhandouManager._instance;
        string e = Str(r, "event");
        // The position is read before the map is replaced, so the step's direction can be found. x
        // is compared first, so a diagonal step shows as sideways.
        Vector2 from = sg.currentMap.zhujue;
        if (Str(r, "map") != string.Empty)
        {
            sg.currentMap = new MapInfo(Str(r, "map"));
        }
        Vector2 to = sg.currentMap.zhujue;
        if (Str(r, "testpa") == "teamwaitfighting")
        {
            // A fight, a retreat or a victory ends the wait; any other event keeps it.
            m.isteamwaitfighting = sg.currenTeam != null && e != "fight" && e != "chetui" && Str(r, "pstr") != "vic";
        }
        if (e == "clicknode")
        {
            m.AddMsg("你的军队进入了" + sg.currentMap.GetCurrentNode().name, "w", 1, 1);
            m.UpdateShow();
            if (to.x < from.x)
            {
                m.Left();
            }
            else if (to.x > from.x)
            {
                m.Right();
            }
            else if (to.y > from.y)
            {
                m.Down();
            }
            else if (to.y < from.y)
            {
                m.Up();
            }
        }
        else if (e == "fight")
        {
            m.Fight(sg.currentMap.GetFightEnemy().dia, Zhenying() + Str(r, "pstr"), Str(r, "actions"));
        }
        if (e == "rest" || e == "chetui" || Str(r, "pstr") == "vic")
        {
            MapAnswer(e, 1, r);
        }
        if (Str(r, "testpa") != "teamwaitexcuting")
        {
            return;
        }
        if (Str(r, "jishi") != string.Empty)
        {
            z.SetJishiTime(Str(r, "jishi"));
            // timechuo arrives in milliseconds and is passed on in seconds.
            z.CalChazhi((long.Parse(Str(r, "timechuo")) / 1000).ToString());
            z.isjishiing = true;
        }
        if (Str(r, "excute") + Str(r, "actions") != string.Empty && z.nwj != null && z.nwj.isActioning)
        {
            // The turn's time ran out while its player had it open: the choice closes as auto battle closes it.
            z.ClearTarget();
            z.wujianginfoframe.alpha = 0;
            z.nwj.isActioning = false;
            z.nwj.sprite2.alpha = 0;
        }
        if (Str(r, "excute") != string.Empty)
        {
            // For the leader, SetAction2000 computes this choice's actions and sends them on.
            SetAction2000("sendexcute", Str(r, "excute"));
        }
        else if (Str(r, "actions") != string.Empty)
        {
            z.GetActionList(Str(r, "actions"));
            m.isteamwaitfighting = m.isteamwaitfighting || Str(r, "actions").Contains("#mapovervic#");
        }
        else
        {
            // A member keeps waiting only while in a team and with no actions left to play.
            z.isWaitExcuting = sg.currenTeam != null && z.zdactionList.Count == 0;
        }
    }

    // A teammate's message in its bubble on the screen shown: the room, the hero choice or the battle.
    static void TeamDia(Message msg)
    {
        if (SGManager._instance.currenTeam == null)
        {
            return;
        }
        // Only the first open screen in this order gets the bubble.
        if (TeamManager._instance.teamInter.activeInHierarchy)
        {
            TeamManager._instance.ShowDiaTeamInter(msg);
        }
        else if (TeamManager._instance.choosewj.activeInHierarchy)
        {
            TeamManager._instance.ShowDiaChooseWj(msg);
        }
        else if (SGManager._instance.zhandou.activeInHierarchy)
        {
            ZhandouManager._instance.ShowDia(msg);
        }
    }

    // A 点将 cell's bonus: n seconds more (A) or off (B).
    public void DianjiangMore(int n)
    {
        // n can be negative.
        wTimer += n;
    }

    public GameObject mailInter;
    public GameObject mailGrid;
    public GameObject mailPref;
    public GameObject mailInfoInter;
    public UILabel mailtitle;
    public UILabel maildesc;
    public UILabel mailitems;
    public GameObject taskInter;
    public GameObject taskGrid;
    public GameObject achieveGrid;
    public GameObject taskPref;

    // The mail window: one row a mail.
    public void OpenMails()
    {
        mailInter.SetActive(true);
        FriendsManager.ClearGrid(mailGrid);
        foreach (MailInfo m in SGManager._instance.mails)
        {
            NGUITools.AddChild(mailGrid, mailPref).GetComponent<MailPref>().UpdateShow(m);
        }
    }

    public void OpenMail(MailInfo mail)
    {
        mailInfoInter.SetActive(true);
        mailtitle.text = mail.name;
        maildesc.text = mail.desc;
        mailitems.text = string.Join(" ", mail.items);
    }

    // The tasks and achievements window: progress, 领取 or 已领取 on each row.
    public void OpenTasks()
    {
        taskInter.SetActive(true);
        FriendsManager.ClearGrid(taskGrid);
        foreach (Task t in SGManager._instance.tasks)
        {
            NGUITools.AddChild(taskGrid, taskPref).GetComponent<TaskPrefManager>().Init(t);
        }
        FriendsManager.ClearGrid(achieveGrid);
        foreach (Achieve a in SGManager._instance.achieves)
        {
            NGUITools.AddChild(achieveGrid, taskPref).GetComponent<TaskPrefManager>().Init(a);
        }
    }

    // A recharge event in detail: its name, text and dates.
    public void UpdateHuodong(Huodonginfo huodong)
    {
        System.DateTime st = huodong.starttime;
        System.DateTime en = huodong.endtime;
        huodongInter.SetActive(true);
        // Example: a start on 2 March 2024 prints "2024年3月2日".
        huodongInter.GetComponent<UILabel>().text = huodong.name + "\n" + huodong.desc + "\n" + st.Year + "年" + st.Month + "月" + st.Day + "日" + "-" + en.Year + "年" + en.Month + "月" + en.Day + "日";
    }

    public void HuodongBack()
    {
        huodongInter.SetActive(false);
        huodong.SetActive(false);
    }

    // The recruit hall: the pools open now.
    public void Zhaomu()
    {
        ZhaomuManager zm = zhaomu.GetComponent<ZhaomuManager>();
        zm.jiangyinInter.SetActive(false);
        zm.bingfuInter.SetActive(false);
        zm.main.SetActive(true);
        zhaomu.SetActive(true);
        zm.UpdateShow();
    }

    public GameObject zhudipref;
    public GameObject zhanbaoGrid;
    public GameObject zhanbaopref;
    public GameObject paihangGrid;
    public GameObject paihangpref;
    public GameObject wujiangrankGrid;
    public GameObject wujiangrankpref;
    // The base battle as played so far: its start string and its actions, for the defender's report.
    string zdinit = string.Empty;
    string zdactions = string.Empty;

    // The 驻地 button: the base screen, whose sorties attack a base.
    public void Zhudi()
    {
        SGManager._instance.zhandoutype = "gongdazhudi";
        zhudimain.SetActive(true);
        gongdazhudi.SetActive(true);
        UpdateGongdazhudi();
    }

    // Asks the server for the bases to attack (a new list once all are done), the reports and the rankings.
    public void UpdateGongdazhudi()
    {
        SetAction2000("zhudi", string.Empty);
    }

    // The bases to attack as GongdazhudiPref rows, the bases taken and the points, the player's 段位 and its rewards.
    public void UpdateShowGongdaZhudi()
    {
        SGManager sg = SGManager._instance;
        FriendsManager.ClearGrid(gongdazhudi);
        foreach (string s in sg.userzhudi.zhudienemys)
        {
            NGUITools.AddChild(gongdazhudi, zhudipref).GetComponent<GongdazhudiPref>().UpdateShow(s);
        }
        gongdazhudi.GetComponent<UILabel>().text = "击破" + sg.userzhudi.jiponum + " 积分" + sg.userzhudi.point;
        Userzhudirank rk = sg.uzdrk;
        zhudimain.GetComponent<UILabel>().text = "段位" + rk.duanwei + " 排名" + rk.rank + "\n每日奖励 " + rk.Getmeirijiangli() + "\n每周奖励 " + rk.Getmeizhoujiangli();
    }

    // The map's end of a base attack: the battle as played goes to the server for the defender's report.
    public void ZhudiOver()
    {
        if (SGManager._instance.zhandoutype == "gongdazhudi")
        {
            // Start and actions are joined by ':', e.g. "1_pve_…:a$b", the actions as
            // SetAction2000 gathered them.
            SetAction2000("zhudiover", zdinit + ":" + zdactions);
        }
    }

    // The base's answers: pstr the bases (Userzhudi), pstr2 the defence reports ('='), pstr3 the ranking by base
    // points, pstr4 the one by heroes' power, uzdrk the player's rank.
    void ZhudiBack(int status, ActionResult r)
    {
        if (status != 1)
        {
            AllSTipManager._instance.Add(Str(r, "pstr"));
            return;
        }
        SGManager sg = SGManager._instance;
        sg.GetMyWujiangs(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, Str(r, "pstr"), string.Empty, string.Empty, string.Empty, string.Empty);
        sg.uzdrk = new Userzhudirank(Str(r, "uzdrk"));
        UpdateShowGongdaZhudi();
        FriendsManager.ClearGrid(zhanbaoGrid);
        // The reports are split by '=', not by '|' as in Records.
        foreach (string s in Str(r, "pstr2") == string.Empty ? new string[0] : Str(r, "pstr2").Split('='))
        {
            NGUITools.AddChild(zhanbaoGrid, zhanbaopref).GetComponent<ZhanbaoPref>().UpdateShow(new Zhanbao(s));
        }
        FriendsManager.ClearGrid(paihangGrid);
        foreach (string s in Records(Str(r, "pstr3")))
        {
            NGUITools.AddChild(paihangGrid, paihangpref).GetComponent<ZhudiPaihangPref>().UpdateShow(new Paihang(s));
        }
        FriendsManager.ClearGrid(wujiangrankGrid);
        foreach (string s in Records(Str(r, "pstr4")))
        {
            NGUITools.AddChild(wujiangrankGrid, wujiangrankpref).GetComponent<WujiangrankPref>().UpdateShow(new Paihang(s));
        }
    }

    // The 对战 button: the PvP screen, which asks the server for a match.
    public void OpenPvp()
    {
        pvpteam.SetActive(true);
        PvpTeamManager._instance.Match();
    }

    // The defence lineup (守备): the prep screen in its defence mode, as SGManager.ZhuxianChuzhan opens it for a sortie.
    public void OpenShoubei()
    {
        SGManager._instance.zhunbeiType = "shoubei";
        SGManager._instance.sggame.SetActive(false);
        SGManager._instance.chuzhan.SetActive(true);
    }

    // The main story's chapters: those of the player's current part (篇), up to the chapter reached.
    public void UpdateZhangjie()
    {
        Userziyuan u = SGManager._instance.userziyuan;
        ShowZhangjie(zhuxian, "zhuxian", u.pianIndex, u.zhangjieIndex);
    }

    // The stage modes: the shown panel's chapter (层) buttons, as many as are unlocked.
    void ShowZhangjie(GameObject panel, string type, int pian, int num)
    {
        SGManager._instance.zhandoutype = type;
        SGManager._instance.piannow = pian;
        panel.SetActive(true);
        for (int i = 0; i < panel.transform.childCount; i++)
        {
            // Only the first num children show; num 0 hides them all.
            panel.transform.GetChild(i).gameObject.SetActive(i < num);
        }
    }

    public void Zhurong()
    {
        // The number of chapters is how many 祝融 items the player holds; Nvwa, Chiyou and Pangu do
        // the same with their items.
        ShowZhangjie(jianghun, "jianghun", 1, SGManager._instance.GetDaojuNumByName("祝融"));
    }

    public void Nvwa()
    {
        ShowZhangjie(jianghun, "jianghun", 2, SGManager._instance.GetDaojuNumByName("女娲"));
    }

    public void Chiyou()
    {
        ShowZhangjie(jianghun, "jianghun", 3, SGManager._instance.GetDaojuNumByName("蚩尤"));
    }

    public void Pangu()
    {
        ShowZhangjie(jianghun, "jianghun", 4, SGManager._instance.GetDaojuNumByName("盘古"));
    }

    public void Qinglong()
    {
        ShowZhangjie(juexing, "juexing", 1, SGManager._instance.userziyuan.qinglongIndex);
    }

    public void Baihu()
    {
        ShowZhangjie(juexing, "juexing", 2, SGManager._instance.userziyuan.baihuIndex);
    }

    public void Zhuque()
    {
        ShowZhangjie(juexing, "juexing", 3, SGManager._instance.userziyuan.zhuqueIndex);
    }

    public void Xuanwu()
    {
        ShowZhangjie(juexing, "juexing", 4, SGManager._instance.userziyuan.xuanwuIndex);
    }
}
