/*
 * Tests the base (驻地) screens end to end. The other accounts' turns go straight to the in-process
 * GameServer through Turn, while a client plays the new role or, after LogIn, a bound account.
 * Open sets two accounts' defences and opens the base screen. Attack walks one base from the prep
 * screen, over the map, through an auto battle to its result. Base and Gongda find a base and its
 * row index in Sg.userzhudi.zhudienemys. The last test checks the row colours, report times and
 * reward tables on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using Xunit;

// The base (驻地): the bases to attack (ZD1), attacking one (ZD2), the defence reports and their replay (PV3), the
// rankings and the 段位's rewards (ZD3, PV4), the bound accounts' turns played on the stand-in, and the rules they rest on.
public class ZhudiTests
{
    /// <summary>
    /// Set by Open or by a test, then read by Turn, LogIn and the assertions.
    /// </summary>
    static GameServer server;

    static SGManager Sg
    {
        get { return SGManager._instance; }
    }

    // Another account's turn on the server stand-in.
    static Dictionary<string, object> Turn(string role, string testpa)
    {
        // Binds a session named after the role to that role's account, so the request below acts
        // for it.
        server.Sessions[role] = server.Accounts.Find(a => a.Role == role);
        return server.Handle(new Dictionary<string, string> { { "actionId", "2000" }, { "testpa", testpa }, { "Sid", role } });
    }

    // A game where that bound account logs in.
    static void LogIn(string role)
    {
        Game.Start(null);
        // Logs in with the bound account's id, through the start screen's change-account fields.
        Game.Do("wait 0.1", "click SGStartManager OnClickStartGame", "wait 0.1", "click SGStartManager ChangeId", "type loginidinput " + server.Accounts.Find(a => a.Role == role).Id, "type loginpswinput 123456", "click SGStartManager ChangeIdLogin", "wait 0.1");
    }

    // 张三 and 王五 defend with their own Lv1 hero alone (star-1 bases), 李四 and 赵六 with their starting lineup (star 6);
    // a new role opens the base screen: three of those four.
    static void Open()
    {
        server = Game.Serve();
        Turn("张三", "shoubei,,w22");
        Turn("王五", "shoubei,,w22");
        Game.Start(null);
        Game.Do(Game.NewRole);
        Game.Do("click SGGameManager Zhudi", "wait 0.1");
    }

    static List<string> Rows(string label)
    {
        // Each match is the text after "/label: " on a screen line, in screen order.
        return Regex.Matches(Game.Screen, "/" + label + ": (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    // The name of the first base of that star (or of any other than those given).
    static string Base(string star, params string[] not)
    {
        // An entry's '+' fields hold the name at [1] and the star at [2]. A null star matches any
        // base whose name is not in the list.
        return Sg.userzhudi.zhudienemys.Select(s => s.Split('+')).First(r => (star == null || r[2] == star) && !not.Contains(r[1]))[1];
    }

    static string Gongda(string name)
    {
        // A base's index in zhudienemys is also the index of its row button.
        return "click GongdazhudiPref#" + Sg.userzhudi.zhudienemys.FindIndex(s => s.Split('+')[1] == name) + " Gongda";
    }

    // Attacks that base with those heroes from the prep screen, its map and the battle in auto, to the result, and back.
    static void Attack(string name, params string[] heroes)
    {
        Game.Do(Gongda(name), "click ChuzhanShow#1 OnClick", "click ChuzhanShow#0 OnClick");
        foreach (string h in heroes)
        {
            // Picks each hero by its row index in the prep grid, matched by name.
            Game.Do("click MyWujiangPref#" + Rows("grid/[^/\n]+/wujiangname").IndexOf(h) + " OnClick");
        }
        Game.Do("click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        // The map node for the base is named after it, with "的驻地" added.
        ZhandouMapManager._instance.nodelist.Find(n => n.node.name == name + "的驻地").OnClick();
        Game.Do("wait 0.6", "click ZhandouMapManager Tiaoguo", "wait 2.5");
        // "wait 0" does nothing, so auto is switched on only when it is off.
        Game.Do(Sg.iszidong ? "wait 0" : "click ZhandouManager SetZidong");
        // Skips and waits up to 100 times until the result panel shows.
        for (int i = 0; i < 100 && !Sg.zhandouresult.activeInHierarchy; i++)
        {
            Game.Do("wait 2", "click ZhandouMapManager Tiaoguo");
        }
        Game.Do("wait 0.1", "click ZhandouResultManager Fanhui", "wait 0.1");
    }

    [Fact]
    public void ZD1_TheBaseScreenListsOtherAccountsBasesWithTheirStarsLevelsAndColours()
    {
        Open();
        // Three of the four bound roles are listed.
        Assert.Equal(3, Rows("uname").Intersect(new[] { "张三", "李四", "王五", "赵六" }).Count());
        Transform g = SGGameManager._instance.gongdazhudi.transform;
        foreach (GongdazhudiPref r in Enumerable.Range(0, g.childCount).Select(i => g.GetChild(i).GetComponent<GongdazhudiPref>()))
        {
            bool weak = r.uname.text == "张三" || r.uname.text == "王五";
            // The two one-hero defences show star 1, the full lineups star 6; every row shows
            // lv15.
            Assert.Equal(new[] { weak ? "星级1" : "星级6", "lv15", "攻打" }, new[] { r.star.text, r.lv.text, r.gongdal.text });
            // Star-1 rows are white and star-6 rows red.
            Assert.Equal(weak ? new Color(1, 1, 1) : new Color(1, 0, 0), r.uname.color);
        }
        // Only two distinct star values appear.
        Assert.Equal(2, Rows("star").Distinct().Count());
        Assert.Contains("zhudimain/gongdazhudi: 击破0 积分0", Game.Screen);
    }

    [Fact]
    public void ZD2_ATakenBaseShowsTakenAFailedOneRefusesAnotherTryAndAllDoneBringsANewList()
    {
        Open();
        string weak = Base("1"), strong = Base("6"), third = Base(null, weak, strong);
        Attack(weak, "赵云", "曹操");
        Assert.Contains("gongdazhudi: 击破1 积分1", Game.Screen);
        Assert.Contains("bg/pref: 已击破", Game.TipAfter(Gongda(weak)));
        // Attacks the strong base with only the new role's own hero, found by the role's name.
        Attack(strong, server.Accounts.Last().Role);
        // Ordinal order fixes how the Chinese labels are sorted.
        Assert.Equal(new[] { "失败", "已击破", "攻打" }, Rows("gongdal").OrderBy(g => g, StringComparer.Ordinal));
        Assert.Contains("bg/pref: 无法再次挑战", Game.TipAfter(Gongda(strong)));
        // Losing this fight writes 1 into field 2 of the defender's uzdrk.
        Assert.Equal("1", server.Accounts.Find(a => a.Role == strong).Data["uzdrk"].Split(',')[2]);
        // Retreating from the map ends the last base as a failure.
        Game.Do(Gongda(third), "click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo", "click ZhandouMapManager Chetui", "wait 0.1");
        Assert.Contains("zhandouresult/vicordef: 失败", Game.Screen);
        Game.Do("click ZhandouResultManager Fanhui", "wait 0.1");
        // With every base settled, a new list arrives and all rows read 攻打 again.
        Assert.Equal(new[] { "攻打", "攻打", "攻打" }, Rows("gongdal"));
        // Points earned before the new list stay.
        Assert.Contains("gongdazhudi: 击破1 积分1", Game.Screen);
    }

    [Fact]
    public void PV3_TheAttackedPlayerSeesTheReportAndItsReplayPlaysTheAttacksOwnBattleWithoutTheLastReplaysWinner()
    {
        Open();
        string me = server.Accounts.Last().Role, weak = Base("1");
        Attack(weak, "赵云", "曹操");
        // Kept so the replay can be checked against the battle actually fought.
        string fought = ZhandouMapManager._instance.delaypa;
        LogIn(weak);
        Game.Do("click SGGameManager Zhudi", "wait 0.1");
        Assert.Equal(new[] { me + " Lv.15" }, Rows("jingongname"));
        // The defender's report shows the attack as a 失败 within the last minute.
        Assert.Equal(new[] { "失败", "1分钟内" }, new[] { Rows("isvic")[0], Rows("time")[0] });
        Game.Do("click ZhanbaoPref#0 Huifang", "click ZhandouManager ChangeSpd");
        Assert.Equal(fought, Sg.zhandoustr);
        // Replay actions come from field 4 of the defender's stored report.
        Assert.Equal(server.Accounts.Find(a => a.Role == weak).Data["zhanbao"].Split(':')[4], Sg.zhandouactions);
        for (int i = 0; i < 100 && !Game.Screen.Contains("wintip"); i++)
        {
            Game.Do("wait 2");
        }
        Assert.Contains("zhandou/wintip/winl: " + me + "胜利了!", Game.Screen);
        // The tap dismisses the winner tip and goes back to the report list.
        Game.Do("tap", "wait 0.1");
        Assert.Contains("zhudimain/zhanbaoGrid/zhanbaopref", Game.Screen);
        Game.Do("click ZhanbaoPref#0 Huifang");
        // A second replay does not show the winner line.
        Assert.DoesNotContain("winl", Game.Screen);
    }

    [Fact]
    public void ZD3_PV4_TheRankingsByBasePointsAndHeroesPowerAndThePlayersRankWithItsRewards()
    {
        server = Game.Serve();
        // The first target's name is the first '+' part of pstr's '_' field 2.
        string target = Turn("张三", "zhudi")["pstr"].ToString().Split('_')[2].Split('+')[0];
        // One whole attack run through the server, from setting out to zhudiover.
        foreach (string s in new[] { "chuzheng,zd," + target + ",w1,w2", "clicknode,1,0", "checknode", "zhudiover,:" })
        {
            Turn("张三", s);
        }
        LogIn("张三");
        Assert.Equal(new[] { "青铜2", "勋章x20", "勋章x100 宝石x30" }, new[] { Sg.uzdrk.duanwei, Sg.uzdrk.Getmeirijiangli(), Sg.uzdrk.Getmeizhoujiangli() });
        Game.Do("click SGGameManager Zhudi", "wait 0.1");
        Assert.Contains("zhudimain: 段位青铜2 排名1\\n每日奖励 勋章x20\\n每周奖励 勋章x100 宝石x30", Game.Screen);
        string[] names = { "张三 Lv.15", "李四 Lv.15", "王五 Lv.15", "赵六 Lv.15", "张三", "李四", "王五", "赵六" };
        Assert.Equal(names, Rows("pname"));
        // Only the attacking role scored base points: 6.
        Assert.Equal(new[] { "6", "0", "0", "0" }, Rows("point").Take(4));
        // The power list shows the same value on all four rows.
        Assert.Equal(Enumerable.Repeat(Rows("point")[4], 4), Rows("point").Skip(4));
        Assert.Equal(new[] { "1", "2", "3", "4", "1", "2", "3", "4" }, Rows("rank"));
        // Six points reach 青铜2, while zero stays at 青铜3.
        Assert.Equal(new[] { "青铜2", "青铜3", "青铜3", "青铜3" }, Rows("duanwei"));
    }

    [Fact]
    public void Rules_RowStatesAndColoursAllOverReportTimesAndRewardTables()
    {
        Game.Start(null);
        GongdazhudiPref row = new GameObject("r").AddComponent<GongdazhudiPref>();
        // Each case is star, state field, expected label and name colour. State 0 reads 攻打 and
        // takes its colour from the star: 5 red, 3 orange, 2 white. States 1 and 2 are grey.
        foreach (string[] c in new[] { new[] { "5", "0", "攻打", "1,0,0" }, new[] { "3", "0", "攻打", "1,0.7,0" }, new[] { "2", "0", "攻打", "1,1,1" }, new[] { "5", "1", "已击破", "0.2,0.2,0.2" }, new[] { "1", "2", "失败", "0.2,0.2,0.2" } })
        {
            // The row string is uid+name+star+3+state.
            row.UpdateShow("u9+某+" + c[0] + "+3+" + c[1]);
            float[] rgb = c[3].Split(',').Select(float.Parse).ToArray();
            Assert.Equal(c[2], row.gongdal.text);
            Assert.Equal(new Color(rgb[0], rgb[1], rgb[2]), row.uname.color);
        }
        // One base still at state 0 means not all are done; states 1 and 2 both count as settled.
        Assert.False(new Userzhudi("0_0_a+x+1+1+1|b+y+1+1+0").AllOver());
        Assert.True(new Userzhudi("0_0_a+x+1+1+1|b+y+1+1+2").AllOver());
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // 30 s reads 1分钟内, 300 s 5分钟前, 3 h 1 min 3小时前, 2 d 1 min 2天前.
        Assert.Equal(new[] { "1分钟内", "5分钟前", "3小时前", "2天前" }, new[] { 30, 300, 3 * 3600 + 60, 2 * 86400 + 60 }.Select(s => new Zhanbao("u:x:1:i:a:" + (now - s) + ":1").GetTimeInfo()));
        Dictionary<string, string[]> rewards = new Dictionary<string, string[]> { { "王者", new[] { "勋章x100 宝石x20", "勋章x500 宝石x200" } }, { "黄金2", new[] { "勋章x70 宝石x10", "勋章x350 宝石x100" } }, { "白银1", new[] { "勋章x50", "勋章x250 宝石x60" } }, { "青铜3", new[] { "勋章x15", "勋章x80" } } };
        foreach (KeyValuePair<string, string[]> r in rewards)
        {
            // The tier name sits in comma field 7 of the rank string.
            Userzhudirank rk = new Userzhudirank("0,0,0,0,0,0,0," + r.Key + ",0,0,0,0,0,0");
            Assert.Equal(r.Value, new[] { rk.Getmeirijiangli(), rk.Getmeizhoujiangli() });
        }
    }
}
