using UnityEngine;
using System;

// The PvP screen (对战): the match, the bans and picks in turn, and the series of fights with a report row each.
public class PvpTeamManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts reach whichever instance awoke last.
    /// </summary>
    public static PvpTeamManager _instance;
    public PvpZhanbaoPref currenzhanbao;
    /// <summary>
    /// When true, AddZB only stores the fight, and Update opens it two seconds later. This gives
    /// the report rows time to show the last result.
    /// </summary>
    public bool iswillfight;

    public UILabel pname1;
    public UILabel pname2;
    public UILabel ban1;
    public UILabel ban2;
    public UILabel picks1;
    public UILabel picks2;
    public UILabel turn;
    public UILabel outcome;
    public GameObject wjGrid;
    public GameObject zhanbaoGrid;
    public GameObject zhanbaoPref;
    public GameObject fanhuiBtn;

    /// <summary>
    /// Poll flag. One second after it is set, Update sends "pvpwaiting" once and clears it.
    /// </summary>
    public bool iswaiting;
    public float waitingTimer;
    public float fightTimer;
    string fightinit;
    string fightaction;

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        Pvpteam pt = SGManager._instance.currentPvpteam;
        if (pt != null && (pt.teamstatus == "ban" || pt.teamstatus == "pick"))
        {
            // Whole seconds left in the turn, floored at 0 so the label never counts below zero.
            // For example, 7.9 s left shows 7.
            int se = Math.Max(0, (int)(pt.waitTime - SGManager.GetNowTime()).TotalSeconds);
            turn.text = "轮到" + pt.nicknames[pt.currentindex] + (pt.teamstatus == "ban" ? "禁将 " : "选将 ") + se + "秒";
            // Once the count reaches 0, polling starts even on the player's own turn, so the
            // screen keeps asking the server after the time has run out.
            iswaiting = iswaiting || se == 0;
        }
        if (iswaiting)
        {
            waitingTimer += Time.deltaTime;
            if (waitingTimer >= 1.0f)
            {
                // Cleared before the request, so at most one "pvpwaiting" goes out per second.
                waitingTimer = 0;
                iswaiting = false;
                SGGameManager._instance.SetAction2000("pvpwaiting", string.Empty);
            }
        }
        if (iswillfight)
        {
            fightTimer += Time.deltaTime;
            if (fightTimer >= 2.0f)
            {
                fightTimer = 0;
                iswillfight = false;
                // Uses the init and action stored by the last AddZB call.
                SGManager._instance.OpenPvpZhandou(fightinit, fightaction);
            }
        }
    }

    // Asks the server for a match; the screen starts empty.
    public void Match()
    {
        // Cleared first, so Update stops the countdown and IsCanpick refuses every hero until a
        // record arrives.
        SGManager._instance.currentPvpteam = null;
        FriendsManager.ClearGrid(zhanbaoGrid);
        FriendsManager.ClearGrid(wjGrid);
        pname1.text = pname2.text = ban1.text = ban2.text = picks1.text = picks2.text = outcome.text = string.Empty;
        turn.text = "正在匹配...";
        fanhuiBtn.SetActive(false);
        iswillfight = false;
        SGGameManager._instance.SetAction2000("pvpmatch", string.Empty);
    }

    // The server's answers: the record (empty while the match is sought), a refusal, and once both sides have picked
    // the series' fights. While it is the other side's turn, or the player's own has run out, the screen polls.
    public void PvpBack(string info, string msg, string inits, string actions)
    {
        if (msg != string.Empty)
        {
            AllSTipManager._instance.Add(msg);
        }
        if (info == string.Empty)
        {
            // No record yet: ask again in a second.
            iswaiting = true;
            return;
        }
        // Each answer replaces the whole record rather than updating it.
        Pvpteam pt = SGManager._instance.currentPvpteam = new Pvpteam(info);
        UpdateShow();
        if (pt.teamstatus == "fight")
        {
            turn.text = "对战开始";
            pt.GetAllInits(inits);
            pt.GetAllActions(actions);
            // Only the first fight of the series is opened here.
            AddZB(pt.allinits[0], pt.allactions[0]);
            return;
        }
        // Polls while the current slot belongs to the other side. On the player's own turn it
        // waits for a ban or a pick instead.
        iswaiting = pt.teammateuids[pt.currentindex] != SGManager._instance.id;
    }

    // Both players, their bans and picks, and the heroes the player may ban or pick now.
    public void UpdateShow()
    {
        Pvpteam pt = SGManager._instance.currentPvpteam;
        pname1.text = pt.nicknames[0] + " Lv." + pt.teammatelv[0];
        pname2.text = pt.nicknames[1] + " Lv." + pt.teammatelv[1];
        ban1.text = "禁用:" + pt.teammatebanids[0];
        ban2.text = "禁用:" + pt.teammatebanids[1];
        picks1.text = string.Join(" ", Array.FindAll(pt.teammatewujiangs1name, n => n != string.Empty));
        picks2.text = string.Join(" ", Array.FindAll(pt.teammatewujiangs2name, n => n != string.Empty));
        // The hero list is rebuilt on every answer, tagged "pvpbp".
        SGManager._instance.JiazaiWujiangsStart(wjGrid, SGManager._instance.wujiangs, "pvpbp");
    }

    // A hero may be banned or picked on the player's own turn, when no side has banned or picked one of its name.
    public bool IsCanpick(string wjid)
    {
        Pvpteam pt = SGManager._instance.currentPvpteam;
        Wujiang wj = SGManager._instance.GetWujiangById(wjid);
        if (pt == null || wj == null || (pt.teamstatus != "ban" && pt.teamstatus != "pick") || pt.teammateuids[pt.currentindex] != SGManager._instance.id)
        {
            return false;
        }
        // Bans and picks are compared by hero name, so two of the player's heroes with the same
        // name count as one.
        return Array.IndexOf(pt.teammatebanids, wj.name) < 0 && Array.IndexOf(pt.teammatewujiangs1name, wj.name) < 0 && Array.IndexOf(pt.teammatewujiangs2name, wj.name) < 0;
    }

    // Sends the ban or the pick that the phase asks for.
    public void PvpPick(string wjid)
    {
        SGGameManager._instance.SetAction2000(SGManager._instance.currentPvpteam.teamstatus == "ban" ? "pvpban" : "pvppick", wjid);
    }

    // A fight of the series: its report row becomes the current one and the fight opens, after a pause where it
    // follows a fight whose result the rows just showed.
    public void AddZB(string init, string action)
    {
        currenzhanbao = NGUITools.AddChild(zhanbaoGrid, zhanbaoPref).GetComponent<PvpZhanbaoPref>();
        // Row numbers start at 1, so a record index of 0 shows as 1.
        currenzhanbao.Init(SGManager._instance.currentPvpteam.index + 1, init);
        fightinit = init;
        fightaction = action;
        if (!iswillfight)
        {
            SGManager._instance.OpenPvpZhandou(init, action);
        }
    }

    // The series is over: the side that won its last fight has won it; the back button leads to the main screen.
    public void FightOver()
    {
        Pvpteam pt = SGManager._instance.currentPvpteam;
        // teamcode is 1 or 2, so subtracting one gives the index into the per-side arrays;
        // teamcode 1 gives index 0.
        int w = currenzhanbao.teamcode - 1;
        outcome.text = (pt.teammateuids[w] == SGManager._instance.id ? "胜利！" : "失败！") + pt.nicknames[w] + "赢得了对战";
        fanhuiBtn.SetActive(true);
    }

    public void Fanhui()
    {
        SGManager._instance.currentPvpteam = null;
        gameObject.SetActive(false);
    }
}
