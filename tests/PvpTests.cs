/*
 * Drives PvP matches end to end. The game under test plays one side through scripted clicks and
 * waits, while the other account's moves go straight to the test server's handler. Results are
 * read back from the rendered screen text or from the parsed team data. Match and As share the
 * static server and accounts, so a test must set server before any As call. The third test plays
 * both sides on the server alone and replays the returned fight data to check first strike,
 * damage, carried-over troops and the end of the series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// PvP (对战): the match and the bans and picks in turn (PV1), the series played fight after fight (PV2), and the rules
// they rest on. The second player's turns are played on the server stand-in directly.
public class PvpTests
{
    /// <summary>
    /// Shared by Match and As; every test that builds a new server overwrites it.
    /// </summary>
    static GameServer server;
    static Account me;
    static Account zhangsan;

    // 张三 asks for a match first; a new guest enters the game and opens the PvP screen, and is paired as side 2.
    static void Match()
    {
        server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
        // NewRole adds the guest's account last, while the opponent is the first account, which
        // was already on the server.
        me = server.Accounts.Last();
        zhangsan = server.Accounts[0];
        As(zhangsan, "pvpmatch");
        Game.Do("click SGGameManager OpenPvp", "wait 0.1");
    }

    // A player's command on the server stand-in, as its game sends it.
    static Dictionary<string, object> As(Account a, string cmd, string args = "")
    {
        // The session id comes from the user id and is bound to the account before every call, so
        // Handle resolves the sender; the reply carries the answer fields (pstr, pstr2, pstr3,
        // pstr4) that the tests read.
        server.Sessions["pvp" + a.UserId] = a;
        return server.Handle(new Dictionary<string, string> { { "Sid", "pvp" + a.UserId }, { "actionId", "2000" }, { "testpa", cmd + "," + args } });
    }

    static string Shown(string name)
    {
        // Takes the first 'pvpteam/<name>: ' line of the screen text; when there is no such line
        // the failed match's group is empty, which the outcome polling in PV2 relies on.
        return Regex.Match(Game.Screen, "pvpteam/" + name + ": (.*)").Groups[1].Value;
    }

    static List<string> Rows(string label)
    {
        // Unlike Shown, any path ending in the label counts and every match is kept in screen
        // order, so repeated rows such as the hero list or one result per fight all come back.
        return Regex.Matches(Game.Screen, "/" + label + ": (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    [Fact]
    public void PV1_BansAndPicksGoInTurnABannedOrTakenHeroIsRefusedAndEachSidesPicksShowOnBothScreens()
    {
        Match();
        Assert.Equal(new[] { "张三 Lv.15", me.Role + " Lv.15" }, new[] { Shown("pname1"), Shown("pname2") });
        Assert.StartsWith("轮到张三禁将", Shown("turn"));
        Assert.Empty(Rows("wujiangname"));
        As(zhangsan, "pvpban", "w1");
        // The other side's move is made on the server directly, so the screen is checked only
        // after this wait has given the game time to show it.
        Game.Do("wait 1.1");
        Assert.Equal("禁用:赵云", Shown("ban1"));
        Assert.StartsWith("轮到" + me.Role + "禁将", Shown("turn"));
        // Once it is this side's turn the hero list fills, and its first row, 曹操, is what the next
        // click bans.
        Assert.Equal(new[] { "曹操", "诸葛亮" }, Rows("wujiangname").Take(2));
        Game.Do("click MyWujiangPref#0 OnClick");
        Assert.Equal("禁用:曹操", Shown("ban2"));
        // w2 is the hero this side has just banned, so the server's refusal text comes back in
        // pstr2.
        Assert.Equal("该武将已被禁用", As(zhangsan, "pvppick", "w2")["pstr2"]);
        As(zhangsan, "pvppick", "w3");
        Game.Do("wait 1.1");
        Assert.DoesNotContain("诸葛亮", Rows("wujiangname"));
        // A taken hero leaves the list and is also refused by the manager's own pick check.
        Assert.False(PvpTeamManager._instance.IsCanpick("w3"));
        Game.Do("click MyWujiangPref#0 OnClick");
        Assert.Equal(new[] { "诸葛亮", "吕布" }, new[] { Shown("picks1"), Shown("picks2") });
        Assert.Empty(Rows("wujiangname"));
        Dictionary<string, object> r = As(zhangsan, "pvppick", "w4");
        Assert.Equal("该武将已被选择", r["pstr2"]);
        // The refusal still returns the whole team string, and its field at index 21 holds this
        // side's pick.
        Assert.Equal("吕布+骑+w4", ((string)r["pstr"]).Split('_')[21]);
    }

    [Fact]
    public void PV2_TheSeriesPlaysFightAfterFightOnBothGamesEachRowShowsItsWinnerAndTheEndLeadsBack()
    {
        Match();
        As(zhangsan, "pvpban", "w1");
        Game.Do("wait 1.1", "click MyWujiangPref#0 OnClick");
        // Six rounds of picks: the opponent picks first each round, and this side always takes the
        // top row of what remains.
        foreach (string id in new[] { "w22", "w21", "w20", "w18", "w14", "w13" })
        {
            As(zhangsan, "pvppick", id);
            Game.Do("wait 1.1", "click MyWujiangPref#0 OnClick");
        }
        Pvpteam pt = SGManager._instance.currentPvpteam;
        Assert.Equal("第1场 " + zhangsan.Role + " VS 诸葛亮", PvpTeamManager._instance.currenzhanbao.desc.text);
        // The opponent's copy of the fight inits may differ only in the leading field, which is 1
        // for its side; the rest must match this game's list.
        string[] theirs = ((string)As(zhangsan, "pvpwaiting")["pstr3"]).Split('=');
        Assert.Equal(pt.allinits.Select(i => i.Substring(1)), theirs.Select(i => i.Substring(1)));
        Assert.All(theirs, i => Assert.StartsWith("1_pvp_", i));
        // Polls in one-second steps, at most 300 of them, until an outcome line appears.
        for (int i = 0; i < 300 && Shown("outcome") == ""; i++)
        {
            Game.Do("wait 1");
        }
        Assert.Equal("胜利！" + me.Role + "赢得了对战", Shown("outcome"));
        Assert.Equal(pt.allinits.Count, Rows("result").Count);
        Assert.Equal(new[] { "第1场 " + zhangsan.Role + " VS 诸葛亮", "第2场 年迈校尉 VS 诸葛亮" }, Rows("desc").Take(2));
        // This side's first hero wins every fight, so it stays in for the whole series.
        Assert.All(Rows("result"), s => Assert.Equal(me.Role + "的诸葛亮胜", s));
        Game.Do("click PvpTeamManager Fanhui");
        Assert.DoesNotContain("pvpteam", Game.Screen);
        Assert.Contains("SGManager/sggame\n", Game.Screen);
    }

    [Fact]
    public void TheSeriesGoesPickByPickTheFasterStrikesFirstTheWinnerStaysWithItsTroopsLeftAndItEndsWhenASideHasNoneLeft()
    {
        server = Game.Serve();
        Game.Start(null);
        Account a = server.Accounts[0], b = server.Accounts[1];
        As(a, "pvpmatch");
        As(b, "pvpmatch");
        // Out-of-turn moves are refused in both phases: side 2 may not ban before side 1, nor pick
        // while its own ban is still due.
        Assert.Equal("还没轮到你", As(b, "pvpban", "w1")["pstr2"]);
        As(a, "pvpban", "w1");
        Assert.Equal("还没轮到你", As(b, "pvppick", "w3")["pstr2"]);
        As(b, "pvpban", "w2");
        string[] pa = { "w4", "w5", "w7", "w9", "w11", "w13" }, pb = { "w3", "w6", "w8", "w10", "w12", "w19" };
        Dictionary<string, object> r = null;
        for (int i = 0; i < 6; i++)
        {
            As(a, "pvppick", pa[i]);
            // The reply to b's last pick carries the finished team and the whole series' fight
            // data.
            r = As(b, "pvppick", pb[i]);
        }
        Pvpteam pt = new Pvpteam((string)r["pstr"]);
        Assert.Equal(new[] { "张三", "李四" }, pt.nicknames);
        Assert.Equal(new[] { "fight", "赵云", "曹操" }, new[] { pt.teamstatus, pt.teammatebanids[0], pt.teammatebanids[1] });
        Assert.Equal(new[] { "吕布", "骑", "w4" }, new[] { pt.teammatewujiangs1name[0], pt.teammatewujiangs1pro[0], pt.teammatewujiangs1id[0] });
        Assert.Equal("百炼校尉", pt.teammatewujiangs2name[5]);
        // pstr3 holds one init per fight and pstr4 the matching actions, both indexed by fight.
        pt.GetAllInits((string)r["pstr3"]);
        pt.GetAllActions((string)r["pstr4"]);
        // next is each side's index of the hero now fighting; loser and winnerhp carry the
        // previous fight's result into the next one.
        int[] next = { 0, 0 };
        int loser = 0, winnerhp = -1;
        for (int k = 0; k < pt.allinits.Count; k++)
        {
            string[] init = pt.allinits[k].Split('_');
            // Init field 0 is the side the reply was built for (2 here, because r answered b),
            // field 1 is the mode, and fields 2 and 3 are the two fighters as '+' lists.
            string[][] f = { init[2].Split('+'), init[3].Split('+') };
            Assert.Equal(new[] { "2", "pvp", pt.teammatewujiangs1name[next[0]], pt.teammatewujiangs2name[next[1]] }, new[] { init[0], init[1], f[0][4], f[1][4] });
            Assert.Equal(new[] { "1", "6" }, new[] { f[0][1], f[1][1] });
            if (k > 0)
            {
                // The winner starts the next fight with the field-10 value it ended the last one
                // on, not refilled.
                Assert.Equal(winnerhp, int.Parse(f[1 - loser][10]));
            }
            List<string[]> acts = pt.allactions[k].Split('$').Select(s => s.Split('#')).ToList();
            // The first action names the opening side: side 2 only if its field 11 is strictly
            // greater, so a tie opens with side 1.
            Assert.Equal(int.Parse(f[1][11]) > int.Parse(f[0][11]) ? "6" : "1", acts[0][2]);
            string[] hit = acts[1];
            int at = hit[2] == "1" ? 0 : 1, str = int.Parse(f[at][6]);
            // Damage is strength times the percentage in field 4 after the '|' of the attacker's
            // init, over 100, less half the defender's field 7, and never under strength/10. For
            // example 300*120/100 - 100/2 gives 310, while 200*100/100 - 500/2 falls below 200/10,
            // so the hit is 20.
            Assert.Equal(Math.Max(str / 10, str * int.Parse(init[2 + at].Split('|')[1].Split('+')[4]) / 100 - int.Parse(f[1 - at][7]) / 2), int.Parse(hit[3].Split('+')[2]));
            // A last action whose field 5 is 'vic' means side 2 lost this fight; otherwise side 1
            // lost it.
            loser = acts.Last()[5] == "vic" ? 1 : 0;
            int[] hp = { int.Parse(f[0][10]), int.Parse(f[1][10]) };
            foreach (string[] h in acts.Where(x => x[1] == "ddmg1duan"))
            {
                // Each ddmg1duan action takes its damage from the side named in field 1 of its '+'
                // part: "1" is side 1, anything else side 2.
                hp[h[3].Split('+')[1] == "1" ? 0 : 1] -= int.Parse(h[3].Split('+')[2]);
            }
            winnerhp = Math.Max(0, hp[1 - loser]);
            // A fight ends with the loser out of troops or after exactly 20 damage actions.
            Assert.True(hp[loser] <= 0 || acts.Count(x => x[1] == "ddmg1duan") == 20);
            // Only the loser's next hero comes in; the winner stays.
            next[loser]++;
        }
        // The series ends when one side has used all six heroes, while the other still has some
        // left.
        Assert.Equal(6, next[loser]);
        Assert.True(next[1 - loser] < 6);
    }
}
