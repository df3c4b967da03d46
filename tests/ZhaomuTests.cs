/*
 * Drives recruiting and events through the game client and an in-process GameServer whose random
 * source is seeded, reading Game.Screen and the SGManager state after each click. The rule tests
 * then check the pieces on their own: KachiInfo's open window, ZhaomuPrefManager's shard text
 * against GameServer.Shards, the confirm price, and the server's draw odds through Handle.
 * EnterGame keeps the server in a static field, which Z6 edits to make the server refuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using Xunit;

// Recruiting (Z1-Z6) and events (EV1) through the start's scene and the server stand-in, then the rules they rest on.
public class ZhaomuTests
{
    /// <summary>
    /// Shared by the tests of this class; each EnterGame or draw test replaces it.
    /// </summary>
    static GameServer server;

    static void EnterGame(int seed = 1)
    {
        server = Game.Serve();
        // Seeded before any draw, so a test's results repeat from run to run.
        server.random = new System.Random(seed);
        Game.Start(null);
        Game.Do(Game.NewRole);
        // Leaves a new role in the recruit hall, which every EnterGame test starts from.
        Game.Do("click SGGameManager Zhaomu");
    }

    static string Date(long seconds)
    {
        // Converts now plus the offset to the local date, written 年/月/日 as the screen prints it.
        // The offsets -86400 and 2592000 are one day back and thirty days ahead.
        DateTime d = DateTimeOffset.UtcNow.AddSeconds(seconds).LocalDateTime;
        return d.Year + "年" + d.Month + "月" + d.Day + "日";
    }

    [Fact]
    public void Z1_TheHallShowsTheLimitedPoolOpenNowAndHidesTheClosedOne()
    {
        EnterGame();
        Assert.Contains("zhaomu/main/0/0: 名将招募", Game.Screen);
        Assert.DoesNotContain("春节招募", Game.Screen);
        // Only one pool row is shown, because the closed pool is left out.
        Assert.DoesNotContain("zhaomu/main/1", Game.Screen);
    }

    [Fact]
    public void Z2_EachPoolShowsItsOddsAndTheLimitedPoolItsDates()
    {
        EnterGame();
        Game.Do("click ZhaomuManager Btn1kachiClick");
        Assert.Contains("zhaomu/jiangyinInter/jiangyinName: 名将招募", Game.Screen);
        Assert.Contains("zhaomu/jiangyinInter/jiangyinTip2: 卡池开启日期:" + Date(-86400) + "-" + Date(2592000), Game.Screen);
        Assert.Contains("SSR卡出现概率为2%", Game.Screen);
        Game.Do("click ZhaomuManager OnClickJiangyinFanhun");
        Assert.Contains("zhaomu/jiangyinInter/jiangyinName: 将印返魂", Game.Screen);
        // The doubled backslash matches the literal \n that the screen text holds.
        Assert.Contains("原魂x50出现几率为1%\\n金魂x50出现几率为5%\\n残魂x5出现几率为94%", Game.Screen);
    }

    [Fact]
    public void Z3_TheConfirmShowsThePriceAndAPlayerWithoutTheMeansGetsTheServersMessage()
    {
        EnterGame();
        SGManager sg = SGManager._instance;
        Game.Do("click ZhaomuManager OnClickJiangyinZhaomu", "click SGGameManager Zhaohuan 10");
        Assert.Contains("zhaomu/buyjiangyinInter\n", Game.Screen);
        // Ten draws show a price of 0, so the new role already has the 将印 for them.
        Assert.Contains("zhaomu/buyjiangyinInter/buyjiangyinTip: 0", Game.Screen);
        Game.Do("click ZhaomuManager Buyjiangyinzhaohuan", "wait 0.1");
        // Buying spends the 将印 down to 0 and leaves the 300 gems untouched.
        Assert.Equal(0, sg.userziyuan.jiangyin);
        Assert.Equal(300, sg.userziyuan.baoshi);
        Game.Do("click SGGameManager Zhaohuan 1");
        Assert.Contains("zhaomu/buyjiangyinInter/buyjiangyinTip: 88", Game.Screen);
        Game.Do("click ZhaomuManager Buyjiangyinzhaohuan", "wait 0.1");
        // One draw costs 88 gems: 300 - 88 = 212.
        Assert.Equal(212, sg.userziyuan.baoshi);
        Game.Do("click SGGameManager Zhaohuan 10");
        Assert.Contains("zhaomu/buyjiangyinInter/buyjiangyinTip: 880", Game.Screen);
        // 880 is more than the 212 left, so the server refuses with its message and no gems are
        // spent.
        Assert.Contains("bg/pref: 宝石不足", Game.TipAfter("click ZhaomuManager Buyjiangyinzhaohuan", "wait 0.1"));
        Assert.Equal(212, sg.userziyuan.baoshi);
    }

    [Fact]
    public void Z4_TheCardsShowRarityColourStarsOrShardsAndTheNewHeroesJoinTheList()
    {
        EnterGame();
        SGManager sg = SGManager._instance;
        int heroes = sg.wujiangs.Count;
        // The wait lets the ten results finish showing.
        Game.Do("click ZhaomuManager OnClickJiangyinZhaomu", "click SGGameManager Zhaohuan 10", "click ZhaomuManager Buyjiangyinzhaohuan", "wait 4");
        List<Wujiang> results = sg.zhaomulist;
        Assert.Equal(10, Regex.Matches(Game.Screen, "zhaomuresult/zhaomupref/wujiangname: ").Count);
        // islocked 0 marks a hero newly gained; 1 marks one already owned, which comes as shards.
        Wujiang fresh = results.First(w => w.islocked == 0);
        Wujiang owned = results.First(w => w.islocked == 1);
        // Only the new heroes are added to the list.
        Assert.Equal(heroes + results.Count(w => w.islocked == 0), sg.wujiangs.Count);
        Assert.Contains(sg.wujiangs, w => w.name == fresh.name && w.id == fresh.id);
        Assert.Contains("zhaomupref/sp: 碎片x" + GameServer.Shards(owned.ur, owned.star), Game.Screen);
        // Each star of each new hero shows one star icon.
        Assert.Equal(results.Where(w => w.islocked == 0).Sum(w => w.star), Regex.Matches(Game.Screen, "zhaomupref/starG/[0-9]: 气黄改").Count);
        // Result cards sit in the same order as zhaomulist.
        ZhaomuPrefManager card = SGGameManager._instance.zhaomuresult.transform.GetChild(results.IndexOf(owned)).GetComponent<ZhaomuPrefManager>();
        Dictionary<string, Color> colours = new Dictionary<string, Color> { { "SSR", new Color(1, 0.56f, 0) }, { "SR", new Color(0.8f, 0, 1) }, { "R", new Color(0.01f, 0.38f, 1) } };
        Assert.Equal(colours[owned.ur], card.GetComponent<UISprite>().color);
        Assert.False(SGGameManager._instance.isUping);
        // Closes the panel and makes one 将印返魂 draw, whose result is an item, not a hero.
        Game.Do("set jiangyinInter off", "click ZhaomuManager OnClickJiangyinFanhun", "click SGGameManager Zhaohuan 1", "click ZhaomuManager Buyjiangyinzhaohuan", "wait 1");
        Assert.Contains("zhaomupref/wujiangname: 残魂x5", Game.Screen);
        // Item results show no rarity label.
        Assert.DoesNotContain("zhaomupref/ur", Game.Screen);
        Assert.Equal(5, sg.GetDaojuNumByName("残魂"));
    }

    [Fact]
    public void Z5_TheBingfuButtonOpensItsPanel()
    {
        EnterGame();
        Game.Do("click ZhaomuManager OnClickBingfuzhaomu");
        Assert.Contains("zhaomu/bingfuInter\n", Game.Screen);
        Assert.DoesNotContain("zhaomu/main\n", Game.Screen);
    }

    [Fact]
    public void Z6_TheCellsFlashInTurnAndAStopAppliesItsBonus()
    {
        EnterGame();
        SGGameManager game = SGGameManager._instance;
        Game.Do("click SGGameManager Dianjiang", "wait 0.25");
        Assert.Contains("dianjiangpref/suipianname: 赵云", Game.Screen);
        Assert.Contains("dianjiangpref/bunos: A3", Game.Screen);
        // Exactly one cell is lit at a time.
        Assert.Single(game.dianjianglist, c => c.isfaguang);
        float time = game.wTimer;
        Game.Do("click DianjiangPrefManager#1 Stop");
        // After each Stop the timer must fall in the window shown.
        Assert.InRange(game.wTimer, time + 2.8f, time + 3);
        Game.Do("click DianjiangPrefManager#3 Stop");
        Assert.InRange(game.wTimer, time + 0.8f, time + 1);
        Game.Do("click DianjiangPrefManager#0 Stop");
        Assert.InRange(game.wTimer, 0.8f, 1);
        Game.Do("wait 1.5");
        Assert.True(game.wTimer <= 0);
        Assert.DoesNotContain(game.dianjianglist, c => c.isfaguang);
        // Three Stops leave three cells taken and none lit.
        Assert.Equal(3, game.dianjianglist.Count(c => c.isSelect));
        // The end: the taken cells' shards (an UP cell's tripled), A3's 粮草 and B2's 金币, one 点将 spent; none left refuses.
        Assert.DoesNotContain("sggame/dianjiang/", Game.Screen);
        // Shard text is paired by matching each spname line with the spnum line after it.
        Assert.Equal(new[] { "赵云 碎片x3", "关羽 碎片x2", "马超 碎片x3" }, Regex.Matches(Game.Screen, "/spname: (.*)\n.*/spnum: (.*)").Select(m => m.Groups[1] + " " + m.Groups[2]));
        Userziyuan u = SGManager._instance.userziyuan;
        // wjids 4, 3 and 9 are the heroes of the three taken cells.
        Assert.Equal(new[] { 15, 62, 33, 150, 170000, 2 }, new[] { u.GetSuipianNumByWjid(4), u.GetSuipianNumByWjid(3), u.GetSuipianNumByWjid(9), u.junliang, u.gold, u.dianjiang });
        string[] zy = server.Accounts.Last().Data["ziyuan"].Split('_');
        // Writes 0 into field 26 of the account's server data, the field the refusal below rests
        // on.
        zy[26] = "0";
        server.Accounts.Last().Data["ziyuan"] = string.Join("_", zy);
        Assert.Contains("bg/pref: 点将次数不足", Game.TipAfter("click SGGameManager Dianjiang", "click DianjiangPrefManager#6 Stop", "wait 1.1"));
        // The refused try leaves wjid 12's shards at 26.
        Assert.Equal(26, SGManager._instance.userziyuan.GetSuipianNumByWjid(12));
    }

    [Fact]
    public void EV1_ARechargeEventShowsItsDetailAndALimitedPoolEventOpensTheRecruitHall()
    {
        EnterGame();
        // Closes the recruit panel first, so that the later check can see the event reopen it.
        Game.Do("set zhaomu off", "click SGGameManager Huodong");
        Assert.Equal(2, Regex.Matches(Game.Screen, "huodong/huodongpref/hdname: ").Count);
        Assert.DoesNotContain("登录有礼", Game.Screen);
        Game.Do("click HuodongPref#1 OnClick");
        Assert.Contains("sggame/huodongInter: 首充礼包\\n首次充值任意金额送赵云碎片x10\\n" + Date(-86400) + "-" + Date(2592000), Game.Screen);
        Game.Do("click HuodongPref#0 OnClick");
        // Clicking the limited-pool event closes the events screen.
        Assert.DoesNotContain("sggame/huodong", Game.Screen);
        Assert.Contains("zhaomu/main/0/0: 名将招募", Game.Screen);
    }

    [Theory]
    [InlineData(-10, 10, true)]
    [InlineData(0, 10, true)]
    [InlineData(-20, -10, false)]
    [InlineData(10, 20, false)]
    public void APoolIsOpenFromItsStartToItsEnd(int start, int end, bool open)
    {
        // Points the client at a free local port, so SGManager can report the current time.
        Game.Start("127.0.0.1:" + Game.FreePort());
        long now = SGManager.GetNowTimechuo();
        // The pool string holds name_tip_start_end. Row 0,10 shows a pool is open at its start
        // second.
        Assert.Equal(open, new KachiInfo("池_提示_" + (now + start) + "_" + (now + end)).IsInTime());
    }

    [Theory]
    [InlineData("R", 2, 5)]
    [InlineData("R", 4, 15)]
    [InlineData("SR", 2, 20)]
    [InlineData("SR", 3, 30)]
    [InlineData("SSR", 3, 75)]
    public void AnOwnedHeroComesAsShardsByRarityAndStarOnTheCardAndOnTheServer(string ur, int star, int shards)
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        // A lone card is built outside any scene, to check its text.
        ZhaomuPrefManager card = new GameObject("card").AddComponent<ZhaomuPrefManager>();
        card.Init(new Wujiang { name = "刘备", ur = ur, star = star, islocked = 1 });
        card.UpdateShow();
        Assert.Equal("碎片x" + shards, card.sp.text);
        // The card and the server must agree, e.g. SR at 3 stars gives 30 shards.
        Assert.Equal(shards, GameServer.Shards(ur, star));
    }

    [Theory]
    [InlineData(10, 0, "880")]
    [InlineData(10, 3, "616")]
    [InlineData(10, 10, "0")]
    [InlineData(10, 15, "0")]
    [InlineData(1, 0, "88")]
    public void TheConfirmPriceIs88GemsForEach将印Missing(int num, int jiangyin, string price)
    {
        EnterGame();
        SGManager._instance.userziyuan.jiangyin = jiangyin;
        Game.Do("click SGGameManager Zhaohuan " + num);
        Assert.Equal(price, ZhaomuManager._instance.buyjiangyinTip.text);
    }

    [Fact]
    public void DrawsFollowTheOddsWithAnSRInTenAnSSRInTheFirstTenAndInFiftyFromOpenPoolsOnly()
    {
        // A bare server with no client, seeded with 7.
        server = GameServer.Start(Game.FreePort());
        server.random = new System.Random(7);
        Account acc = server.Accounts[0];
        // Binds session "t" to the first account, so Handle acts for it.
        server.Sessions["t"] = acc;
        List<string> urs = new List<string>();
        for (int i = 0; i < 300; i++)
        {
            string[] zy = acc.Data["ziyuan"].Split('_');
            // Refills field 1 of the account's resources each round, so 300 ten-draws never run
            // out.
            zy[1] = "100000";
            acc.Data["ziyuan"] = string.Join("_", zy);
            Dictionary<string, object> r = server.Handle(new Dictionary<string, string> { { "actionId", "2000" }, { "testpa", "usejiangyin10,normal" }, { "Sid", "t" } });
            // pstr holds the ten results split by '|', with the rarity at '_' field 34.
            string[] ten = r["pstr"].ToString().Split('|').Select(s => s.Split('_')[34]).ToArray();
            Assert.Equal(10, ten.Length);
            // Each ten-draw must hold at least one card above R.
            Assert.Contains(ten, u => u != "R");
            urs.AddRange(ten);
        }
        Assert.Contains("SSR", urs.Take(10));
        // Every run of 50 draws in order, from the first, must hold an SSR.
        for (int i = 0; i < urs.Count; i += 50)
        {
            Assert.Contains("SSR", urs.Skip(i).Take(50));
        }
        // Over 3000 draws, 40 to 130 must be SSR and 300 to 450 SR.
        Assert.InRange(urs.Count(u => u == "SSR"), 40, 130);
        Assert.InRange(urs.Count(u => u == "SR"), 300, 450);
        Dictionary<string, object> closed = server.Handle(new Dictionary<string, string> { { "actionId", "2000" }, { "testpa", "usejiangyin,春节招募" }, { "Sid", "t" } });
        // Drawing from the closed pool returns the refusal text as pstr.
        Assert.Equal("卡池未开启", closed["pstr"]);
    }
}
