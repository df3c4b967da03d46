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

    void Awake()
    {
        _instance = this;
    }

    public void SetAction2000(string testpa, string pa)
    {
        if (testpa == "sendexcute")
        {
            // The battle runs in the game: the choice goes to the project's battle code, its actions come back as an answer.
            // Auto battle ("pos,,,") leaves the choice to the game: the unit's first skill on an enemy.
            ZhandouWujiang z = Zhandou._instance.GetWJByPoscode(int.Parse(pa.Split(',')[0]));
            if (pa.Split(',')[1] == string.Empty)
            {
                pa = z.poscode + "," + z.skill1.skillname + "," + Zhandou._instance.GetARandomEnemy(z).poscode;
            }
            Zhandou._instance.SendExcute(pa.Replace(',', '+'));
            ZhandouManager._instance.zdactionList = new List<ZhandouAction>();
            ZhandouManager._instance.GetActionList(Actions());
            return;
        }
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
        if (testpa == "chuzheng" || testpa == "clicknode" || testpa == "checknode" || testpa == "rest" || testpa == "chetui" || testpa == "usedaoju" || testpa == "dropdaoju" || testpa == "shoubei")
        {
            MapAnswer(testpa, actionstatus, result);
        }
        SGManager sg = SGManager._instance;
        sg.JianghunAdds(Str(result, "jhadds"));
        sg.JianghunChanges(Str(result, "jhchanges"));
        sg.JianghunRemoves(Str(result, "jhremoves"));
        sg.WujiangAdds(Str(result, "wjadds"));
        sg.WujiangChanges(Str(result, "wjchanges"));
        sg.WujiangRemoves(Str(result, "wjremoves"));
        if (sg.mywujiangs.activeInHierarchy && (Str(result, "wjadds") + Str(result, "wjchanges") + Str(result, "wjremoves")) != string.Empty)
        {
            sg.UpdateShowMywujiangs(sg.currentur);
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
            AllSTipManager._intance.Add(Str(r, "pstr"));
            return;
        }
        if (testpa == "chuzheng")
        {
            sg.currentMap = new MapInfo(Str(r, "pstr"));
            sg.OpenMap();
        }
        else if (testpa == "clicknode" || testpa == "checknode")
        {
            if (Str(r, "pstr") == "vic")
            {
                m.mapoverstr = "vic";
                sg.zhandoupingjia = Str(r, "pstr4");
                if (sg.zhandouresult.activeInHierarchy)
                {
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
                // The encounter: the project's battle code starts from the string CheckFight built, in the game.
                new Zhandou(m.delaypa);
                m.delayaction = Actions();
                m.delaypa = "1_pve_" + m.delaypa;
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
            AllSTipManager._intance.Add(Str(r, "pstr"));
        }
    }

    // The battle's actions so far, as the answer a battle gives: ZhandouAction records joined by '$'.
    static string Actions()
    {
        List<string> list = Zhandou._instance.actionlists.ConvertAll(a => a.ToStr());
        return string.Join("$", list);
    }

    public void DianjiangMore(int n)
    {
    }

    public void OpenMail(MailInfo mail)
    {
    }

    public void UpdateHuodong(Huodonginfo huodong)
    {
    }

    public void HuodongBack()
    {
    }

    public void Zhaomu()
    {
    }

    public void UpdateGongdazhudi()
    {
    }

    public void UpdateShowGongdaZhudi()
    {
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
            panel.transform.GetChild(i).gameObject.SetActive(i < num);
        }
    }

    public void Zhurong()
    {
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
