/*
 * Plays team dungeons with my game driven through its UI and the other players acted out by
 * calling GameServer.Handle directly: actionId 1999 creates a role and returns its Sid, actionId
 * 2000 runs one team action for that Sid and returns a reply dictionary. Enter creates the server
 * and my role, then moves the game clock to Sunday; Floor, Room and Choose each build on the step
 * before, so a test can start at the room or at the heroes' choice. After another player acts, the
 * tests wait about a second before reading my screen. Dw reads the last team the server holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// Team dungeons (组队): TM1-TM13, M12/B8 and the rules they rest on. One game plays here; the other players are played
// on the server stand-in directly, each with its own session.
public class TeamTests
{
    static GameServer server;
    static Account me;

    /// <summary>
    /// Shorthand for the game's single SGManager.
    /// </summary>
    static SGManager Sg
    {
        get { return SGManager._instance; }
    }

    static GameServer.Duiwu Dw
    {
        // The team the server made last, which is the one each test is playing.
        get { return server.Duiwus.Last(); }
    }

    // A new role enters the game on a Sunday (its clock shifted), when every shrine is open.
    static void Enter(Action<GameServer> seed = null)
    {
        server = Game.Serve();
        seed?.Invoke(server);
        Game.Start(null);
        Game.Do(Game.NewRole);
        me = server.Accounts.Last();
        // Adds whole days until Sunday: on a Wednesday (3), (7 - 3) % 7 = 4 days; on a Sunday, 0.
        Sg.timesp += (7 - (int)SGManager.GetNowTime().DayOfWeek) % 7 * 86400;
    }

    // Another player with a role, played on the stand-in: its session.
    static string Player(string name)
    {
        // Returns only the Sid from the reply.
        return (string)server.Handle(new Dictionary<string, string> { { "actionId", "1999" }, { "testpa", "createsure,u" + name + "," + name + ",ad1.0" } })["Sid"];
    }

    static Dictionary<string, object> Act(string sid, string testpa)
    {
        // The reply dictionary carries the fields tests read, such as team, pstr, actionstatus,
        // event, actions and excute.
        return server.Handle(new Dictionary<string, string> { { "actionId", "2000" }, { "Sid", sid }, { "testpa", testpa } });
    }

    static List<string> Labels(string path)
    {
        // The path is a pattern and may match anywhere in a line, so "main/[0-9]+/0" picks every
        // floor's first label.
        return Regex.Matches(Game.Screen, path + ": (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    // The team screen on 青龙祠's first floor.
    static void Floor()
    {
        // On Sunday type 0 is 青龙祠, as TM1TM3 asserts.
        Game.Do("click SGGameManager OpenTeam", "click TeamLeiClick#0 OnClick", "click TeamCengClick#0 OnClick");
    }

    // I build an open team there and 乙 matches into it: 乙's session.
    static string Room()
    {
        Floor();
        Game.Do("click TeamManager OpenTeamBuildInTer", "click TeamManager TeamBuild", "wait 0.1");
        string b = Player("乙");
        // "jx1|1" is the floor Floor opens, the one my team string shows as jx1,1.
        Act(b, "teammatch,jx1|1");
        Game.Do("wait 1.1");
        return b;
    }

    // 乙 is ready and I start: the heroes' choice.
    static string Choose()
    {
        string b = Room();
        // 乙 must be ready before my start is accepted (TM6TM7).
        Act(b, "teamzhunbei,");
        Game.Do("click TeamManager StartOrZhunbei", "wait 0.1");
        return b;
    }

    static string Msg(string content)
    {
        Account yi = server.Accounts.Find(a => a.Role == "乙");
        // A friend message from 乙's account carrying the content, for server.Deliver to hand to
        // me.
        return yi.UserId + ",乙,,," + content + ",tofriend,1700000000,15";
    }

    [Fact]
    public void TM1TM3_TodaysTypesShowTheirFloorsAndAFloorEnablesMatchAndBuild()
    {
        Enter();
        Game.Do("click SGGameManager OpenTeam");
        // On Sunday all five types are offered.
        Assert.Equal(new[] { "青龙祠", "白虎祠", "朱雀祠", "玄武祠", "盘古庙" }, Labels("leigrid/leipref/0"));
        Assert.Equal(new[] { "120/130" }, Labels("main/liangcao"));
        // No match button until a floor is chosen.
        Assert.DoesNotContain("matchBtn", Game.Screen);
        Game.Do("click TeamLeiClick#1 OnClick");
        Assert.Equal(new[] { "第一层", "第二层" }, Labels("main/[0-9]+/0"));
        Game.Do("click TeamLeiClick#0 OnClick", "click TeamCengClick#1 OnClick");
        // Type 0, floor 2 sets the battle type and the floor's two numbers.
        Assert.Equal(("juexing", 1, 2), (Sg.zhandoutype, Sg.piannow, Sg.zhangjienow));
        Assert.Equal(new[] { "青龙祠第二层" }, Labels("main/currentmapL"));
        Assert.Contains("team/main/matchBtn/matchorno: 匹配", Game.Screen);
        Assert.Contains("team/main/buildBtn\n", Game.Screen);
    }

    [Fact]
    public void TM4TM5_AMatchShowsTheDotsUntilAnotherPlayerMatchesAndAPrivateTeamTakesNoMatch()
    {
        Enter();
        Floor();
        Game.Do("click TeamManager Match", "wait 0.1");
        // The searching text gains a dot every half second.
        Assert.Equal(new[] { "正在寻找队伍。" }, Labels("main/matchl1"));
        Assert.Equal(new[] { "取消" }, Labels("matchorno"));
        Game.Do("wait 0.5");
        Assert.Equal(new[] { "正在寻找队伍。。" }, Labels("main/matchl1"));
        // A second Match cancels the search.
        Game.Do("click TeamManager Match", "wait 0.1");
        Assert.Equal(new[] { "匹配" }, Labels("matchorno"));
        Assert.Empty(Labels("main/matchl1"));
        Game.Do("click TeamManager Match", "wait 1.1");
        // 乙's match lands in my waiting open team.
        Assert.StartsWith(me.UserId + "|jx1,1|wait|open|", (string)Act(Player("乙"), "teammatch,jx1|1")["team"]);
        Game.Do("wait 1.1");
        Assert.Equal(new[] { me.Role, "乙" }, Labels("teamclick/uname"));
        Assert.Equal(new[] { "公开" }, Labels("teamType"));
        Game.Do("click TeamManager Quit", "wait 0.1", "click TeamManager OpenTeamBuildInTer");
        Assert.Equal(new[] { "青龙祠第一层" }, Labels("buildteammap"));
        // The toggle makes the team private; 丙's match then leaves me alone in it.
        Game.Do("click UIToggle OnClick", "click TeamManager TeamBuild", "wait 0.1");
        Act(Player("丙"), "teammatch,jx1|1");
        Game.Do("wait 1.1");
        Assert.Equal(new[] { "不公开" }, Labels("teamType"));
        Assert.Equal(new[] { me.Role }, Labels("teamclick/uname"));
    }

    [Fact]
    public void TM6TM7_TheRoomShowsMapMembersLevelsAndMarksAndTheStartWaitsForEveryoneReady()
    {
        Enter();
        string b = Room();
        Assert.Equal(new[] { "青龙祠第一层" }, Labels("teaminterMapl"));
        Assert.Equal(new[] { "Lv.15", "Lv.15" }, Labels("teamclick/lv"));
        Assert.Equal(new[] { "队长" }, Labels("teamclick/zb"));
        Assert.Equal(new[] { "开始" }, Labels("zborstart"));
        Assert.Equal(new[] { "01" }, Labels("teamInter/minutes"));
        // Start is refused while 乙 is not ready.
        Assert.Contains("AllSTipManager/bg/pref: 队友尚未准备", Game.TipAfter("click TeamManager StartOrZhunbei", "wait 0.1"));
        Act(b, "teamzhunbei,");
        Game.Do("wait 1.1");
        Assert.Equal(new[] { "队长", "准备" }, Labels("teamclick/zb"));
        // Once everyone is ready, start leaves the room for the heroes' choice.
        Game.Do("click TeamManager StartOrZhunbei", "wait 0.1");
        Assert.Contains("team/choosewj\n", Game.Screen);
        Assert.DoesNotContain("team/teamInter\n", Game.Screen);
    }

    [Fact]
    public void TM8TM9_TheLeaderPicksAMemberToSwapPlacesOrToHandOverTheLead()
    {
        Enter();
        Room();
        // Handing over the lead needs a selected member, and selecting myself is refused.
        Assert.Contains("pref: 选择一个目标", Game.TipAfter("click TeamManager LeaderChange"));
        Assert.Contains("pref: 已经是队长", Game.TipAfter("click TeamClick#0 OnClick", "click TeamManager LeaderChange"));
        // Selecting another place opens the swap panel with a swap button on both places.
        Game.Do("click TeamClick#0 OnClick", "click TeamClick#1 OnClick");
        Assert.Contains("team/swteamleader\n", Game.Screen);
        Assert.Equal(2, Regex.Matches(Game.Screen, "teamclick/jh\n").Count);
        Game.Do("click TeamClick#2 Jiaohuan", "wait 0.1");
        // The swap moves 乙 from place 1 to place 2 and leaves place 1 empty.
        Assert.Equal(new[] { me.Role, "", "乙" }, TeamManager._instance.teamclicks.Select(c => c.uname.text));
        // Handing the lead to 乙 turns my button into a ready button and marks 乙's place as leader.
        Game.Do("click TeamClick#2 OnClick", "click TeamManager LeaderChange", "wait 0.1");
        Assert.Equal(new[] { "准备" }, Labels("zborstart"));
        Assert.Equal("队长", TeamManager._instance.teamclicks[2].zb.text);
        Game.Do("click TeamManager StartOrZhunbei", "wait 0.1");
        Assert.Equal("准备", TeamManager._instance.teamclicks[0].zb.text);
    }

    [Fact]
    public void TM10TM11_TheInviteListHoldsMyFriendsAnInviteReachesTheTickedOneAndALeaderLeavingHandsTheTeamOn()
    {
        Enter();
        string b = Player("乙");
        Account yi = server.Accounts.Last();
        // My friend data lists 乙 and a second friend, both shown in the invite list.
        me.Data["ufd"] = "0|0|" + yi.UserId + ",乙,0,0,0,15_10091,王五,120,1700000000,1700003600,12||";
        Floor();
        // Backing out of the build panel returns to the team main screen.
        Game.Do("click TeamManager OpenTeamBuildInTer", "click TeamManager TeamBuildBack");
        Assert.Contains("team/main\n", Game.Screen);
        Game.Do("click TeamManager OpenTeamBuildInTer", "click UIToggle OnClick", "click TeamManager TeamBuild", "wait 0.1", "click TeamManager OnClickInvite", "wait 0.1");
        Assert.Equal(new[] { "乙 Lv.15", "王五 Lv.12" }, Labels("inviteGrid/invitePref/fname"));
        Game.Do("click TeamManager InviteCancel");
        Assert.DoesNotContain("invitelist", Game.Screen);
        Assert.Contains("pref: 邀请已发送", Game.TipAfter("click TeamManager OnClickInvite", "wait 0.1", "click UIToggle#0 OnClick", "click TeamManager Invite", "wait 0.1"));
        // The invite is added to 乙's messages; the regex cuts the trailing number field and ",15"
        // before comparing.
        Assert.EndsWith(me.UserId + "," + me.Role + ",乙," + yi.UserId + ",邀请你组队挑战青龙祠第1层,tofriend", Regex.Replace(yi.Data["msgs"], ",[0-9]+,15$", ""));
        // 乙's match now joins my private team.
        Assert.StartsWith(me.UserId + "|jx1,1|wait|close|", (string)Act(b, "teammatch,jx1|1")["team"]);
        Game.Do("click TeamManager Quit", "wait 0.1");
        Assert.Null(Sg.currenTeam);
        Assert.Contains("team/main\n", Game.Screen);
        Assert.StartsWith(yi.UserId + "|", (string)Act(b, "teamwaiting,")["team"]);
    }

    [Fact]
    public void TM12_EachPlayerPicksHeroesInTheCountdownTheSlotsMarkedByTheirPlacesThenConfirmsOrQuits()
    {
        Enter();
        string b = Choose();
        // The choice countdown shows between 55 and 60 seconds as minutes and seconds.
        Assert.InRange(int.Parse(Labels("cmini")[0]) * 60 + int.Parse(Labels("csec")[0]), 55, 60);
        Assert.Equal(new[] { me.Role, "乙" }, Labels("choosewj/player/uname"));
        Game.Do("click MyWujiangPref#0 OnClick", "wait 0.1");
        Act(b, "teamchoose,w2");
        Game.Do("wait 1.1");
        Assert.Equal(new[] { "赵云", "曹操" }, Labels("teamchuzhan/wjname"));
        // Each hero is marked with its player's place.
        Assert.Equal(new[] { "1P", "2P" }, Labels("teamchuzhan/userpos"));
        Assert.True(Sg.GetWujiangById("w1").isSelect);
        // Clicking a picked hero again drops it.
        Game.Do("click MyWujiangPref#0 OnClick", "wait 0.1");
        Assert.Equal(new[] { "曹操" }, Labels("teamchuzhan/wjname"));
        Game.Do("click MyWujiangPref#0 OnClick", "wait 0.1", "click TeamManager TeamChooseSure", "wait 0.1");
        Assert.Equal(new[] { "准备" }, Labels("choosewj/player/zb"));
        Game.Do("click TeamManager TeamChooseQuit", "wait 0.1");
        Assert.Null(Sg.currenTeam);
        Assert.Contains("team/main\n", Game.Screen);
        Assert.Equal(new[] { "", "曹操", "", "", "" }, Dw.Wjnames);
    }

    [Fact]
    public void TM13_ATeammatesMessageShowsInItsBubbleInTheRoomAndOnTheHeroChoice()
    {
        Enter();
        string b = Room();
        server.Deliver(me, Msg("快准备"));
        Game.Do("wait 1.1");
        Assert.Equal(new[] { "快准备" }, Labels("teamclick/diaframe/dia"));
        // The bubble is gone after five seconds.
        Game.Do("wait 5");
        Assert.Empty(Labels("teamclick/diaframe/dia"));
        Act(b, "teamzhunbei,");
        Game.Do("click TeamManager StartOrZhunbei", "wait 0.1");
        server.Deliver(me, Msg("我选曹操"));
        Game.Do("wait 1.1");
        Assert.Equal(new[] { "我选曹操" }, Labels("choosewj/player/diaframe/dia"));
    }

    [Fact]
    public void M12B8_MyGameLeadsTheTeamsMapAndBattleAndTheStandInRelaysMovesStepsAndTheMembersChoice()
    {
        // The seed edits that floor's map record on the server before Game.Start, so the game
        // loads the edited record.
        Enter(s => s.Globals["ditu,jx1,1"] = s.Globals["ditu,jx1,1"].Replace("+900+900+900+", "+90000+90000+90000+"));
        string b = Choose();
        Game.Do("click MyWujiangPref#0 OnClick", "wait 0.1");
        Act(b, "teamchoose,w2");
        Act(b, "teamchoosesure,");
        Game.Do("click TeamManager TeamChooseSure", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        Assert.All(new[] { me, server.Accounts.Last() }, a => Assert.Equal("100", a.Data["ziyuan"].Split('_')[15]));
        ZhandouMapManager._instance.nodelist.Find(n => n.node.name == "青龙祠").OnClick();
        Game.Do("wait 0.6");
        Dictionary<string, object> e = Act(b, "teamwaitfighting,");
        // 乙 polls and sees my move as a clicknode event; fields 14 and 15 of the relayed map give
        // the new position 1_0.
        Assert.Equal(("clicknode", "1_0"), (e["event"], string.Join("_", ((string)e["map"]).Split('_').Skip(14).Take(2))));
        Game.Do("wait 3");
        e = Act(b, "teamwaitfighting,");
        // The fight reaches 乙 with its start string, and my own battle string carries my place 1.
        Assert.Equal(("fight", "1_tve_" + e["pstr"]), (e["event"], Sg.zhandoustr));
        Assert.Contains("#atbefore#1#", ((string)e["actions"]).Split('$').Last());
        // My turn: my strike's actions reach 乙, ending on its unit's turn, which only 乙 may play.
        ZhandouManager._instance.targetlist.First().OnClickPerson();
        // 乙 receives exactly my Zhandou action list joined with $.
        Assert.Equal(string.Join("$", Zhandou._instance.actionlists.ConvertAll(a => a.ToStr())), Act(b, "teamwaitexcuting,")["actions"]);
        // The turn is now at place 2, and a move 乙 sends for place 1 gets actionstatus 0.
        Assert.Equal((2, 0), (Dw.TurnPos, Act(b, "sendexcute,1,,,")["actionstatus"]));
        // 乙 lets its turn's time run out: my game plays it as auto battle does.
        Dw.TurnStart -= 40;
        Game.Do("wait 1");
        Assert.Equal(1, Dw.TurnPos);
        Assert.Contains("#atbefore#1#", ((string)Act(b, "teamwaitexcuting,")["actions"]).Split('$').Last());
        // My turn with its 40 s countdown and a teammate's bubble; then 乙's choice runs in my game.
        server.Deliver(me, Msg("顶住"));
        Game.Do("wait 3");
        Assert.Equal(new[] { "赵云" }, Labels("zhandou/wujiangnamelabel"));
        // My turn's countdown reads 36 to 40 seconds.
        Assert.InRange(int.Parse(Labels("sytime")[0]), 36, 40);
        Assert.Equal(new[] { "顶住" }, Labels("zhandou/dia/dia"));
        ZhandouManager._instance.targetlist.First().OnClickPerson();
        Act(b, "teamwaitexcuting,");
        string skill = Zhandou._instance.GetWJByPoscode(2).skill1.skillname;
        // 乙 plays place 2's first skill on target 6; my game runs it and the relayed actions start
        // with that skill.
        Act(b, "sendexcute,2," + skill + ",6");
        Game.Do("wait 1");
        Assert.StartsWith(skill + "#", (string)Act(b, "teamwaitexcuting,")["actions"]);
        Assert.Equal(1, Dw.TurnPos);
    }

    [Fact]
    public void M12B8_AMembersMapFollowsTheLeadersMovesAndItsGamePlaysTheRelayedBattleToTheResult()
    {
        Enter();
        string l = Player("甲");
        Act(l, "teambuild,jx1|1,open");
        Floor();
        Game.Do("click TeamManager Match", "wait 0.1", "click TeamManager StartOrZhunbei", "wait 0.1");
        Act(l, "teamstart,");
        Act(l, "teamchoose,w1");
        Game.Do("wait 1.1", "click MyWujiangPref#0 OnClick", "wait 0.1");
        Act(l, "teamchoosesure,");
        Game.Do("click TeamManager TeamChooseSure", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        ZhandouMapManager._instance.nodelist.Find(n => n.node.name == "青龙祠").OnClick();
        Game.Do("wait 1.1");
        Assert.Equal(new[] { "0,0" }, Labels("zuobiao"));
        Act(l, "clicknode,1,0");
        Game.Do("wait 1.1");
        // The leader's clicknode moves my map to 1,0 and logs the entry.
        Assert.Equal(new[] { "1,0" }, Labels("zuobiao"));
        Assert.Contains("msggrid/msgpref: 你的军队进入了青龙祠", Game.Screen);
        // The leader's game hands on the battle's start and first actions: my unit (place 2) is to act.
        Dijun d = Sg.currentMap.GetFightEnemy();
        // The start string is built from my own map's enemy and hero data, so it matches what my
        // game expects.
        string start = "tansuo_" + d.id + "_" + Sg.currentMap.ZhujuetoStr() + d.ToStr();
        Act(l, "teamfight," + start + "$#gamestart#0#|||##1$#atbefore#2##1+0|2+0|6+0#0_0|0|0|0");
        Game.Do("wait 4");
        // My battle string carries my place 2.
        Assert.Equal("2_tve_" + start, Sg.zhandoustr);
        Assert.Equal(new[] { "赵云" }, Labels("zhandou/wujiangnamelabel"));
        Assert.InRange(int.Parse(Labels("sytime")[0]), 35, 40);
        ZhandouManager._instance.targetlist.First().OnClickPerson();
        // My strike is recorded as place 2, the chosen skill and target 6, and reaches the leader
        // as excute.
        Assert.Equal("2," + ZhandouManager._instance.nowskill.skillname + ",6", Dw.Choice);
        Assert.Equal(Dw.Choice, Act(l, "teamwaitexcuting,")["excute"]);
        // The leader's game ends the battle and takes the city: the result reaches me with my hero and my loot.
        Act(l, "sendexcute,#end#0#500|100#mapovervic#vic");
        Act(l, "checknode,");
        Game.Do("wait 6");
        Assert.Contains("zhandouresult/vicordef: 胜利", Game.Screen);
        Assert.Equal(new[] { "赵云" }, Labels("wjgrid/wjpref/wujiangname"));
        Assert.Equal(new[] { "S" }, Labels("zhandouresult/pingjia"));
        Game.Do("click ZhandouResultManager Fanhui");
        // Going back from the result leaves the team.
        Assert.Null(Sg.currenTeam);
        Assert.Contains("team/main\n", Game.Screen);
    }

    [Fact]
    public void Rules_TheWeekdayTableTheTeamRecordAndItsMapNameAndWhoMayStartMoveOrAct()
    {
        Enter();
        Dictionary<DayOfWeek, string> days = new Dictionary<DayOfWeek, string>
        {
            { DayOfWeek.Monday, "青龙祠,玄武祠,火神殿" }, { DayOfWeek.Tuesday, "白虎祠,朱雀祠,娲皇宫" }, { DayOfWeek.Wednesday, "青龙祠,玄武祠,蚩尤城" },
            { DayOfWeek.Thursday, "白虎祠,朱雀祠,火神殿" }, { DayOfWeek.Friday, "青龙祠,玄武祠,娲皇宫" }, { DayOfWeek.Saturday, "白虎祠,朱雀祠,蚩尤城" },
            { DayOfWeek.Sunday, "青龙祠,白虎祠,朱雀祠,玄武祠,盘古庙" }
        };
        for (int i = 0; i < 7; i++)
        {
            // Each pass adds a day; starting on Sunday, the seven passes go Monday through Sunday,
            // covering every weekday once.
            Sg.timesp += 86400;
            Game.Do("click SGGameManager OpenTeam");
            Assert.Equal(days[SGManager.GetNowTime().DayOfWeek], string.Join(",", Labels("leipref/0")));
        }
        string l = Player("甲"), b = Player("乙");
        Act(l, "teambuild,jx1|1,open");
        Act(b, "teammatch,jx1|1");
        // Only the leader may start.
        Assert.Equal("只有队长可以开始", Act(b, "teamstart,")["pstr"]);
        Act(b, "teamzhunbei,");
        Act(l, "teamstart,");
        Act(l, "teamchoose,w1");
        Team t = new Team((string)Act(b, "teamchoose,w3")["team"]);
        Assert.Equal(("青龙祠第一层", "choose", "甲", "乙", 15), (t.GetMapname(), t.teamstatus, t.nicknames[0], t.nicknames[1], t.teammatelv[1]));
        // Place 0 holds 甲's hero, place 1 乙's w3 and place 2 none (-1); w2 is not chosen.
        Assert.Equal((0, 1, -1, true, false), (t.GetwjPos(t.wjuid[0]), t.GetwjPos(t.wjuid[1]), t.GetwjPos(t.wjuid[2]), t.IsChoose("w3"), t.IsChoose("w2")));
        // Replacing the floor code jx1,1 with jh4,10 gives 盘古庙第十层.
        Assert.Equal("盘古庙第十层", new Team(Act(b, "teamwaiting,")["team"].ToString().Replace("jx1,1", "jh4,10")).GetMapname());
        Act(l, "teamchoosesure,");
        Act(b, "teamchoosesure,");
        // Only the leader may move on the map, and a member may not act out of turn.
        Assert.Equal("只有队长可以行动", Act(b, "clicknode,1,0")["pstr"]);
        Assert.Equal("还没轮到你", Act(b, "sendexcute,2,,,")["pstr"]);
        Assert.Equal(1, Act(l, "clicknode,1,0")["actionstatus"]);
    }
}
