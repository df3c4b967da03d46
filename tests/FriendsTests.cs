/*
 * Tests the friends, chat, request, player card, mail and task screens against the GameServer that
 * Game.Serve starts. The game UI is driven with Game.Do commands and read back from Game.Screen,
 * whose lines have the form "path: text". Other players' moves go straight to the server through
 * Play, using that player's session. The last tests build Friend, UserFriends and Message records
 * by hand to check the rules behind the screens: online text, friendship tiers, unread flags,
 * sorting and the message cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// Friends, chat, requests, player cards, mail, tasks and achievements (F1-F5, MP1, ML1, T1-T2), and the rules they rest on.
public class FriendsTests
{
    /// <summary>
    /// Set by each Enter or Game.Serve call and read by Play and by the assertions on accounts.
    /// </summary>
    static GameServer server;

    // A new guest creates a role and enters the game; seed may first change the starting account.
    static Account Enter(Action<GameServer> seed = null)
    {
        server = Game.Serve();
        // Runs before Game.Start, so changes to StartData reach the account the new role is made
        // from.
        seed?.Invoke(server);
        Game.Start(null);
        Game.Do(Game.NewRole);
        // The new role's account is the last one the server holds.
        return server.Accounts.Last();
    }

    static Account EnterFriends()
    {
        Account me = Enter();
        Game.Do("click FriendsManager OpenFriendInter", "wait 0.1");
        return me;
    }

    // Another player's turn, played on the server stand-in with a session of its account.
    static Dictionary<string, object> Play(Account acc, string testpa)
    {
        // The request names the account by Sid, so the account is first put in Sessions under that
        // id. actionId 2000 carries the command in testpa.
        server.Sessions[acc.UserId] = acc;
        return server.Handle(new Dictionary<string, string> { { "actionId", "2000" }, { "testpa", testpa }, { "Sid", acc.UserId } });
    }

    static List<string> Rows(string grid, string label)
    {
        // Each match is one row: the grid name, one path segment for the row object, then the
        // label, with the text after ": " captured. Rows come back in screen order.
        return Regex.Matches(Game.Screen, "/" + grid + "/[^/\n]+/" + label + ": (.*)").Select(m => m.Groups[1].Value).ToList();
    }

    [Fact]
    public void F1_FriendRowsShowLevelOnlineTierAndBadgeAndAClickOpensTheChatAndClearsTheBadge()
    {
        EnterFriends();
        // Among the starting friends, 王五 is online and has the only unread badge, while 赵六 was
        // last seen days ago.
        Assert.Equal(new[] { "王五 Lv.12", "赵六 Lv.18" }, Rows("friendGrid", "fname"));
        Assert.Equal("在线", Rows("friendGrid", "online")[0]);
        Assert.Matches("^[0-9]+天前$", Rows("friendGrid", "online")[1]);
        Assert.Equal(new[] { "熟悉朋友", "至交好友" }, Rows("friendGrid", "fship"));
        Assert.Single(Regex.Matches(Game.Screen, "friendGrid/friendPref/newtip"));
        // Opening 王五's row clears the badge and lists his two starting messages.
        Game.Do("click FriendlistPref#0 OnClick");
        Assert.DoesNotContain("newtip", Game.Screen);
        Assert.Equal(new[] { "好久不见", "明天一起打黄巾？" }, Rows("chatGrid", "content"));
    }

    [Fact]
    public void F1_ASentMessageJoinsTheChatAndReachesTheFriendWhoseAnswerComesWithTheNextAnswerInSendTimeOrder()
    {
        Account me = EnterFriends();
        Account wangwu = server.Accounts.Find(a => a.Role == "王五");
        Game.Do("click FriendlistPref#0 OnClick", "type chatinput 好, 明天见", "click FriendsManager SendChatMsg", "wait 0.1");
        // The typed ASCII comma comes back full-width, since a message record is itself
        // comma-separated.
        Assert.Equal(new[] { "好久不见", "明天一起打黄巾？", "好， 明天见" }, Rows("chatGrid", "content"));
        // This is the record as 王五 receives it: sender id and role, receiver name and id 10091,
        // text, kind tofriend, send time, and the sender's level 15.
        Assert.Matches("^" + me.UserId + "," + me.Role + ",王五,10091,好， 明天见,tofriend,[0-9]+,15$", Play(wangwu, "tuijian")["msgs"].ToString());
        // The answer is stamped 30 seconds back, so it sorts before the message just sent. It
        // appears only after the next send.
        server.Deliver(me, "10091,王五,," + me.UserId + ",不见不散,tofriend," + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 30) + ",12");
        Game.Do("type chatinput 几时", "click FriendsManager SendChatMsg", "wait 0.1");
        Assert.Equal(new[] { "不见不散", "好， 明天见", "几时" }, Rows("chatGrid", "content").Skip(2));
        // The answer's row shows level 12, taken from the record's last field.
        Assert.Equal("王五 Lv12", Rows("chatGrid", "fname")[2]);
    }

    [Fact]
    public void F1_ABoundAccountListsItsFriendsButNotItself()
    {
        server = Game.Serve();
        Game.Start(null);
        // The logged-in account must not appear in its own list; only 赵六 remains.
        Game.Do("wait 0.1", "click SGStartManager OnClickStartGame", "wait 0.1", "click SGStartManager ChangeId", "type loginidinput 13800000003", "type loginpswinput 123456", "click SGStartManager ChangeIdLogin", "wait 0.1", "click FriendsManager OpenFriendInter", "wait 0.1");
        Assert.Equal(new[] { "赵六 Lv.18" }, Rows("friendGrid", "fname"));
    }

    [Fact]
    public void F2_TheChatShowsOnlyThatFriendsMessagesTheNewestAtTheEnd()
    {
        // Adds one message from 赵六 and six from 王五, stamped a second apart. With both friends
        // unread, 赵六's higher friendship puts him first, so 王五 is row 1.
        Enter(s => s.StartData["msgs"] += "|10092,赵六,,,在吗,tofriend,1700000250,18" + string.Concat(Enumerable.Range(1, 6).Select(i => "|10091,王五,,,第" + i + "条,tofriend," + (1700000300 + i) + ",12")));
        Game.Do("click FriendsManager OpenFriendInter", "wait 0.1", "click FriendlistPref#1 OnClick");
        Assert.Equal(Enumerable.Range(1, 6).Select(i => "第" + i + "条"), Rows("chatGrid", "content"));
        Assert.All(Rows("chatGrid", "fname"), n => Assert.Equal("王五 Lv12", n));
    }

    [Theory]
    [InlineData("Yes", true)]
    [InlineData("No", false)]
    public void F3_AcceptingARequestMakesBothPlayersFriendsAndDecliningDropsIt(string button, bool friends)
    {
        Account me = EnterFriends();
        Account zhangsan = server.Accounts.Find(a => a.Role == "张三");
        Assert.Equal(new[] { "张三Lv.15" }, Rows("requestGrid", "fname"));
        Game.Do("click FriendRequest " + button, "wait 0.1", "wait 0.1");
        Assert.Empty(Rows("requestGrid", "fname"));
        // Whether the request is accepted or declined, the addfriend record leaves the player's
        // own msgs.
        Assert.DoesNotContain("addfriend", me.Data["msgs"]);
        Assert.Equal(friends, Rows("friendGrid", "fname").Contains("张三 Lv.15"));
        Assert.Equal(!friends, Rows("tuijianGrid", "fname").Contains("张三 Lv.15"));
        // Field 2 of 张三's ufd holds his friends as "id,role,..." entries, so accepting adds the
        // player there too.
        Assert.Equal(friends, zhangsan.Data["ufd"].Split('|')[2].Contains(me.UserId + "," + me.Role + ","));
    }

    [Fact]
    public void F4_AnAddOpensTheRequestWithTheGreetingItsSendDeliversTheTypedTextOrTheGreetingAndItsCancelCloses()
    {
        Account me = EnterFriends();
        Account zhangsan = server.Accounts.Find(a => a.Role == "张三"), lisi = server.Accounts.Find(a => a.Role == "李四");
        Assert.Equal(new[] { "张三 Lv.15", "李四 Lv.15" }, Rows("tuijianGrid", "fname"));
        // Both recommended players show the 全服顶尖 strength text.
        Assert.Equal(new[] { "全服顶尖", "全服顶尖" }, Rows("tuijianGrid", "shili"));
        // Row 1 is 李四, and the request opens filled with "你好，我是" followed by the role.
        Game.Do("click TuijianOrSearchFirenPref#1 Add");
        Assert.Contains("FriendsManager/requestInter/requestcontent: 你好，我是" + me.Role + "\n", Game.Screen);
        Game.Do("click FriendsManager RequestSure", "wait 0.1");
        Assert.DoesNotContain("requestInter", Game.Screen);
        // When nothing is typed, the greeting itself reaches 李四 (id 10002) as an addfriend record.
        Assert.Matches("^" + me.UserId + "," + me.Role + ",李四,10002,你好，我是" + me.Role + ",addfriend,[0-9]+,15$", Play(lisi, "tuijian")["msgs"].ToString());
        // Typed text replaces the greeting, and its comma is made full-width.
        Game.Do("click TuijianOrSearchFirenPref#0 Add", "type requestcontent 同去, 打黄巾", "click FriendsManager RequestSure", "wait 0.1");
        Assert.Contains(",同去， 打黄巾,addfriend,", Play(zhangsan, "tuijian")["msgs"].ToString());
        Game.Do("click TuijianOrSearchFirenPref#0 Add", "click FriendsManager RequestCancel");
        Assert.DoesNotContain("requestInter", Game.Screen);
        // 李四 then sends his own request, which appears next to 张三's pending one when the friends
        // screen opens again.
        Play(lisi, "addfriend," + me.UserId + ",我是李四");
        Game.Do("click FriendsManager OpenFriendInter", "wait 0.1");
        Assert.Equal(new[] { "张三Lv.15", "李四Lv.15" }, Rows("requestGrid", "fname"));
        Assert.Equal("我是李四", Rows("requestGrid", "content")[1]);
    }

    [Theory]
    [InlineData("click FriendRequest PlayerFrame", "张三 Lv.15", 3)]
    [InlineData("click TuijianOrSearchFirenPref#1 PlayerFrame", "李四 Lv.15", 3)]
    [InlineData("click FriendlistPref#1 PlayerFrame", "赵六 Lv.18", 3)]
    [InlineData("click FriendlistPref#0 OnClick", "王五 Lv.12", 3, "click FriendChatMsg#1 PlayerFrame")]
    public void F5MP1_EveryRowOpensThePlayerCardAndACardsHeroOpensItsDetails(string click, string name, int heroes, string then = "wait 0")
    {
        EnterFriends();
        // In the chat case, then opens a message's card after the chat is shown; the other cases
        // just wait.
        Game.Do(click, then, "wait 0.1");
        Assert.Contains("FriendsManager/playerFrame/pfname: " + name, Game.Screen);
        Assert.Equal(heroes, Rows("mingpianGrid", "wjname").Count);
        if (heroes > 0)
        {
            // Every card here shows the same three heroes in this order.
            Assert.Equal(new[] { "赵云", "曹操", "刘备" }, Rows("mingpianGrid", "wjname"));
            Game.Do("click MingpianwujiangPref#1 OnClick");
            Assert.Contains("wujianginfodesc/wjqbname: 曹操", Game.Screen);
            // 曹操's details show two 白虎 jhtype rows.
            Assert.Equal(new[] { "白虎", "白虎" }, Regex.Matches(Game.Screen, "wujianginfodesc/[0-9]+/jhtype: (.*)").Select(m => m.Groups[1].Value));
        }
    }

    [Fact]
    public void ML1_AMailOpens()
    {
        Enter();
        Game.Do("click SGGameManager OpenMails");
        Assert.Equal(new[] { "新手礼包", "系统公告" }, Rows("mailGrid", "mailname"));
        Game.Do("click MailPref#0 OnClick");
        Assert.Contains("mailInfoInter/mailtitle: 新手礼包", Game.Screen);
        Assert.Contains("mailInfoInter/maildesc: 欢迎来到三国，请收下新手礼包", Game.Screen);
        // Items are listed as name x count, separated by spaces.
        Assert.Contains("mailInfoInter/mailitems: 将印x10 金币x50000", Game.Screen);
    }

    [Fact]
    public void T1T2_TasksAndAchievementsShowProgressAndOnlyAFinishedOnePaysOnce()
    {
        Account me = Enter();
        Game.Do("click SGGameManager OpenTasks");
        // Task rows come first on screen (items 0-3) and achievement rows after them (4-7), so #0
        // and #5 are the two showing 领取.
        Assert.Equal(new[] { "领取", "1/3", "0/1", "已领取" }, Rows("taskGrid", "taskJindu"));
        Assert.Equal(new[] { "已领取", "领取", "12/100", "12/30" }, Rows("achieveGrid", "taskJindu"));
        Userziyuan before = SGManager._instance.userziyuan;
        Game.Do("click TaskPrefManager#0 OnClickGet", "wait 0.1", "click TaskPrefManager#5 OnClickGet", "wait 0.1");
        // A second click on a claimed task or achievement pays nothing, and neither does a click
        // on the unfinished 1/3 task. In all only baoshi +10 and jiangyin +5 arrive, with gold and
        // hunshi unchanged.
        Game.Do("click TaskPrefManager#0 OnClickGet", "click TaskPrefManager#1 OnClickGet", "click TaskPrefManager#4 OnClickGet", "wait 0.1");
        Assert.Equal(new[] { "已领取", "1/3", "0/1", "已领取" }, Rows("taskGrid", "taskJindu"));
        Assert.Equal(new[] { "已领取", "已领取", "12/100", "12/30" }, Rows("achieveGrid", "taskJindu"));
        Userziyuan now = SGManager._instance.userziyuan;
        Assert.Equal(new[] { before.baoshi + 10, before.jiangyin + 5, before.gold, before.hunshi }, new[] { now.baoshi, now.jiangyin, now.gold, now.hunshi });
        // Field 1 of the server's ziyuan is baoshi, so the server saved the same total.
        Assert.Equal((before.baoshi + 10).ToString(), me.Data["ziyuan"].Split('_')[1]);
    }

    static Friend FriendSeen(long disconnectedAgo, long loginAgo, int friendship = 0, string id = "u")
    {
        // A Friend record holds the id, name and friendship, then the disconnect and login times
        // as now minus the given ages, then 1.
        long now = SGManager.GetNowTimechuo();
        return new Friend(id + ",名," + friendship + "," + (now - disconnectedAgo) + "," + (now - loginAgo) + ",1");
    }

    [Theory]
    [InlineData(100, 50, "在线")]
    [InlineData(86400 * 3 + 100, 86400 * 9, "3天前")]
    [InlineData(86400, 86400 * 9, "1天前")]
    [InlineData(86000, 86400 * 9, "23时前")]
    [InlineData(7 * 60 + 5, 86400 * 9, "7分前")]
    [InlineData(30, 86400 * 9, "1分内")]
    public void OnlineTextFromTheLastLoginAndDisconnect(long disconnectedAgo, long loginAgo, string text)
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        Assert.Equal(text, FriendSeen(disconnectedAgo, loginAgo).GetOnlineInfo());
    }

    [Theory]
    [InlineData(99, "普通朋友")]
    [InlineData(100, "熟悉朋友")]
    [InlineData(999, "熟悉朋友")]
    [InlineData(1000, "至交好友")]
    [InlineData(2999, "至交好友")]
    [InlineData(3000, "义结金兰")]
    public void FriendshipTiers(int friendship, string tier)
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        Assert.Equal(tier, FriendSeen(0, 0, friendship).GetFriendShipInfo());
    }

    [Fact]
    public void UnreadCountsChatAndRequestsFromOthersAndReadingAFriendClearsOnlyTheirChat()
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        // Messages from the id set here count as the player's own and are never unread.
        SGManager._instance.id = "me";
        UserFriends uf = new UserFriends("0|0|||");
        foreach (string m in new[] { "me,我,,,你好,tofriend,0,1", "u4,赵,,,系统,system,0,1" })
        {
            uf.AddMessage(new Message(m));
        }
        // Here true means an unread message exists. The player's own message and a system one
        // leave it false, while a request from another player makes it true.
        Assert.False(uf.HasNoReadMessage());
        uf.AddMessage(new Message("u3,孙,,,加我,addfriend,0,1"));
        Assert.True(uf.HasNoReadMessage());
        // A request counts toward the total but not as chat from that friend.
        Assert.False(uf.HasNoReadMessageFromFriend(FriendSeen(0, 0, 0, "u3")));
        uf.AddMessage(new Message("u2,钱,,,在吗,tofriend,0,1"));
        Friend u2 = FriendSeen(0, 0, 0, "u2");
        Assert.True(uf.HasNoReadMessageFromFriend(u2));
        uf.ReadMessageFromFriend(u2);
        Assert.False(uf.HasNoReadMessageFromFriend(u2));
        // Reading u2 clears only u2's chat. The request at index 2 still counts until it is marked
        // read.
        Assert.True(uf.HasNoReadMessage());
        uf.messages[2].isread = true;
        Assert.False(uf.HasNoReadMessage());
    }

    [Fact]
    public void FriendsSortByFriendshipWithUnreadFirstAndRecentOnesUnreadFirst()
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        // Friends are '_'-joined "id,name,friendship,..." entries. The same list fills both the
        // friend field and the recent field of the UserFriends string.
        string f = "a,甲,50,0,0,1_b,乙,2000,0,0,1_c,丙,500,0,0,1_d,丁,10,0,0,1";
        UserFriends uf = new UserFriends("0|0|" + f + "||" + f);
        uf.AddMessage(new Message("c,丙,,,在吗,tofriend,0,1"));
        uf.AddMessage(new Message("a,甲,,,在吗,tofriend,0,1"));
        uf.SortFriends();
        // Friends with unread chat come first, ordered by friendship (c 500 then a 50), followed
        // by the rest by friendship (b 2000, d 10).
        Assert.Equal("c a b d", string.Join(" ", uf.friends.Select(x => x.friendId)));
        uf.SortZuijin();
        // In the recent list the unread come first: a, whose message was added last, leads c. b
        // and d keep their listed order.
        Assert.Equal("a c b d", string.Join(" ", uf.zuijinlist.Select(x => x.friendId)));
    }

    [Fact]
    public void AboveTenThousandMessagesTheOldestAreDroppedDownToNineThousand()
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        UserFriends uf = new UserFriends("0|0|||");
        for (int i = 0; i < 10000; i++)
        {
            uf.AddMessage(new Message("u" + i + ",名,,,x,tofriend,0,1"));
        }
        Assert.Equal(10000, uf.messages.Count);
        uf.AddMessage(new Message("u10000,名,,,x,tofriend,0,1"));
        // Adding the 10001st message cuts the list to 9000 by dropping the 1001 oldest, u0 to
        // u1000.
        Assert.Equal(9000, uf.messages.Count);
        Assert.Equal("u1001", uf.messages[0].fromUserId);
    }
}
