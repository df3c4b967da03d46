/*
 * Starts the game at a local port with no server behind it, so only the client's own reactions are
 * checked: the disconnection tip and its retry, the announcement and introduction panels, the tips
 * for bad ids, passwords and nicknames, the random name and the half-second pacing of queued
 * toasts. Game.TipAfter runs the given steps and returns text that the tests search for the tip.
 */
using UnityEngine;
using Xunit;

// The start screen's jobs that need no server: G3, S4, S9, S6-S8 input checks and the toast queue (TP1).
public class StartScreenTests
{
    static string NoServer()
    {
        // Game.FreePort gives the port; no server is started on it here, so every connection
        // fails.
        return "127.0.0.1:" + Game.FreePort();
    }

    [Fact]
    public void G3_NoServerShowsDisconnectedTipAndATapTriesAgain()
    {
        Game.Start(NoServer());
        Game.Do("wait 0.1");
        Assert.Contains("SGManager/DiaoxianTip\n", Game.Screen);
        SGManager first = SGManager._instance;
        // A tap rebuilds SGManager, a new instance, which again finds no server and shows the tip.
        Game.Do("tap", "wait 0.1");
        Assert.NotSame(first, SGManager._instance);
        Assert.Contains("SGManager/DiaoxianTip\n", Game.Screen);
    }

    [Fact]
    public void S4S9_AnnouncementsAndIntroductionOpenAndClose()
    {
        Game.Start(NoServer());
        // The announcement panel replaces loginmain and going back restores it.
        Game.Do("click SGStartManager OnClickGonggao");
        Assert.Contains("startgame/gonggaoInter\n", Game.Screen);
        Assert.DoesNotContain("startgame/loginmain\n", Game.Screen);
        Game.Do("click SGStartManager GonggaoBack");
        Assert.DoesNotContain("gonggaoInter", Game.Screen);
        Assert.Contains("startgame/loginmain\n", Game.Screen);
        Game.Do("click SGStartManager OnClickGameIntroduce");
        Assert.Contains("startgame/gameintroInter\n", Game.Screen);
        Game.Do("click SGStartManager GameIntroduceBack");
        Assert.DoesNotContain("gameintroInter", Game.Screen);
    }

    [Fact]
    public void S6S7_IdAndPasswordChecksShowTheirTips()
    {
        Game.Start(NoServer());
        // A seven-digit id is refused; with an eleven-digit id the check moves on and a
        // five-character password is refused.
        Assert.Contains("bg/pref: 帐号长度不符", Game.TipAfter("type loginidinput 1380000", "type loginpswinput 123456", "click SGStartManager ChangeIdLogin"));
        Assert.Contains("bg/pref: 密码长度不符", Game.TipAfter("type loginidinput 13800000001", "type loginpswinput 12345", "click SGStartManager ChangeIdLogin"));
        Assert.Contains("bg/pref: 不能含有,", Game.TipAfter("type loginidinput 1380000000,", "click SGStartManager ChangeIdLogin"));
        // Binding refuses a 17-character password, so the password is bounded above as well.
        Assert.Contains("bg/pref: 密码长度不符", Game.TipAfter("type bindidinput 13800000001", "type bindpdwinput 12345678901234567", "click SGStartManager BindIdSure"));
        Assert.Contains("bg/pref: 不能含有,", Game.TipAfter("type bindidinput 13800000001", "type bindpdwinput 1234,56", "click SGStartManager BindIdSure"));
    }

    [Fact]
    public void S8_NicknameChecksAndRandomName()
    {
        Game.Start(NoServer());
        // Six characters exceed the five allowed.
        Assert.Contains("bg/pref: 不能超过5个字", Game.TipAfter("type createinput 赵子龙常山人", "click SGStartManager CreateSure"));
        Assert.Contains("bg/pref: 不能含有X,x", Game.TipAfter("type createinput 赵x", "click SGStartManager CreateSure"));
        Assert.Contains("bg/pref: 昵称只能是汉字字母和数字组成", Game.TipAfter("type createinput 赵-云", "click SGStartManager CreateSure"));
        Game.Do("click SGStartManager OnClickSuijiName");
        // The random name is written into the nickname input, whose value must also show on
        // screen.
        string name = SGStartManager._instance.createinput.value;
        Assert.InRange(name.Length, 3, 6);
        Assert.Contains("startgame/createinput: " + name, Game.Screen);
    }

    [Fact]
    public void TP1_ToastsShowOneEveryHalfSecond()
    {
        Game.Start(NoServer());
        Game.Do("click AllSTipManager Add 一", "click AllSTipManager Add 二");
        // At 0.45 s only the first toast is up; by 0.95 s the second has followed.
        Game.Do("wait 0.45");
        Assert.Contains("bg/pref: 一", Game.Screen);
        Assert.DoesNotContain("bg/pref: 二", Game.Screen);
        Game.Do("wait 0.5");
        Assert.Contains("bg/pref: 二", Game.Screen);
    }
}
