/*
 * Drives the heroes screen with typed commands and checks the screen text and the game's in-memory
 * state against the data of a GameServer running on a free port. Each test first calls
 * EnterHeroesScreen, which starts the server, builds the scene, creates a role and shows the
 * heroes panel. Rows reads hero names back out of the screen text with a regex, and Click turns a
 * name into the row index that the click command needs, so both follow the order of the list as
 * shown. The static server field is replaced by every test, which works only because Game.cs turns
 * off test parallelization for the assembly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// Entering the game and the heroes screen: G1, G2, H1-H8, through the start's scene and the server stand-in.
public class HeroesTests
{
    /// <summary>
    /// Set by EnterHeroesScreen; the tests read its accounts, start data and globals after the game
    /// has talked to it.
    /// </summary>
    static GameServer server;

    // A new guest creates a role, enters the game with the starting account and opens the heroes screen.
    static void EnterHeroesScreen()
    {
        // Serve has to run before Start: it points Program.url at the new port, and Start(null)
        // keeps that url because it replaces Program.url only when given a url.
        server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
        // NewRole only enters the game; this set command turns on the mywujiangs panel so its rows
        // appear in the screen text.
        Game.Do("set mywujiangs on");
    }

    // The names the list rows show, in order.
    static List<string> Rows(string grid = "mywujiangsGrid", string label = "wujiangname")
    {
        // Matches lines of the form SGManager/<grid>/<row>/<label>: <text> and captures the text
        // up to the line end; [^/\n]+ allows exactly one path segment for the row, so deeper
        // nested lines are not counted, and the result keeps screen order.
        return Regex.Matches(Game.Screen, "SGManager/" + grid + "/[^/\n]+/" + label + ": (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    static void Click(string name)
    {
        // The #index is the name's position in Rows, so it is only right while the panel shows
        // that list; a name that is not shown gives IndexOf -1, and that value is passed on
        // unchanged.
        Game.Do("click MyWujiangPref#" + Rows().IndexOf(name) + " OnClick");
    }

    static Wujiang Hero(string name)
    {
        // Reads the game's own list, not the screen; List.Find returns the first match, or null
        // when no hero has that name.
        return SGManager._instance.wujiangs.Find(w => w.name == name);
    }

    /// <summary>
    /// Selects a hero, opens its details and then its message board, and upvotes the second message
    /// (#1). The count must go from 0 to 1 on screen, and the server global wjliuyan,4 must hold
    /// the new count.
    /// </summary>
    [Fact]
    public void M10_AHerosDetailsOpenItsMessageBoardAndAnUpvoteCounts()
    {
        EnterHeroesScreen();
        Click("赵云");
        Game.Do("click MyWujiangsManager OpenWujiangInfo", "click WujiangInfoManager OpenWujiangliuyan", "wait 0.1");
        Assert.Contains("liuyanPref/fn: 赵六 Lv.18\nFriendsManager/liuyanInter/liuyanPref/agreenum: 0\n", Game.Screen);
        Game.Do("click MapliuyanPref#1 Agree", "wait 0.1");
        Assert.Contains("liuyanPref/agreenum: 1\n", Game.Screen);
        Assert.Contains(",18,1,wly2", server.Globals["wjliuyan,4"]);
    }

    [Fact]
    public void G1_EnteringLoadsThePlayersDataAndTheHeroesScreenListsTheStartingHeroes()
    {
        EnterHeroesScreen();
        Account account = server.Accounts.Last();
        Assert.DoesNotContain("zhedangInter", Game.Screen);
        Assert.Equal(account.UserId, SGManager._instance.id);
        // One list row is expected per '|'-separated entry of the start data's wjs value.
        Assert.Equal(server.StartData["wjs"].Split('|').Length, Rows().Count);
        Assert.Contains("刘备", Rows());
        Assert.Equal(2, SGManager._instance.kachiinfo.Count);
        Assert.Equal("1,经验x100,金币x1000,校尉", SGManager._instance.guanqialvchanchuinfo["zhuxian,1,1"]);
    }

    [Fact]
    public void H1_TheListIsSortedByWorthAndEachRarityFilterShowsOnlyItsRarity()
    {
        EnterHeroesScreen();
        // The expected order comes from the game's own GetJiaquan, highest first;
        // OrderByDescending is stable, so tied heroes keep their list order, and the screen has to
        // break ties the same way.
        List<string> byWorth = SGManager._instance.wujiangs.OrderByDescending(w => w.GetJiaquan()).Select(w => w.name).ToList();
        Assert.Equal(byWorth, Rows());
        foreach (string ur in new string[] { "SSR", "SR", "R", "N" })
        {
            // Each filter button is Update plus the rarity. NotEmpty requires every rarity to have
            // at least one starting hero, and the count is checked against the in-memory list.
            Game.Do("click SGManager Update" + ur);
            List<string> rows = Rows();
            Assert.NotEmpty(rows);
            Assert.Equal(SGManager._instance.wujiangs.Count(w => w.ur == ur), rows.Count);
            Assert.All(rows, name => Assert.Contains(SGManager._instance.wujiangs, w => w.name == name && w.ur == ur));
        }
    }

    [Fact]
    public void H2H7_SelectingAHeroShowsItsNameLevelRankShardsAndButton()
    {
        EnterHeroesScreen();
        Assert.Contains("mywujiangs/selectedWJname: 赵云", Game.Screen);
        Assert.Contains("mywujiangs/selectWjjie: 4阶", Game.Screen);
        Assert.Contains("mywujiangs/jinshengorjiyilabel: 回收记忆", Game.Screen);
        Click("曹操");
        Assert.Contains("mywujiangs/selectedWJname: 曹操", Game.Screen);
        Assert.Contains("mywujiangs/selectWjLv: Lv.35", Game.Screen);
        Assert.Contains("mywujiangs/selectWjjie: 3阶", Game.Screen);
        Assert.Contains("mywujiangs/jinshengspnum: 碎片 160/150", Game.Screen);
        Assert.Contains("mywujiangs/jinshengorjiyilabel: 晋升", Game.Screen);
        // zhenying is changed only on the game's object, without any server call, and selecting
        // that hero afterwards must show 0/0 shards.
        Hero("校尉").zhenying = "蜀";
        Click("校尉");
        Assert.Contains("mywujiangs/jinshengspnum: 碎片 0/0", Game.Screen);
    }

    [Fact]
    public void H3H8_DetailsShowGradesSkillsLockedByAwakeningAndEquippedSouls()
    {
        EnterHeroesScreen();
        Game.Do("click MyWujiangsManager OpenWujiangInfo");
        string screen = Game.Screen;
        Assert.Contains("wujianginfodesc/wjqbname: 赵云", screen);
        Assert.Matches("wujianginfodesc/strlevel: [SABCD]\n", screen);
        Assert.Contains("wujianginfodesc/skillspname: " + Hero("赵云").skillsp.Split('=')[0], screen);
        Assert.Equal(6, Regex.Matches(screen, "wujianginfodesc/[0-9]+/jhtype: 应龙").Count);
        // The details panel is closed before the next Click, so the row click is made with the
        // panel hidden and the second OpenWujiangInfo opens it again for the other hero.
        Game.Do("set wujianginfodesc off");
        Click("吕布");
        Game.Do("click MyWujiangsManager OpenWujiangInfo");
        Assert.Contains("wujianginfodesc/skill2name: 未解锁", Game.Screen);
        Assert.Contains("wujianginfodesc/skillspname: 未解锁", Game.Screen);
        Assert.DoesNotMatch("wujianginfodesc/[0-9]+/jhtype", Game.Screen);
    }

    [Fact]
    public void H4_TheShardListShowsEveryShardAndSelectingOneShowsIt()
    {
        EnterHeroesScreen();
        Game.Do("click SGManager UpdateShowMysuipians");
        // Shard rows use a different grid and label, and they must match the suipians list in the
        // same order.
        Assert.Equal(SGManager._instance.userziyuan.suipians.Select(s => s.name), Rows("mysuipiansGrid", "suipiannameL"));
        Assert.Contains("mywujiangs/selectedSPname: 赵云碎片", Game.Screen);
        Game.Do("click WujiangSuipianManager#2 OnClick");
        Assert.Contains("mywujiangs/selectedSPname: 诸葛亮碎片", Game.Screen);
        Assert.Contains("mywujiangs/spnum: 35/50", Game.Screen);
        // Clears the shards only in memory; after the refresh no grid row remains, which shows
        // that the list is rebuilt from suipians.
        SGManager._instance.userziyuan.suipians.Clear();
        Game.Do("click SGManager UpdateShowMysuipians");
        Assert.DoesNotContain("mysuipiansGrid/", Game.Screen);
    }

    [Fact]
    public void H5_LevelUpMaterialAddsExpLevelAndGoldAndDroppingItTakesThemBack()
    {
        EnterHeroesScreen();
        Click("潘凤");
        Game.Do("click MyWujiangsManager OpenPeiyang shengji");
        Assert.DoesNotContain("精英校尉", Rows());
        Assert.DoesNotContain("刘备", Rows());
        Assert.Contains("mywujiangs/peiyangexp: 0/180", Game.Screen);
        Click("校尉");
        // The material's experience fills the 0/180 bar, the new level is the one WillLvupNum
        // predicts, and the gold is exp / 4 with integer division, so 300 exp would need 75 gold.
        int exp = Hero("校尉").GetPeiyangExp();
        Assert.Contains("mywujiangs/peiyang/1/wujiangname: 校尉", Game.Screen);
        Assert.Contains("mywujiangs/peiyangexp: " + exp + "/180", Game.Screen);
        Assert.Contains("mywujiangs/peiyanglv2: Lv." + Hero("潘凤").WillLvupNum(exp), Game.Screen);
        Assert.Contains("mywujiangs/peiyangneedgold: " + exp / 4, Game.Screen);
        // Clicking the slot row #0 gives the material back, and the bar and the gold both return
        // to 0.
        Game.Do("click PeiyangWujiangPref#0 OnClick");
        Assert.DoesNotContain("peiyang/1", Game.Screen);
        Assert.Contains("mywujiangs/peiyangexp: 0/180", Game.Screen);
        Assert.Contains("mywujiangs/peiyangneedgold: 0", Game.Screen);
    }

    [Fact]
    public void H6_StarUpTakesOnlySameStarMaterialAsManyAsTheStarAllows()
    {
        EnterHeroesScreen();
        Click("潘凤");
        Game.Do("click MyWujiangsManager OpenPeiyang shengxing");
        // Both sides are sorted, so only the set of offered materials is compared, not their
        // order.
        Assert.Equal(new string[] { "精英校尉", "校尉" }.OrderBy(n => n), Rows().OrderBy(n => n));
        Click("精英校尉");
        // After the second pick, slot 2 must still be empty, so this material is not taken.
        Click("校尉");
        Assert.Contains("mywujiangs/peiyang/1/wujiangname: 精英校尉", Game.Screen);
        Assert.DoesNotContain("peiyang/2", Game.Screen);
        Assert.Contains("mywujiangs/peiyangneedgold: 10000", Game.Screen);
    }

    [Fact]
    public void G2_AnAnswerThatAddsRemovesOrChangesHeroesShowsInTheList()
    {
        EnterHeroesScreen();
        // The answer is built from the first wjs entry and fed to GameCallBack directly, without
        // the server: wjadds is that entry under a new id and name, wjremoves drops w13, and
        // wjchanges rewrites its _40_6_ part to _39_6_, which the last assert reads back as level
        // 39.
        string zhaoyun = server.StartData["wjs"].Split('|')[0];
        ActionResult answer = new ActionResult();
        answer.values["testpa"] = "buy";
        answer.values["actionstatus"] = "1";
        answer.values["wjadds"] = zhaoyun.Replace("w1_赵云_", "w99_孙尚香_");
        answer.values["wjremoves"] = "w13";
        answer.values["wjchanges"] = zhaoyun.Replace("_40_6_", "_39_6_");
        SGGameManager._instance.GameCallBack(answer);
        Assert.Contains("孙尚香", Rows());
        Assert.DoesNotContain("潘凤", Rows());
        Assert.Equal(39, Hero("赵云").level);
    }
}
