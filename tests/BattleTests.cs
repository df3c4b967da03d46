/*
 * Plays map encounters end to end, with the GameServer from Game.Serve and the game client running
 * together. Encounter takes a new role through the first chapter into the scouts' battle. Each
 * test then clicks, waits in game time and checks scene state, Game.Screen text or the server's
 * account.
 */
using System.Collections.Generic;
using System.Linq;
using Server;
using Xunit;

// The battle a map encounter opens, computed by the project's battle code in the game: B4, B5, B7.
public class BattleTests
{
    /// <summary>
    /// Set by Encounter; B5_B7 reads the new role's account from it.
    /// </summary>
    internal static GameServer server;

    // A new role's first chapter with two heroes, its dialogue skipped, moved onto the scouts: their battle is on.
    internal static void Encounter(string more = "")
    {
        server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
        Game.Do("click SGGameManager UpdateZhangjie", "click ZhangjieClick#0 OnClick", "click GuanqiaDescManager Chuzheng", "click GuanqiaDescManager Back");
        // Hero rows 0 and 1 are picked, plus any extra click passed in more (hero row 20 or 3).
        // Then come the sortie and Tiaoguo, which skips the opening dialogue.
        Game.Do("click MyWujiangPref#0 OnClick", "click MyWujiangPref#1 OnClick", more, "click ChuzhanzhunbeiManager Chuzheng", "wait 0.1", "click ZhandouMapManager Tiaoguo");
        // The scouts stand on the 官道 node. Clicking it moves onto them and opens the battle, and
        // that battle's dialogue is skipped in turn.
        ZhandouMapManager._instance.nodelist.Find(n => n.node.name == "官道").OnClick();
        Game.Do("wait 0.6", "click ZhandouMapManager Tiaoguo", "wait 1");
    }

    [Fact]
    public void B4_AutoBattleFightsOnWithoutAChoiceUntilTheMapShowsAgain()
    {
        Encounter();
        Assert.True(SGManager._instance.zhandou.activeInHierarchy);
        // SetZidong turns on auto battle, after which the button shows its cancel sprite.
        Game.Do("click ZhandouManager SetZidong");
        Assert.True(SGManager._instance.iszidong);
        Assert.Contains("zhandou/quxiaozidongbtn", Game.Screen);
        // Six seconds of auto play finish the scouts here, bringing the map back with the node's
        // enemy list empty.
        Game.Do("wait 6");
        Assert.True(SGManager._instance.zhandoumap.activeInHierarchy);
        Assert.Empty(SGManager._instance.currentMap.GetCurrentNode().enemylist);
    }

    [Fact]
    public void B4_AutoBattleAimsAHealAtTheUnitsOwnSide()
    {
        // Hero row 20 brings the 仁德 heal. The enemy gets 100000 HP so the battle lasts long enough
        // for the heal to be used.
        Encounter("click MyWujiangPref#20 OnClick");
        ZhandouWujiang enemy = Zhandou._instance.wujiangs.Find(w => w.teamcode >= 10);
        enemy.hpmaxnow = enemy.hpnow = 100000;
        Game.Do("click ZhandouManager SetZidong");
        HashSet<string> healed = new HashSet<string>();
        // Polls up to 100 times, 0.1 seconds apart, collecting the target field of every 仁德 action
        // until two different targets are seen.
        for (int i = 0; i < 100 && healed.Count < 2; i++)
        {
            healed.UnionWith(Zhandou._instance.actionlists.Where(a => a.skname == "仁德").Select(a => a.bposanddmgandres));
            Game.Do("wait 0.1");
        }
        Assert.NotEmpty(healed);
        // The first '+' field of a target is its place, and places 1 to 5 are the player's side.
        Assert.All(healed, b => Assert.InRange(int.Parse(b.Split('+')[0]), 1, 5));
    }

    [Fact]
    public void B5_B7_SpeedTogglesAndRetreatEndsTheMapInDefeat()
    {
        Encounter();
        // The first click switches to double speed, showing 倍速 with zonghitspd at 1; the second
        // click goes back to 正常.
        Game.Do("click ZhandouManager ChangeSpd");
        Assert.Contains("hitspdl: 倍速", Game.Screen);
        Assert.Equal(1f, SGManager._instance.zonghitspd);
        Game.Do("click ZhandouManager ChangeSpd");
        Assert.Contains("hitspdl: 正常", Game.Screen);
        // Retreating closes the battle and opens the result as a defeat graded D, with no
        // pingjiajc element on screen. The server has also cleared the account's map.
        Game.Do("click ZhandouManager Chetui", "wait 0.1");
        Assert.False(SGManager._instance.zhandou.activeInHierarchy);
        Assert.True(SGManager._instance.zhandouresult.activeInHierarchy);
        Assert.Equal("def", ZhandouMapManager._instance.mapoverstr);
        Assert.Contains("zhandouresult/vicordef: 失败\n", Game.Screen);
        Assert.Contains("zhandouresult/pingjia: D\n", Game.Screen);
        Assert.DoesNotContain("pingjiajc", Game.Screen);
        Assert.Equal("", server.Accounts.Last().Data["map"]);
    }

    [Fact]
    public void B2_B3_ASkillOnCooldownSaysHowLongAPassiveIsRefusedAndAChosenTargetIsStruck()
    {
        // Hero row 3 adds 刘备, whose skill2 still has one turn of cooldown. Pressing it only shows
        // the tip and leaves skill1 chosen.
        Encounter("click MyWujiangPref#3 OnClick");
        ZhandouManager zm = ZhandouManager._instance;
        Assert.Equal(100, Zhandou._instance.wujiangs.Find(w => w.name == "刘备").skill2.dmg);
        Assert.Contains("还需要1回合才可使用", Game.TipAfter("click ZhandouSkillClick#2 OnPress true"));
        Assert.Equal(zm.nwj.zdwj.skill1, zm.nowskill);
        // Pressing the passive shows its description but does not change the chosen skill.
        Game.Do("click ZhandouSkillClick#1 OnPress true");
        Assert.Equal(zm.nwj.zdwj.skill1, zm.nowskill);
        Assert.Contains("zhandou/skilldesc: 行动后提升自身速度20点", Game.Screen);
        Game.Do("click ZhandouSkillClick#0 OnPress true");
        Assert.Contains("zhandou/skilldesc: 对单体目标造成攻击150%的伤害", Game.Screen);
        Assert.Equal(150, zm.nowskill.dmg);
        // The 150% skill has exactly one target, the scout, and clicking it then waiting 3 seconds
        // kills it.
        ZhandouWujiangManager enemy = zm.targetlist.Single();
        Assert.True(enemy.teamcode >= 10);
        enemy.OnClickPerson();
        Game.Do("wait 3");
        Assert.Equal("dead", enemy.zdwj.status);
    }

    [Fact]
    public void B6_TheEnemyInfoPanelShowsTheEnemysStatsBuffsAndSkillsAndCloses()
    {
        Encounter();
        // The buff added before the panel opens shows there as 2 remaining turns and 减少20%攻击.
        ZhandouManager._instance.GetZDWJMByPoscode(6).zdwj.buffs.Add(new Buff("destr+20+2+destr"));
        Game.Do("click ZhandouManager EnemyInfo");
        string s = Game.Screen;
        Assert.Contains("enemeyinfoDesc/wujiangName: 黄巾斥候", s);
        Assert.Contains("enemeyinfoDesc/hp: 300/300/300", s);
        Assert.Contains("enemeyinfoDesc/strl: 48", s);
        Assert.Contains("/huihe: 2\n", s);
        Assert.Contains(": 减少20%攻击", s);
        Assert.Contains(": 猛击", s);
        Game.Do("click EnemySkillPref#1 OnClick");
        Assert.Contains("enemeyinfoDesc/desc: 对单体目标造成攻击150%的伤害", Game.Screen);
        // Next moves the panel to another unit, here 赵云, and Back closes it.
        Game.Do("click EnemyInfoDescManager Next");
        Assert.Contains("enemeyinfoDesc/wujiangName: 赵云", Game.Screen);
        Game.Do("click EnemyInfoDescManager Back");
        Assert.DoesNotContain("enemeyinfoDesc", Game.Screen);
    }

    [Fact]
    public void B9_ALostBattleSaysTheArmyIsRoutedAndOpensTheResult()
    {
        Encounter();
        ZhandouWujiang enemy = Zhandou._instance.wujiangs.Find(w => w.teamcode >= 10);
        // The enemy is made strong enough to beat the heroes under auto play within 20 seconds.
        // The loss first shows 全军溃败 in the dialogue, and 2 seconds later the map ends as def with
        // the result open.
        enemy.str = 1000000;
        enemy.hp = enemy.hpmaxnow = enemy.hpnow = 10000000;
        Game.Do("click ZhandouManager SetZidong", "wait 20");
        Assert.Contains("全军溃败", string.Join(",", ZhandouMapManager._instance.dialogues2));
        Game.Do("wait 2");
        Assert.Equal("def", ZhandouMapManager._instance.mapoverstr);
        Assert.True(SGManager._instance.zhandouresult.activeInHierarchy);
    }

    [Fact]
    public void AFallenUnitAtPlace11Or12LeavesTheField()
    {
        Game.Start(null);
        // A unit built on its own with no battle is enough here: Dead at place 11 hides its
        // object.
        ZhandouWujiangManager unit = new UnityEngine.GameObject("summoned").AddComponent<ZhandouWujiangManager>();
        unit.poscode = 11;
        unit.Dead();
        Assert.False(unit.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TP2_TheStrikesSkillNameAndItsDamageShowOverTheUnits()
    {
        Encounter();
        string skill = ZhandouManager._instance.nwj.zdwj.skill1.skillname;
        ZhandouManager._instance.targetlist.Single().OnClickPerson();
        string seen = "";
        // Collects 40 frames 0.05 seconds apart, since the skill name and damage labels appear
        // only for a moment after the strike.
        for (int i = 0; i < 40; i++)
        {
            seen += Game.Do("wait 0.05") + Game.Screen;
        }
        Assert.Contains("pref/skillpref/1: " + skill, seen);
        Assert.Matches("ePref/pref/label: [0-9]+", seen);
    }
}
