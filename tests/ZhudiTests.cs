using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using Xunit;

// The base (驻地): the bases to attack (ZD1), attacking one (ZD2), the defence reports and their replay (PV3), the
// rankings and the 段位's rewards (ZD3, PV4), with 张三 (10001) as the second account, and the rules they rest on.
public class ZhudiTests
{
    static GameServer server;

    static SGManager Sg
    {
        get { return SGManager._instance; }
    }

    // 张三's turn on the server stand-in.
    static Dictionary<string, object> Zhangsan(string testpa)
    {
        server.Sessions["zs"] = server.Accounts[0];
        return server.Handle(new Dictionary<string, string> { { "actionId", "2000" }, { "testpa", testpa }, { "Sid", "zs" } });
    }

    // Another role, made on the server stand-in.
    static void Role(string name)
    {
        server.Handle(new Dictionary<string, string> { { "actionId", "1999" }, { "testpa", "createsure,u" + name + "," + name + ",ad1.0" } });
    }

    // A game where 张三 logs in.
    static void AsZhangsan()
    {
        Game.Start(null);
        Game.Do("wait 0.1", "click SGStartManager OnClickStartGame", "wait 0.1", "click SGStartManager ChangeId", "type loginidinput 13800000001", "type loginpswinput 123456", "click SGStartManager ChangeIdLogin", "wait 0.1");
    }

    // 张三 defends with 主公 alone (a star-1 base), other roles are made; a new role opens the base screen.
    static void Open(params string[] others)
    {
        server = Game.Serve();
        Zhangsan("shoubei,,w22");
        foreach (string o in others)
        {
            Role(o);
        }
        Game.Start(null);
        Game.Do(Game.NewRole);
        Game.Do("click SGGameManager Zhudi", "wait 0.1");
    }

    static List<string> Rows(string label)
    {
        return Regex.Matches(Game.Screen, "/" + label + ": (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    static string Gongda(string name)
    {
        return "click GongdazhudiPref#" + Sg.userzhudi.zhudienemys.FindIndex(s => s.Split('+')[1] == name) + " Gongda";
    }

    // Attacks that base with those heroes from the prep screen, its map and the battle in auto, to the result, and back.
    static void Attack(string name, params string[] heroes)
    {
        Game.Do(Gongda(name), "click ChuzhanShow#1 OnClick", "click ChuzhanShow#0 OnClick");
        foreach (string h in heroes)
        {
            Game.Do("click MyWujiangPref#" + Rows("grid/[^/\n]+/wujiangname").IndexOf(h) + " OnClick");
        }
        Game.Do("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        ZhandouMapManager._instance.nodelist.Find(n => n.node.name == name + "的驻地").OnClick();
        Game.Do("wait 0.6", "click ZhandouMapManager Tiaoguo", "wait 2.5");
        Game.Do(Sg.iszidong ? "wait 0" : "click ZhandouManager SetZidong");
        for (int i = 0; i < 100 && !Sg.zhandouresult.activeInHierarchy; i++)
        {
            Game.Do("wait 2", "click ZhandouMapManager Tiaoguo");
        }
        Game.Do("wait 0.1", "click ZhandouResultManager Fanhui", "wait 0.1");
    }

    [Fact]
    public void ZD1_TheBaseScreenListsTheOtherAccountsBasesWithTheirStarsLevelsAndColours()
    {
        Open();
        Assert.Equal(new[] { "张三", "李四" }, Rows("uname").OrderBy(n => n, StringComparer.Ordinal));
        Transform g = SGGameManager._instance.gongdazhudi.transform;
        GongdazhudiPref[] rows = Enumerable.Range(0, g.childCount).Select(i => g.GetChild(i).GetComponent<GongdazhudiPref>()).ToArray();
        GongdazhudiPref zs = rows.First(r => r.uname.text == "张三"), ls = rows.First(r => r.uname.text == "李四");
        Assert.Equal(new[] { "星级1", "lv15", "攻打" }, new[] { zs.star.text, zs.lv.text, zs.gongdal.text });
        Assert.Equal(new[] { "星级6", "lv15", "攻打" }, new[] { ls.star.text, ls.lv.text, ls.gongdal.text });
        Assert.Equal(new Color(1, 1, 1), zs.uname.color);
        Assert.Equal(new Color(1, 0, 0), ls.uname.color);
        Assert.Contains("zhudimain/gongdazhudi: 击破0 积分0", Game.Screen);
    }

    [Fact]
    public void ZD2_ATakenBaseShowsTakenAFailedOneRefusesAnotherTryAndAllDoneBringsANewList()
    {
        Open("守方");
        Attack("张三", "赵云", "曹操");
        Assert.Contains("gongdazhudi: 击破1 积分1", Game.Screen);
        Assert.Contains("bg/pref: 已击破", Game.TipAfter(Gongda("张三")));
        Attack("李四", "主公");
        Assert.Equal(new[] { "失败", "已击破", "攻打" }, Rows("gongdal").OrderBy(g => g, StringComparer.Ordinal));
        Assert.Contains("bg/pref: 无法再次挑战", Game.TipAfter(Gongda("李四")));
        Assert.Equal("1", server.Accounts[1].Data["uzdrk"].Split(',')[2]);
        Game.Do(Gongda("守方"), "click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo", "click ZhandouMapManager Chetui", "wait 0.1");
        Assert.Contains("zhandouresult/vicordef: 失败", Game.Screen);
        Game.Do("click ZhandouResultManager Fanhui", "wait 0.1");
        Assert.Equal(new[] { "攻打", "攻打", "攻打" }, Rows("gongdal"));
        Assert.Contains("gongdazhudi: 击破1 积分1", Game.Screen);
    }

    [Fact]
    public void PV3_TheAttackedPlayerSeesTheReportAndItsReplayPlaysTheAttacksOwnBattle()
    {
        Open();
        string me = server.Accounts.Last().Role;
        Attack("张三", "赵云", "曹操");
        string fought = ZhandouMapManager._instance.delaypa;
        AsZhangsan();
        Game.Do("click SGGameManager Zhudi", "wait 0.1");
        Assert.Equal(new[] { me + " Lv.15" }, Rows("jingongname"));
        Assert.Equal(new[] { "失败", "1分钟内" }, new[] { Rows("isvic")[0], Rows("time")[0] });
        Game.Do("click ZhanbaoPref#0 Huifang", "click ZhandouManager ChangeSpd");
        Assert.Equal(fought, Sg.zhandoustr);
        Assert.Equal(server.Accounts[0].Data["zhanbao"].Split(':')[4], Sg.zhandouactions);
        for (int i = 0; i < 100 && !Game.Screen.Contains("wintip"); i++)
        {
            Game.Do("wait 2");
        }
        Assert.Contains("zhandou/winl: " + me + "胜利了!", Game.Screen);
        Game.Do("tap", "wait 0.1");
        Assert.Contains("zhudimain/zhanbaoGrid/zhanbaopref", Game.Screen);
    }

    [Fact]
    public void ZD3_PV4_TheRankingsByBasePointsAndHeroesPowerAndThePlayersRankWithItsRewards()
    {
        server = Game.Serve();
        Role("守方");
        Zhangsan("zhudi");
        foreach (string s in new[] { "chuzheng,zd,10003,w1,w2", "clicknode,1,0", "checknode", "zhudiover,:" })
        {
            Zhangsan(s);
        }
        AsZhangsan();
        Assert.Equal(new[] { "青铜2", "勋章x20", "勋章x100 宝石x30" }, new[] { Sg.uzdrk.duanwei, Sg.uzdrk.Getmeirijiangli(), Sg.uzdrk.Getmeizhoujiangli() });
        Game.Do("click SGGameManager Zhudi", "wait 0.1");
        Assert.Contains("zhudimain: 段位青铜2 排名1\\n每日奖励 勋章x20\\n每周奖励 勋章x100 宝石x30", Game.Screen);
        Assert.Equal(new[] { "张三 Lv.15", "李四 Lv.15", "守方 Lv.15", "张三", "李四", "守方" }, Rows("pname"));
        Assert.Equal(new[] { "6", "0", "0", "70726", "70726", "70726" }, Rows("point"));
        Assert.Equal(new[] { "1", "2", "3", "1", "2", "3" }, Rows("rank"));
        Assert.Equal(new[] { "青铜2", "青铜3", "青铜3" }, Rows("duanwei"));
    }

    [Fact]
    public void Rules_RowStatesAndColoursAllOverReportTimesAndRewardTables()
    {
        Game.Start(null);
        GongdazhudiPref row = new GameObject("r").AddComponent<GongdazhudiPref>();
        foreach (string[] c in new[] { new[] { "5", "0", "攻打", "1,0,0" }, new[] { "3", "0", "攻打", "1,0.7,0" }, new[] { "2", "0", "攻打", "1,1,1" }, new[] { "5", "1", "已击破", "0.2,0.2,0.2" }, new[] { "1", "2", "失败", "0.2,0.2,0.2" } })
        {
            row.UpdateShow("u9+某+" + c[0] + "+3+" + c[1]);
            float[] rgb = c[3].Split(',').Select(float.Parse).ToArray();
            Assert.Equal(c[2], row.gongdal.text);
            Assert.Equal(new Color(rgb[0], rgb[1], rgb[2]), row.uname.color);
        }
        Assert.False(new Userzhudi("0_0_a+x+1+1+1|b+y+1+1+0").AllOver());
        Assert.True(new Userzhudi("0_0_a+x+1+1+1|b+y+1+1+2").AllOver());
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.Equal(new[] { "1分钟内", "5分钟前", "3小时前", "2天前" }, new[] { 30, 300, 3 * 3600 + 60, 2 * 86400 + 60 }.Select(s => new Zhanbao("u:x:1:i:a:" + (now - s) + ":1").GetTimeInfo()));
        Dictionary<string, string[]> rewards = new Dictionary<string, string[]> { { "王者", new[] { "勋章x100 宝石x20", "勋章x500 宝石x200" } }, { "黄金2", new[] { "勋章x70 宝石x10", "勋章x350 宝石x100" } }, { "白银1", new[] { "勋章x50", "勋章x250 宝石x60" } }, { "青铜3", new[] { "勋章x15", "勋章x80" } } };
        foreach (KeyValuePair<string, string[]> r in rewards)
        {
            Userzhudirank rk = new Userzhudirank("0,0,0,0,0,0,0," + r.Key + ",0,0,0,0,0,0");
            Assert.Equal(r.Value, new[] { rk.Getmeirijiangli(), rk.Getmeizhoujiangli() });
        }
    }
}
