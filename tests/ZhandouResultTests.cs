/*
 * Plays one story stage through to its result screen and checks what the result shows and what the
 * account saved. Take makes a new role, opens a chapter's stage, picks two heroes (plus any extra
 * click), enters the map, clicks the named city, switches the battle to auto and skips to the end.
 * BR1-BR3 compare the screen's rating, per-hero exp and loot with the account's ziyuan and jhs
 * data, open a looted soul without buttons, and check that going back returns to the main story.
 * The theory checks that leaving a shrine's or a temple's result reopens its own layers.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// The end of a map's battles: the result with its rating, exp per hero and loot (BR1), a looted soul (BR2), back (BR3).
public class ZhandouResultTests
{
    // A new role takes a stage of one city (the main story's third chapter: its loot 经验x300,金币x3000,将魂,潘凤碎片)
    // with 赵云 and 曹操 in auto battle.
    static GameServer Take(string mode = "UpdateZhangjie", int chapter = 2, string city = "青州", string more = "")
    {
        GameServer server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
        // The stage's description is opened and closed once before the heroes are picked.
        Game.Do("click SGGameManager " + mode, "click ZhangjieClick#" + chapter + " OnClick", "click GuanqiaDescManager Chuzheng", "click GuanqiaDescManager Back");
        Game.Do("click MyWujiangPref#0 OnClick", "click MyWujiangPref#1 OnClick", more, "click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        ZhandouMapManager._instance.nodelist.Find(n => n.node.name == city).OnClick();
        // The waits let the map move, the battle start and auto battle finish before the result is
        // skipped to.
        Game.Do("wait 0.6", "click ZhandouMapManager Tiaoguo", "wait 2.5", "click ZhandouManager SetZidong", "wait 10", "click ZhandouMapManager Tiaoguo", "wait 0.1");
        return server;
    }

    [Fact]
    public void BR1_BR2_BR3_TheResultShowsTheRatingExpPerHeroAndTheLootWhichTheAccountGets()
    {
        // The extra click also picks hero 20.
        GameServer server = Take(more: "click MyWujiangPref#20 OnClick");
        string[] zy = server.Accounts.Last().Data["ziyuan"].Split('_');
        string s = Game.Screen;
        Assert.Contains("zhandouresult/vicordef: 胜利", s);
        Assert.Contains("zhandouresult/pingjia: S", s);
        Assert.Contains("zhandouresult/pingjiajc: 经验和金币及将魂额外增加25%", s);
        // 赵云 shows no exp ratio, only the gain.
        Assert.Contains("wjpref/wujiangname: 赵云\nSGManager/zhandouresult/wjgrid/wjpref/exp: -/-\nSGManager/zhandouresult/wjgrid/wjpref/addexp: EXP+500", s);
        Assert.Contains("wjpref/wujiangname: 曹操\nSGManager/zhandouresult/wjgrid/wjpref/exp: 925/137540\n", s);
        Assert.Equal("925", SGManager._instance.GetWujiangById("w2").exp.ToString());
        // The role's own hero also gains exp, and w22 is at level 4 afterwards.
        Assert.Contains("wjpref/wujiangname: " + server.Accounts.Last().Role + "\nSGManager/zhandouresult/wjgrid/wjpref/exp: 85/630\n", s);
        Assert.Equal(4, SGManager._instance.GetWujiangById("w22").level);
        // The pattern reads each item's name and its number when a num line follows; items without
        // one end in a space.
        Assert.Equal(new[] { "金币 100", "经验 300", "金币 3000", "将魂 ", "潘凤碎片 " }, Regex.Matches(s, "itemname: (.*)\n(?:.*itempref/num: (.*)\n)?").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value));
        Assert.Equal(150000 + 125 + 3000, int.Parse(zy[2]));
        Assert.Contains("13,潘凤,N,4", zy[40]);
        // The looted soul is the last entry of the saved jhs data and must also be in SGManager's
        // list.
        Jianghun soul = new Jianghun(server.Accounts.Last().Data["jhs"].Split('|').Last());
        Assert.Contains(SGManager._instance.jianghuns, j => j.id == soul.id);
        // Result item 3 is the soul; its details open without any buttons.
        Game.Do("click ZhandouResultItem#3 OnClick");
        Assert.Contains("jianghuninfodesc/jhtypeandlevel: " + soul.type, Game.Screen);
        Assert.DoesNotContain("jianghuninfodesc/b", Game.Screen);
        Game.Do("tap", "click ZhandouResultManager Fanhui");
        Assert.DoesNotContain("jianghuninfodesc", Game.Screen);
        // Going back shows the game screen's main story again.
        Assert.True(SGManager._instance.sggame.activeInHierarchy && SGGameManager._instance.zhuxian.activeInHierarchy);
    }

    [Theory]
    [InlineData("Qinglong", "青龙祠", "juexing", "青龙之心 ", 2)]
    [InlineData("Zhurong", "火神殿", "jianghun", "魂石 50", 1)]
    public void BR3_FromAShrineOrATempleTheResultGoesBackToItsLayers(string mode, string city, string panel, string loot, int layers)
    {
        Take(mode, 0, city);
        Assert.Contains(loot, Regex.Matches(Game.Screen, "itemname: (.*)\n(?:.*itempref/num: (.*)\n)?").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value));
        Game.Do("click ZhandouResultManager Fanhui");
        string s = Game.Screen;
        Assert.DoesNotContain("zhandouresult", s);
        // The result goes back to the given panel showing its layers count and not one more.
        Assert.Contains("sggame/" + panel + "/" + layers + "\n", s);
        Assert.DoesNotContain("sggame/" + panel + "/" + (layers + 1) + "\n", s);
    }
}
