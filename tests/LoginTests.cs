/*
 * Drives the start screen against a GameServer on a free port and checks the screen text,
 * PlayerPrefs and the server's accounts. Launch rebuilds the scene and remembers its prefs folder,
 * so Launch(true) relaunches on the same folder and sees what the earlier launch saved, such as
 * the uuid or the chosen server, while a plain Launch gets a new temporary folder. Most tests call
 * Game.Serve before launching, because Launch passes a null url and so keeps the served address.
 */
using Server;
using UnityEngine;
using Xunit;

// The start screen's jobs against the server stand-in: S1-S8 and RegisterTest's R1-R3.
public class LoginTests
{
    /// <summary>
    /// The folder of the latest launch. It is static and survives between tests, so Launch(true)
    /// means this test's folder only after this test has launched once.
    /// </summary>
    static string prefs;

    static void Launch(bool samePhone = false)
    {
        // With null, Game.Start makes a fresh temp subdirectory, so the game starts with no saved
        // uuid or server choice.
        Game.Start(null, samePhone ? prefs : null);
        prefs = Loop.prefsFolder;
        Game.Do("wait 0.1");
    }

    static void NewGuestWithRole(string name)
    {
        Launch();
        // A typed name is used instead of NewRole's random one, so the test knows which role the
        // server must store.
        Game.Do("click SGStartManager OnClickStartGame", "wait 0.1", "type createinput " + name, "click SGStartManager CreateSure", "wait 0.1");
    }

    [Fact]
    public void S1_LaunchShowsTheServerTheListButtonAndTheVersionTip()
    {
        GameServer server = Game.Serve();
        Launch();
        Assert.Contains("startgame/main\n", Game.Screen);
        Assert.Contains("startgame/currentserverl: 测试服", Game.Screen);
        Assert.Contains("startgame/getslistbtn\n", Game.Screen);
        // An out-of-range server index saved in prefs must still show the first server after a
        // relaunch on the same folder.
        PlayerPrefs.SetInt("nowserver", 99);
        Launch(true);
        Assert.Contains("startgame/currentserverl: 测试服", Game.Screen);
        // A different server version makes a fresh launch show a tip instead of the main panel.
        server.Version = "ad2.0";
        Launch();
        Assert.Contains("FriendsManager/tiplabel: ", Game.Screen);
        Assert.DoesNotContain("startgame/main\n", Game.Screen);
    }

    [Fact]
    public void S2_ServerListShowsEveryServerAndAClickPicksOne()
    {
        Game.Serve();
        Launch();
        Game.Do("click SGStartManager GetServiceList", "wait 0.1");
        Assert.Contains("serverGrid/serverPref/sname: 测试服", Game.Screen);
        Assert.Contains("serverGrid/serverPref/sname: 二服", Game.Screen);
        // Row #1 is the second server, and starting the game then stores 2 as nowserver.
        Game.Do("click ServerListPref#1 OnClick");
        Assert.DoesNotContain("serverInter", Game.Screen);
        Assert.Contains("startgame/currentserverl: 二服", Game.Screen);
        Game.Do("click SGStartManager OnClickStartGame", "wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("nowserver"));
    }

    [Fact]
    public void S3S5_GuestStartsCreatesARoleAndLogsInAgainAfterTheBindReminder()
    {
        GameServer server = Game.Serve();
        NewGuestWithRole("关羽");
        Assert.Contains("SGManager/sggame\n", Game.Screen);
        // The uuid the game saved is the key by which the server's account must hold the created
        // role.
        string uuid = PlayerPrefs.GetString("sanguouuid");
        Assert.Equal("关羽", server.Accounts.Find(a => a.Uuid == uuid).Role);

        Launch(true);
        Assert.Contains("startgame/gonggaoInter\n", Game.Screen);
        Assert.Contains("startgame/gonggao1l: " + server.Notice1, Game.Screen);
        Game.Do("click SGStartManager GonggaoBack");
        Assert.Contains("startgame/bindbtn\n", Game.Screen);
        // With the version changed, the login is answered with a tip that the tap dismisses; after
        // ad1.0 is restored, a second login shows changetip, and the next tap enters the game.
        server.Version = "ad2.0";
        Game.Do("click SGStartManager OnClickLogin", "tap", "wait 0.1");
        server.Version = "ad1.0";
        Game.Do("click SGStartManager OnClickLogin");
        Assert.Contains("startgame/changetip\n", Game.Screen);
        Game.Do("tap", "wait 0.1");
        Assert.Contains("SGManager/sggame\n", Game.Screen);
    }

    [Fact]
    public void S6_SwitchAccountEntersRefusesAWrongPasswordAndShowsTheFreeze()
    {
        Game.Serve();
        Launch();
        Game.Do("click SGStartManager OnClickStartGame", "wait 0.1", "click SGStartManager ChangeId");
        // TipAfter reads the screen while the toast is still up, which is the only time the error
        // text appears.
        Assert.Contains("bg/pref: 帐号或密码错误", Game.TipAfter("type loginidinput 13800000001", "type loginpswinput 654321", "click SGStartManager ChangeIdLogin"));
        Game.Do("type loginidinput 13800000002", "type loginpswinput 123456", "click SGStartManager ChangeIdLogin", "wait 0.1");
        // The second account is frozen, and the tip must show the remaining time in days, hours,
        // minutes and seconds.
        Assert.Matches("FriendsManager/tiplabel: 你的帐号已被冻结，将于\\d+天\\d+时\\d+分\\d+秒后解除冻结", Game.Screen);
        Game.Do("type loginidinput 13800000001", "type loginpswinput 123456", "click SGStartManager ChangeIdLogin", "wait 0.1");
        Assert.Contains("SGManager/sggame\n", Game.Screen);
        Assert.Equal("13800000001", PlayerPrefs.GetString("sanguoid"));
    }

    [Fact]
    public void S7_BindHidesTheBindButtonAndATakenIdShowsTheMessage()
    {
        Game.Serve();
        NewGuestWithRole("张飞");
        Launch(true);
        Game.Do("click SGStartManager GonggaoBack", "click SGStartManager BindId");
        // Launch(true) reuses the guest's folder, so the bind applies to the role just created; an
        // id the server already has is refused.
        Assert.Contains("bg/pref: 该帐号已被绑定", Game.TipAfter("type bindidinput 13800000001", "type bindpdwinput 123456", "click SGStartManager BindIdSure"));
        Game.Do("type bindidinput 13900000001", "type bindpdwinput 654321", "click SGStartManager BindIdSure", "wait 0.1");
        Assert.DoesNotContain("bindbtn", Game.Screen);
        Assert.DoesNotContain("bindInTer", Game.Screen);
        Assert.Equal("13900000001", PlayerPrefs.GetString("sanguoid"));
    }

    [Fact]
    public void S8_ARandomNameCreatesTheRoleAndATakenNameShowsTheMessage()
    {
        GameServer server = Game.Serve();
        Launch();
        Game.Do("click SGStartManager OnClickStartGame", "wait 0.1");
        Assert.Contains("startgame/createInter\n", Game.Screen);
        Assert.Contains("bg/pref: 昵称已存在", Game.TipAfter("type createinput 张三", "click SGStartManager CreateSure"));
        Game.Do("click SGStartManager OnClickSuijiName");
        // The name is read from the input before CreateSure, so it is the role the server must
        // then hold.
        string name = SGStartManager._instance.createinput.value;
        Game.Do("click SGStartManager CreateSure", "wait 0.1");
        Assert.Contains("SGManager/sggame\n", Game.Screen);
        Assert.NotNull(server.Accounts.Find(a => a.Role == name));
    }

    [Fact]
    public void R1R3_RegisterTestRegistersLogsInCreatesARoleAndAsksTheRanking()
    {
        // Program.url first points at a free port with nothing listening, so turning on the
        // register panel must not enter the game.
        Game.Start("127.0.0.1:" + Game.FreePort());
        Game.Do("set register on", "wait 0.1");
        Assert.DoesNotContain("SGManager/sggame\n", Game.Screen);
        GameServer server = Game.Serve();
        Launch();
        // The new account is appended, so Accounts[before] is the one this registration made.
        int before = server.Accounts.Count;
        Game.Do("set register on", "wait 0.1");
        Assert.Equal(before + 1, server.Accounts.Count);
        Assert.Equal(GameSetting.Instance.Pid, server.Accounts[before].Id);
        Game.Do("click RegisterTest Inquiry", "wait 0.1");
        // The Inquiry reply is checked through the log file that Game.Start placed in the prefs
        // folder.
        Assert.Contains("adadada", System.IO.File.ReadAllText(Loop.logFile));
        Game.Do("type ipt 貂蝉", "click RegisterTest CreateRole", "wait 0.1");
        Assert.Equal("貂蝉", server.Accounts[before].Role);
        Assert.Contains("SGManager/sggame\n", Game.Screen);
        Assert.DoesNotContain("SGManager/register", Game.Screen);
    }
}
