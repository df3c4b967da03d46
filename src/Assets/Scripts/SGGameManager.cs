using System.Collections.Generic;
using UnityEngine;

// The in-game main screen: owns the game's channel to the server (action 2000) and the panels other scripts look at.
public class SGGameManager : MonoBehaviour
{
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
    List<ZhaomuPrefManager> zhaomucards = new List<ZhaomuPrefManager>();
    float djTimer;
    int djIndex;

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (!isUping && zhaomucards.Count > 0)
        {
            isUping = true;
            zhaomucards[0].UpdateShow();
            zhaomucards.RemoveAt(0);
        }
        if (dianjiang.activeInHierarchy && wTimer > 0 && dianjianglist.Count > 0)
        {
            wTimer -= Time.deltaTime;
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
        isSending = true;
        ActionParam param = new ActionParam();
        param["testpa"] = testpa + "," + pa;
        Debug.Log(testpa);
        Net.Instance.Send(2000, GameCallBack, param, true);
    }

    public void GameCallBack(ActionResult result)
    {
        isSending = false;
        string testpa = result.Get<string>("testpa");
        int actionstatus = result.Get<int>("actionstatus");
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
        SGManager sg = SGManager._instance;
        foreach (string s in Records(Str(result, "msgs")))
        {
            sg.userfriends.AddMessage(new Message(s));
        }
        if (testpa == "agreeaddfriend" || testpa == "disagreeaddfriend")
        {
            if (actionstatus == 1 && Str(result, "pstr") != string.Empty)
            {
                sg.userfriends.friends.Add(new Friend(Str(result, "pstr")));
            }
            FriendsManager._instance.OpenFriendInter();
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
            sg.GetMyWujiangs("", "", Str(result, "ziyuan"), "", "", "", Str(result, "tks"), Str(result, "acs"), "", "");
            OpenTasks();
        }
        sg.JianghunAdds(Str(result, "jhadds"));
        sg.JianghunChanges(Str(result, "jhchanges"));
        sg.JianghunRemoves(Str(result, "jhremoves"));
        sg.WujiangAdds(Str(result, "wjadds"));
        sg.WujiangChanges(Str(result, "wjchanges"));
        sg.WujiangRemoves(Str(result, "wjremoves"));
        if (sg.mywujiangs.activeInHierarchy && (Str(result, "wjadds") + Str(result, "wjchanges") + Str(result, "wjremoves") + Str(result, "jhchanges")) != string.Empty)
        {
            MyWujiangsManager._instance.Shuaxin();
        }
    }

    static string Str(ActionResult result, string key)
    {
        return result.Get<string>(key) ?? string.Empty;
    }

    static string[] Records(string s)
    {
        return s == string.Empty ? new string[0] : s.Split('|');
    }

    // The answer to init: the player's whole state.
    void Init(ActionResult r)
    {
        SGManager sg = SGManager._instance;
        sg.id = Str(r, "id");
        sg.timesp = long.Parse(Str(r, "timechuo")) - SGManager.GetNowTimechuo();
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

    static void Clear(GameObject go)
    {
        for (int i = go.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(go.transform.GetChild(i).gameObject);
        }
    }

    // The answer to usejiangyin / usejiangyin10: the spent 将印 or gems, and the result cards shown one by one.
    void ZhaomuBack(ActionResult r)
    {
        ZhaomuManager._instance.CloseBuyjiangyinInter();
        if (r.Get<int>("actionstatus") != 1)
        {
            GameSTipManager._intance.Add(Str(r, "pstr"));
            return;
        }
        SGManager sg = SGManager._instance;
        sg.GetMyWujiangs("", "", Str(r, "ziyuan"), "", Str(r, "dj"), "", "", "", "", "");
        sg.UpdateZhaomulist(Str(r, "pstr"), ZhaomuManager._instance.currenkachi == "fanhun");
        Clear(zhaomuresult);
        zhaomuresult.SetActive(true);
        zhaomucards.Clear();
        isUping = false;
        foreach (Wujiang wj in sg.zhaomulist)
        {
            ZhaomuPrefManager card = NGUITools.AddChild(zhaomuresult, zhaomupref).GetComponent<ZhaomuPrefManager>();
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
        Clear(huodong);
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
        dianjiang.SetActive(true);
        Clear(dianjiang);
        dianjianglist.Clear();
        foreach (string s in SGManager._instance.dianjianglist)
        {
            DianjiangPrefManager dp = NGUITools.AddChild(dianjiang, dianjiangpref).GetComponent<DianjiangPrefManager>();
            dp.UpdateShow(s);
            dianjianglist.Add(dp);
        }
        wTimer = 10;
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
        if (testpa == "checktimeoutdingdan")
        {
            sg.RemoveReceiptList();
            FriendsManager._instance.checkInter.SetActive(false);
        }
        if (actionstatus != 1)
        {
            AllSTipManager._intance.Add(Str(r, "pstr"));
            return;
        }
        sg.GetMyWujiangs(string.Empty, string.Empty, Str(r, "ziyuan"), string.Empty, Str(r, "dj"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (Str(r, "pstr2") != string.Empty)
        {
            AllSTipManager._intance.Add(Str(r, "pstr2"));
            shopWindow.SetActive(false);
        }
        if (testpa != "checktimeoutdingdan")
        {
            for (int i = shop.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(shop.transform.GetChild(i).gameObject);
            }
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
            AllSTipManager._intance.Add("支付未完成");
            return;
        }
        SGManager._instance.AddReceiptList(receipt);
    }

    public void ChuzhengGo(string info)
    {
    }

    // A 点将 cell's bonus: n seconds more (A) or off (B).
    public void DianjiangMore(int n)
    {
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

    public void UpdateGongdazhudi()
    {
    }

    public void UpdateShowGongdaZhudi()
    {
    }

    public void UpdateZhangjie()
    {
    }

    public void Zhurong()
    {
    }

    public void Nvwa()
    {
    }

    public void Chiyou()
    {
    }

    public void Pangu()
    {
    }

    public void Qinglong()
    {
    }

    public void Baihu()
    {
    }

    public void Zhuque()
    {
    }

    public void Xuanwu()
    {
    }
}
