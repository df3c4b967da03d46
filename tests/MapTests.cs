/*
 * Plays stages end to end: each test creates a role on a fresh server, then walks through the
 * chapter, prep and map screens with typed commands and checks the screen, the game's managers and
 * the account data the server holds. Sortie goes from the first main-story chapter to its map with
 * the picked heroes, Go taps a map node and waits for the move, and Fight taps enemies until the
 * map shows again. Data reads the newest account's saved strings, which the tests split on '_',
 * '.', '|' or '=' to find the field the game sent back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// Stages, sortie preparation and the adventure map: C1-C2, P1-P5, M1-M11, through the start's scene and the server stand-in.
public class MapTests
{
    static GameServer server;

    /// <summary>
    /// Read at each use, so they return the instances of the scene the current test built.
    /// </summary>
    static SGManager Sg
    {
        get { return SGManager._instance; }
    }

    static ZhandouMapManager Map
    {
        get { return ZhandouMapManager._instance; }
    }

    static void EnterGame()
    {
        // Serve runs before Start(null), so the game logs in to this test's server.
        server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
    }

    static string Data(string key)
    {
        // The newest account, which is the one EnterGame just created.
        return server.Accounts.Last().Data[key];
    }

    // The prep screen's hero rows, in order.
    static List<string> Rows()
    {
        // Only rows under chuzhan/grid count, so the heroes in the prep screen's slots are not
        // read as list rows.
        return Regex.Matches(Game.Screen, "SGManager/chuzhan/grid/[^/\n]+/wujiangname: (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    static void Pick(params string[] heroes)
    {
        foreach (string h in heroes)
        {
            // Rows is read again for each hero, so the index fits the list as it stands after the
            // previous pick.
            Game.Do("click MyWujiangPref#" + Rows().IndexOf(h) + " OnClick");
        }
    }

    // The first chapter of the main story, its prep screen, the heroes picked, 出征, the opening dialogue skipped.
    static void Sortie(params string[] heroes)
    {
        // Back here closes the stage description and leaves the prep screen open, as C2_P5 checks.
        Game.Do("click SGGameManager UpdateZhangjie", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng", "click GuanqiaDescManager Back");
        Pick(heroes);
        // The short wait lets the map open before Tiaoguo skips the opening dialogue.
        Game.Do("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo");
    }

    // A tap on the map node of that name, then the move and the server's answer.
    static void Go(string node)
    {
        // The node's OnClick is called directly; a name that is not among the shown nodes makes
        // Find return null, and the call then throws NullReferenceException.
        Map.nodelist.Find(n => n.node.name == node).OnClick();
        Game.Do("wait 0.6");
    }

    // Plays the battle on the screen: each turn the first living enemy is struck, until the map shows again.
    static void Fight()
    {
        // At most 40 one-second waits, so a battle that never ends runs out and the caller's
        // asserts fail; a new tap is made only when zdactionList is empty and a target exists.
        for (int i = 0; i < 40 && !Sg.zhandoumap.activeInHierarchy; i++)
        {
            ZhandouWujiangManager enemy = ZhandouManager._instance.targetlist.FirstOrDefault();
            if (enemy != null && ZhandouManager._instance.zdactionList.Count == 0)
            {
                enemy.OnClickPerson();
            }
            Game.Do("wait 1");
        }
    }

    [Fact]
    public void C1_EachStageModeShowsItsChaptersTextsLevelLootRationsAndDailyCount()
    {
        EnterGame();
        Game.Do("click SGGameManager UpdateZhangjie");
        // Chapter row 3 shows and row 4 does not, so the new role starts with rows up to index 3.
        Assert.Matches("zhuxian/3\n", Game.Screen);
        Assert.DoesNotContain("zhuxian/4\n", Game.Screen);
        Game.Do("click ZhangjieClick#1 OnClick");
        string s = Game.Screen;
        Assert.Contains("pianL: 黄巾篇", s);
        Assert.Contains("zhangjieIndex: 第二章", s);
        Assert.Contains("zhangjiename: 涿郡之战", s);
        Assert.Contains("needlv: 5", s);
        Assert.Contains(": 廖化碎片", s);
        Assert.Contains("needliangcao: 20", s);
        // Each mode's panel is turned off before the next mode opens, so the screen holds one
        // mode's texts at a time.
        Game.Do("click GuanqiaDescManager Back", "set zhuxian off", "click SGGameManager Qinglong", "click ZhangjieClick#1 OnClick");
        s = Game.Screen;
        Assert.Equal("juexing", Sg.zhandoutype);
        Assert.Contains("pianL: 神兽祠", s);
        Assert.Contains("zhangjiename: 青龙祠", s);
        Assert.Contains("zhangjieIndex: 第二层", s);
        Assert.Contains("needlv: 20", s);
        Assert.Contains(": 青龙之心", s);
        Assert.Contains("meiricishu: 3", s);
        Game.Do("click GuanqiaDescManager Back", "set juexing off", "click SGGameManager Zhurong", "click ZhangjieClick#0 OnClick");
        s = Game.Screen;
        Assert.Contains("pianL: 上古之地", s);
        Assert.Contains("zhangjiename: 火神殿", s);
        Assert.Contains(": 魂石x50", s);
        Assert.Contains("needliangcao: 30", s);
        Game.Do("click GuanqiaDescManager Back", "click SGGameManager Nvwa");
        Assert.DoesNotContain("jianghun/1\n", Game.Screen);
    }

    [Fact]
    public void C2_P5_ChuzhengOpensThePrepScreenAndCancelGoesBack()
    {
        EnterGame();
        Game.Do("click SGGameManager UpdateZhangjie", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng", "click GuanqiaDescManager Back");
        Assert.True(Sg.chuzhan.activeInHierarchy);
        Assert.False(Sg.sggame.activeInHierarchy);
        Assert.Contains("chuzhan/chuzhanbtn", Game.Screen);
        Assert.Contains("chuzhan/needjl: 20", Game.Screen);
        Game.Do("click ChuzhanzhunbeiManager Cancel");
        Assert.False(Sg.chuzhan.activeInHierarchy);
        Assert.True(Sg.sggame.activeInHierarchy);
    }

    [Fact]
    public void P2_PickingAHeroFillsASlotWithItsStatsAndTheSlotTakesItBack()
    {
        EnterGame();
        Game.Do("click SGGameManager UpdateZhangjie", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng");
        Pick("曹操");
        Assert.Contains("chuzhan/shuxing", Game.Screen);
        Assert.Contains("chuzhan/skill1name: 奸雄", Game.Screen);
        Assert.Matches("chuzhan/[0-9]+/wujiangname: 曹操", Game.Screen);
        // Clicking the filled slot empties it, hides the stats and clears the hero's isSelect.
        Game.Do("click ChuzhanShow OnClick");
        Assert.DoesNotMatch("chuzhan/[0-9]+/wujiangname: 曹操", Game.Screen);
        Assert.DoesNotContain("chuzhan/shuxing", Game.Screen);
        Assert.False(Sg.wujiangs.Find(w => w.name == "曹操").isSelect);
    }

    [Fact]
    public void P1_M9_TheLastLineupIsRestoredAfterARetreat()
    {
        EnterGame();
        Sortie("赵云", "关羽");
        Game.Do("click ZhandouMapManager Chetui", "wait 0.1");
        // The retreat leaves the server's saved map empty and opens the result, which is then
        // closed by hand before prep is reopened.
        Assert.Equal("", Data("map"));
        Assert.True(Sg.zhandouresult.activeInHierarchy);
        Sg.zhandouresult.SetActive(false);
        Game.Do("set sggame on", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng");
        Assert.Matches("chuzhan/[0-9]+/wujiangname: 赵云", Game.Screen);
        Assert.Matches("chuzhan/[0-9]+/wujiangname: 关羽", Game.Screen);
    }

    [Theory]
    [InlineData("UpdateZhangjie", 0, "1,1", 20, "攻占广宗", "觉醒每日", 3)]
    [InlineData("Qinglong", 1, "jx1,2", 20, "击败青龙将", "觉醒每日", 2)]
    [InlineData("Zhurong", 0, "jh1,1", 30, "击败祝融卫", "将魂每日", 2)]
    public void P3_M1_EachModesSortieSpendsRationsAndEntersTheStagesMap(string mode, int chapter, string stage, int rations, string viccon, string daily, int left)
    {
        EnterGame();
        Game.Do("click SGGameManager " + mode, "click ZhangjieClick#" + chapter + " OnClick", "click GuanqiaDescManager Chuzheng");
        Pick("赵云", "曹操");
        Game.Do("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1");
        Assert.True(Sg.zhandoumap.activeInHierarchy);
        Assert.Contains("zhandoumap/viccon: " + viccon, Game.Screen);
        Assert.Equal(new[] { "赵云", "曹操" }, Sg.currentMap.zhujues.Select(z => z.name));
        // Rations start at 120, so a 20-ration stage leaves 100 and a 30-ration stage leaves 90.
        Assert.Equal(120 - rations, Sg.userziyuan.junliang);
        Assert.Equal(left, Sg.GetDaojuNumByName(daily));
        // The saved map must begin with the stage's map global up to its first '='.
        Assert.StartsWith(server.Globals["ditu," + stage].Split('=')[0], Data("map"));
    }

    [Fact]
    public void P3_ShortOfRationsTheSortieIsRefused()
    {
        EnterGame();
        string[] zy = Data("ziyuan").Split('_');
        // Field 15 of ziyuan is set to 25 on the server and in memory, below the 30 that the
        // Zhurong stage needs.
        zy[15] = "25";
        server.Accounts.Last().Data["ziyuan"] = string.Join("_", zy);
        Game.Do("set sggame off", "set sggame on");
        Sg.userziyuan.junliang = 25;
        Game.Do("click SGGameManager Zhurong", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng");
        Pick("赵云");
        string s = Game.TipAfter("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1");
        Assert.Contains("粮草不足", s);
        Assert.False(Sg.zhandoumap.activeInHierarchy);
        Assert.True(Sg.sggame.activeInHierarchy);
    }

    [Fact]
    public void P4_TheDefenceLineupIsSavedAndShownNextTime()
    {
        EnterGame();
        Sortie("赵云");
        Game.Do("click ZhandouMapManager Chetui", "wait 0.1", "click ZhandouResultManager Fanhui", "set zhuxian off", "click SGGameManager OpenShoubei");
        Assert.Contains("chuzhan/shoubeibtn", Game.Screen);
        Assert.Matches("chuzhan/[0-9]+/wujiangname: 赵云", Game.Screen);
        Pick("张飞");
        Game.Do("click ChuzhanzhunbeiManager Shoubei", "wait 0.1");
        Assert.Equal("w1,w2,w5,w7", Sg.userziyuan.shoubei);
        // The lineup is kept both in memory and in field 28 of the account's ziyuan.
        Assert.Equal("w1,w2,w5,w7", Data("ziyuan").Split('_')[28]);
        Game.Do("click ChuzhanzhunbeiManager Cancel", "click SGGameManager OpenShoubei");
        Assert.Matches("chuzhan/[0-9]+/wujiangname: 张飞", Game.Screen);
    }

    [Fact]
    public void M2_MovesGoStepByStepCountRoundsWearVillagesAndStopAtMountainsAndRivers()
    {
        EnterGame();
        Sortie("赵云");
        Go("密林");
        Go("田野");
        Assert.Contains("zuobiao: 0,2", Game.Screen);
        // Two moves cost two of 30 rounds, leaving 28.
        Assert.Contains("round: 28/30", Game.Screen);
        Assert.Contains("强盗正在攻击村庄(4/6)", Game.Screen);
        Go("漳水");
        Assert.Contains("这里无法行走", Game.Screen);
        Assert.Contains("zuobiao: 0,2", Game.Screen);
        // The refused move leaves the position unchanged both on screen and in fields 14 and 15 of
        // the saved map.
        Assert.Equal("0,2", Data("map").Split('_')[14] + "," + Data("map").Split('_')[15]);
        foreach (string node in new string[] { "密林", "大营", "密林", "田野", "密林" })
        {
            Go(node);
        }
        Assert.Contains("村庄被攻破强盗消灭了全村", Game.Screen);
        Assert.Contains("zuobiao: 0,1", Game.Screen);
        // Five more moves wear the village down, and the saved map now stores it as abandoned at
        // 1,1.
        Assert.Contains("废弃村庄#废弃村庄#1#1", Data("map"));
    }

    [Fact]
    public void M3_TheOpeningDialoguePlaysLineByLineAndSkipEndsIt()
    {
        EnterGame();
        Game.Do("click SGGameManager UpdateZhangjie", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng", "click GuanqiaDescManager Back");
        Pick("赵云");
        Game.Do("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1");
        Assert.Contains("diaName: 刘备", Game.Screen);
        Assert.Contains(": 黄巾作乱，百姓流离", Game.Screen);
        Game.Do("wait 2");
        Assert.Contains("diaName: 关羽", Game.Screen);
        Assert.Contains("zhandoumap/tiaoguo", Game.Screen);
        Game.Do("click ZhandouMapManager Tiaoguo");
        Assert.DoesNotContain("zhandoumap/dia\n", Game.Screen);
        // An empty status means the map takes input again after the skip.
        Assert.Equal("", Map.status);
    }

    [Fact]
    public void M4_AnEncounterPlaysItsDialogueThenTheBattleOpensWithBothSidesAndAWinGoesBackToTheMap()
    {
        EnterGame();
        Sortie("赵云", "曹操");
        Go("官道");
        Assert.Contains("diaName: 黄巾斥候", Game.Screen);
        Game.Do("wait 2");
        string s = Game.Screen;
        Assert.True(Sg.zhandou.activeInHierarchy);
        Assert.Contains("wjcontainer/pref/wujiangnameLabel: 赵云", s);
        Assert.Contains("wjcontainer/pref/wujiangnameLabel: 曹操", s);
        Assert.Contains("wjcontainer/ePref/wujiangnameLabel: 黄巾斥候", s);
        Fight();
        Assert.True(Sg.zhandoumap.activeInHierarchy);
        Assert.Empty(Sg.currentMap.GetCurrentNode().enemylist);
        // After the win, the node's enemies are gone both in memory and from the saved map's
        // second node segment.
        Assert.DoesNotContain("#1_", Data("map").Split('.')[1]);
        Assert.Equal("500", Data("map").Split('_')[8]);
    }

    [Fact]
    public void M5_M7_AnAmbushCostsTroopsAPickedItemIsListedAndItemsAreUsedAndDropped()
    {
        EnterGame();
        Sortie("赵云");
        Go("密林");
        ZhandouWujiang zy = Sg.currentMap.zhujues[0];
        Assert.Contains("中了伏兵的箭雨,死伤惨重", Game.Screen);
        // The ambush cut max troops by a twentieth of hp, and the saved map must hold the same max
        // and troops.
        Assert.Equal(zy.hp - zy.hp / 20, zy.hpmaxnow);
        Assert.Contains("+" + zy.hpmaxnow + "+" + zy.hpnow + "+", Data("map"));
        Game.TipAfter("click ZhandouMapManager Tiaoguo");
        Go("田野");
        Assert.Contains("七星刀图", Sg.daojus.Select(d => d.name));
        Assert.Contains("|七星刀图_0_七星刀图__0_0_0_1", Data("dj"));
        Game.Do("click ZhandouMapManager OnClickDaoju");
        // The bag holds two items after the pickup; using the first one here finds nothing, and
        // the second cannot be used.
        Assert.Contains("daojunum: 2/80", Game.Screen);
        Game.Do("click MapDaojuClick#0 OnClick", "click ZhandouMapManager UseDaoju", "wait 0.1");
        Assert.Contains("这里没有宝藏", Game.Screen);
        Game.Do("click MapDaojuClick#1 OnClick");
        Assert.Contains("此道具不可使用", Game.TipAfter("click ZhandouMapManager UseDaoju"));
        Game.Do("click MapDaojuClick#1 OnClick", "click ZhandouMapManager DropDaoju", "wait 0.1");
        Assert.Contains("daojunum: 1/80", Game.Screen);
        Assert.DoesNotContain("七星刀图", Data("dj"));
        Game.Do("click ZhandouMapManager DaojuBack");
        Assert.Equal("", Map.status);
    }

    [Fact]
    public void M6_TheOverviewShowsExploredNodesCitiesAndVillagesAndHidesTheRest()
    {
        EnterGame();
        Sortie("赵云");
        Game.Do("click ZhandouMapManager SmallMapOpen");
        string s = Game.Screen;
        Assert.Contains("smallmapnode: 大营", s);
        Assert.Contains("smallmapnode: 广宗", s);
        Assert.Contains("smallmapnode: 官道", s);
        Assert.DoesNotContain("smallmapnode: 树林", s);
        // Twelve nodes show in the overview, one of which is shown and one is hidden.
        Assert.Equal(12, Regex.Matches(s, "smallmapnode: ").Count);
        Game.Do("click ZhandouMapManager NodesMapOpen");
        Assert.False(Map.smallmapInter.activeInHierarchy);
    }

    [Fact]
    public void M8_RestInCampRestoresTroopsAndElsewhereIsRefused()
    {
        EnterGame();
        Sortie("赵云");
        Go("密林");
        Game.Do("click ZhandouMapManager Rest");
        Assert.Contains("城池，营寨和祠中休息可以让士兵恢复体力", Game.Screen);
        Go("大营");
        ZhandouWujiang zy = Sg.currentMap.zhujues[0];
        int before = zy.hpnow;
        Game.Do("click ZhandouMapManager Rest", "wait 0.1");
        Assert.Equal(zy.hpmaxnow, zy.hpnow);
        Assert.Contains("赵云的" + (zy.hpnow - before) + "名士兵恢复了战斗力", Game.Screen);
        Assert.Contains("+" + zy.hpnow + "+", Data("map"));
        // The two moves and the rest each cost a round: 30 - 3 = 27.
        Assert.Contains("round: 27/30", Game.Screen);
    }

    [Fact]
    public void M11_TakingTheCityEndsTheMapAndOpensTheResult()
    {
        EnterGame();
        Sortie("赵云", "曹操", "诸葛亮");
        foreach (string node in new string[] { "官道", "村庄", "小路", "荒野", "广宗" })
        {
            Go(node);
            // Tiaoguo before and after each fight skips the node's dialogues, so the next Go
            // starts on a settled map.
            Game.Do("click ZhandouMapManager Tiaoguo", "wait 0.1");
            Fight();
            Game.Do("click ZhandouMapManager Tiaoguo", "wait 0.1");
        }
        Assert.Equal("vic", Map.mapoverstr);
        Assert.True(Sg.zhandouresult.activeInHierarchy);
        Assert.Contains("zhandouresult/vicordef: 胜利", Game.Screen);
        // Five fights end at round 20 of 30, which the result rates A, with the 20% bonus; each of
        // the three heroes gets EXP+1500.
        Assert.Equal("20/30", Map.round.text);
        Assert.Contains("zhandouresult/pingjia: A", Game.Screen);
        Assert.Contains("经验和金币及将魂额外增加20%", Game.Screen);
        Assert.Equal(3, Regex.Matches(Game.Screen, "wjgrid/wjpref/addexp: EXP\\+1500").Count);
        Assert.Contains("itemgrid/itempref/num: 300", Game.Screen);
        Assert.Equal("", Data("map"));
        Game.Do("click ZhandouResultManager Fanhui");
        Assert.True(Sg.sggame.activeInHierarchy);
        Assert.Contains("zhuxian/3\n", Game.Screen);
    }

    [Fact]
    public void M11_TakingTheFurthestChapterOpensTheNextOne()
    {
        EnterGame();
        // Chapter #2 is the furthest open one; winning it raises zhangjieIndex to 4 in memory and
        // in field 17 of the saved ziyuan.
        Game.Do("click SGGameManager UpdateZhangjie", "click ZhangjieClick#2 OnClick", "click GuanqiaDescManager Chuzheng", "click GuanqiaDescManager Back");
        Pick("赵云");
        Game.Do("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        Go("青州");
        Game.Do("click ZhandouMapManager Tiaoguo", "wait 0.1");
        Fight();
        Game.Do("click ZhandouMapManager Tiaoguo", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        Assert.True(Sg.zhandouresult.activeInHierarchy);
        Game.Do("click ZhandouResultManager Fanhui");
        Assert.Contains("zhuxian/4\n", Game.Screen);
        Assert.Equal(4, Sg.userziyuan.zhangjieIndex);
        Assert.Equal("4", Data("ziyuan").Split('_')[17]);
    }

    [Fact]
    public void M10_TheMapsMessageBoardListsItsMessagesAndAnUpvoteCounts()
    {
        EnterGame();
        Sortie("赵云");
        Game.Do("click FriendsManager OpenMapliuyan", "wait 0.1");
        Assert.Contains("liuyanPref/fn: 赵六 Lv.18\nFriendsManager/liuyanInter/liuyanPref/agreenum: 5\n", Game.Screen);
        Assert.True(FriendsManager._instance.IsFriendInterActive());
        // The first message (#0) goes from 5 to 6 on screen, and the server global liuyan,1 must
        // hold the new count.
        Game.Do("click MapliuyanPref#0 Agree", "wait 0.1");
        Assert.Contains("liuyanPref/agreenum: 6\n", Game.Screen);
        Assert.Contains(",18,6,ly2", server.Globals["liuyan,1"]);
    }
}
