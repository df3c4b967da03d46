/*
 * Drives battles two ways and checks what the screen and the battle state show. The screen tests
 * start from BattleTests.Encounter, click skills and wait through Game.Do, then read the
 * ZhandouManager and Zhandou singletons that the encounter fills. The rule tests build their own
 * Zhandou from BattleRulesTests.Unit strings and call SendExcute, SkillUse or Xuanyun directly.
 * They then read actionlists, hp and buffs. Where a test loops until an action appears, it keeps
 * the enemy alive or refills the attacker each round, and an iteration cap ends the loop if the
 * action never comes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The battle a map encounter opens, played on its screen (B1, B2's skillsp); the battle's slips mended where a battle hits
// them: the passives' counter-strikes, the turn order of a very fast unit.
public class ZhandouTests
{
    [Fact]
    public void B1_B2_TheUnitsStandOnTheirPlacesAndTimelineTheActionsPlayOneByOneAndTheSkillspStrikesWhenReady()
    {
        // Encounter leaves the battle screen up and fills ZhandouManager._instance and
        // Zhandou._instance, which every later read here goes through.
        BattleTests.Encounter();
        ZhandouManager zm = ZhandouManager._instance;
        // Poscodes start at 1 while poslist is zero-based, so the unit at place 1 must stand on
        // poslist[0].
        Assert.All(zm.wujiangs, w => Assert.Same(zm.poslist[w.poscode - 1], w.pos));
        Assert.Equal(new[] { "赵云", "曹操", "黄巾斥候" }, Regex.Matches(Game.Screen, "atzero/atnodePref/0: (.*)").Select(m => m.Groups[1].Value));
        // A teamcode of 10 or more marks the enemy side, as the Unit(10, …) calls below also set
        // it.
        ZhandouWujiang enemy = Zhandou._instance.wujiangs.Find(w => w.teamcode >= 10);
        // Raising both the maximum and the current hp keeps the enemy alive for up to 30 rounds,
        // so the loop ends when the special skill is ready and not when the battle is won.
        enemy.hpmaxnow = enemy.hpnow = 100000;
        // Each round presses slot 3; while that is not yet the special skill, it strikes the
        // single target and lets the round play out.
        for (int i = 0; i < 30 && zm.nowskill != zm.nwj.zdwj.skillsp; i++)
        {
            Game.Do("click ZhandouSkillClick#3 OnPress true");
            if (zm.nowskill != zm.nwj.zdwj.skillsp && zm.targetlist.Count > 0)
            {
                zm.targetlist.Single().OnClickPerson();
                int n = zm.zdactionList.Count;
                Game.Do("wait 0.05");
                // If the queue had n actions, after 0.05 s it must hold from 1 to n-1: at least
                // one action has played and at least one is still waiting.
                Assert.InRange(zm.zdactionList.Count, 1, n - 1);
                Game.Do("wait 3");
            }
        }
        Assert.Equal("aoedmg", zm.nowskill.type);
        int hp = enemy.hpnow;
        zm.targetlist.Single().OnClickPerson();
        // An admg-prefixed entry named after skillsp in the resolved action list shows that the
        // ready special skill actually struck.
        Assert.Contains(Zhandou._instance.actionlists, a => a.skname == zm.nwj.zdwj.skillsp.skillname && a.type.StartsWith("admg"));
        Assert.True(enemy.hpnow < hp);
    }

    [Fact]
    public void B1_SkillsWhoseTextRaisesAttackOrHealsBuffTheTeamAndRestoreTroops()
    {
        // Same encounter, with one more click on hero card 20 before the battle.
        BattleTests.Encounter("click MyWujiangPref#20 OnClick");
        ZhandouManager zm = ZhandouManager._instance;
        ZhandouWujiang enemy = Zhandou._instance.wujiangs.Find(w => w.teamcode >= 10);
        enemy.hpmaxnow = enemy.hpnow = 100000;
        HashSet<string> played = new HashSet<string>();
        // Stops once both keys have been seen, or after 40 rounds.
        for (int i = 0; i < 40 && !(played.Contains("buff:天下归心") && played.Contains("huifudanti:仁德")); i++)
        {
            Game.Do("click ZhandouSkillClick#3 OnPress true");
            // Falls back to slot 0 when slot 3 is not the special skill yet.
            if (zm.nowskill != zm.nwj.zdwj.skillsp)
            {
                Game.Do("click ZhandouSkillClick#0 OnPress true");
            }
            if (zm.targetlist.Count > 0)
            {
                // A team buff or heal can offer several targets, so the last one is clicked.
                zm.targetlist.Last().OnClickPerson();
                // Keys are type:skill name, gathered across rounds so an action seen in any round
                // counts.
                played.UnionWith(Zhandou._instance.actionlists.Select(a => a.type + ":" + a.skname));
                Game.Do("wait 3");
            }
        }
        Assert.Contains("buff:天下归心", played);
        // The team buff must leave a "str" buff on a teammate as well as on its user.
        Assert.Contains(Zhandou._instance.wujiangs.Find(w => w.name == "赵云").buffs, b => b.type == "str");
        Assert.Contains("huifudanti:仁德", played);
    }

    [Theory]
    [InlineData("黄天当立+beidong+huangtian+0+100+x+0+0", 7, 8000, "猛击")]
    [InlineData("真龙护体+beidong+zhenlong+0+100+x+0+0", 6, 100, "猛击")]
    [InlineData("黄天当立+beidong+huangtian+0+100+x+0+0", 7, 8000, "横扫")]
    [InlineData("真龙护体+beidong+zhenlong+0+100+x+0+0", 6, 100, "横扫")]
    public void APassivesCounterStrikeIsABattleSkillOfItsOwn(string passive, int holder, int str, string skill)
    {
        // Second enemy at place 7, which is the passive's holder in the holder-7 rows.
        string second = BattleRulesTests.Unit(10, 7, 100, 100, 100);
        // Gives the attacker at place 1 an area strike in place of its single strike, so that the
        // 横扫 rows can send it.
        string me = BattleRulesTests.Unit(1, 1, str, 0, 200).Replace("突刺+dantidmg", "横扫+aoedmg");
        // The passive goes into the empty passive slot (the "||" before 突刺) of the unit at place 6
        // or 7. Every strike is aimed at 6, so in the holder-7 猛击 rows the counter must come from
        // a unit that was not struck.
        Zhandou z = BattleRulesTests.Battle(me, BattleRulesTests.Unit(10, 6, 100, 0, 1).Replace("||突刺", holder == 6 ? "|" + passive + "|突刺" : "||突刺"), holder == 7 ? second.Replace("||突刺", "|" + passive + "|突刺") : second);
        // The passive's name is its first '+' field, which is what the action records as skname.
        for (int i = 0; i < 40 && !z.actionlists.Any(a => a.skname == passive.Split('+')[0]); i++)
        {
            // Refills the attacker's hp and both cp pools each round, so SendExcute can keep
            // acting for up to 40 rounds.
            z.GetWJByPoscode(1).hpnow = 10000;
            z.GetWJByPoscode(1).cp = 3;
            z.team1cp = 8;
            z.SendExcute("1+" + skill + "+6");
        }
        // aposcode is the acting unit's place, so the counter-strike must come from the holder.
        Assert.Contains(z.actionlists, a => a.skname == passive.Split('+')[0] && a.aposcode == holder);
    }

    // Each side's first 善谋 (shanmou) holder and first 幼麟 and 女娲 soul get their start; the units after them are set up all the same.
    [Theory]
    [InlineData("shanmou,shanmou 幼麟,shanmou,shanmou 女娲,", "2+幼麟||7+女娲|")]
    [InlineData(" 幼麟,, 幼麟, 幼麟, 女娲", "1+幼麟|6+幼麟|8+女娲|")]
    [InlineData(" 女娲,, 女娲, 女娲, 幼麟", "8+幼麟||1+女娲|6+女娲")]
    public void EveryUnitIsSetUpHoweverManyShareAPassiveOrASoul(string units, string start)
    {
        // Places 1 and 2 are team 1; places 6, 7 and 8 are team 10.
        int[] pos = { 1, 2, 6, 7, 8 };
        string[] u = units.Split(',');
        // Each entry is "passive soul". The first space field goes into the passive slot. The soul
        // is the second field of the entry with a space added, so " 幼麟" gives passive "" and soul
        // 幼麟, and "shanmou" gives soul "". The unit at place 1 gets speed 300, the others 100.
        Zhandou z = BattleRulesTests.Battle(pos.Select((p, i) => BattleRulesTests.Unit(p < 6 ? 1 : 10, p, 100, 100, p == 1 ? 300 : 100).Replace("+0+0++0+w", "+0+0+" + (u[i] + " ").Split(' ')[1] + "+0+w").Replace("||突刺", "|谋+beidong+" + u[i].Split(' ')[0] + "+0+0+x+0+0|突刺")).ToArray());
        // The gamestart action's bposanddmgandres lists place+soul per side, split by '|', and
        // must match the expected string exactly.
        Assert.Equal(start, z.actionlists.First(a => a.type == "gamestart").bposanddmgandres);
    }

    [Fact]
    public void TheRescuersGuardIsOnEveryLivingTeammate()
    {
        string u = BattleRulesTests.Unit(1, 1, 100, 100, 300).Replace("||突刺", "|救主+beidong+jiuzhu+0+0+x+0+0|突刺");
        Zhandou z = BattleRulesTests.Battle(u, BattleRulesTests.Unit(1, 2, 100, 100, 100), BattleRulesTests.Unit(1, 3, 100, 100, 100), BattleRulesTests.Unit(1, 4, 100, 100, 100), BattleRulesTests.Unit(10, 6, 100, 100, 100));
        // Places 2, 3 and 4 must each carry a jiuzhu buff of strength 1 from the passive held at
        // place 1.
        Assert.All(new[] { 2, 3, 4 }, p => Assert.Contains(z.GetWJByPoscode(p).buffs, b => b.type == "jiuzhu" && b.str == 1));
    }

    [Fact]
    public void AUnitFasterThanTheGapToTheActionBarsEndActsInsteadOfWaitingForever()
    {
        // Speed 1500 with the field before "normal" set to 998800, against one enemy at speed 100.
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, 100, 100, 1500).Replace("+0+normal", "+998800+normal"), BattleRulesTests.Unit(10, 6, 100, 100, 100));
        // Building the battle must end on the fast unit's atbefore, and the enemy must never act.
        Assert.Equal("atbefore", z.actionlists.Last().type);
        Assert.Equal(1, z.actionlists.Last().aposcode);
        Assert.DoesNotContain(z.actionlists, a => a.aposcode == 6);
    }

    [Theory]
    [InlineData("jianshang", "", 480)]
    [InlineData("tiandu", "", 300)]
    [InlineData("", "huchi+50+5+huchi", 300)]
    [InlineData("tiandu", "", 0, 100)]
    public void ATargetsPassiveOrGuardBuffReducesTheDamage(string passive, string buff, int dmg, int str = 600)
    {
        // Every row gives the target's passive the value 20. The last row drops the attacker's
        // strength from 600 to 100.
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, str, 0, 200), BattleRulesTests.Unit(10, 6, 100, 0, 100).Replace("||突刺", "|减伤+beidong+" + passive + "+0+20+x+0+0|突刺"));
        if (buff != "")
        {
            // The guard buff is put straight on the target, without a skill.
            z.GetWJByPoscode(6).buffs.Add(new Buff(buff));
        }
        z.SendExcute("1+猛击+6");
        // Units start at 10000 hp here. The damages are 480 with jianshang, 300 with tiandu or the
        // huchi guard, and 0 with tiandu against strength 100.
        Assert.Equal(10000 - dmg, z.GetWJByPoscode(6).hpnow);
    }

    // An area strike's soul effects go by each struck enemy: 盘古's bonus on the healthy ones only, 雏凤's shield from and onto its holder.
    [Fact]
    public void AnAreaStrikesSoulEffectsGoByEachStruckEnemy()
    {
        // Attacker carries the soul 盘古; the unit at place 7 carries 雏凤.
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, 100, 0, 200, 100).Replace("+0+0++0+w", "+0+0+盘古+0+w"), BattleRulesTests.Unit(10, 6, 100, 0, 100), BattleRulesTests.Unit(10, 7, 100, 0, 100).Replace("+0+0++0+w", "+0+0+雏凤+0+w"));
        ZhandouWujiang phoenix = z.GetWJByPoscode(7);
        // 5000 of 20000 hp leaves place 7 at a quarter, while place 6 stays at full.
        phoenix.hpmaxnow = 20000;
        phoenix.hpnow = 5000;
        z.GetWJByPoscode(1).SkillUse(new ZhandouSkill("横扫+aoedmg+1duan+0+100+x+0+0"), z.GetWJByPoscode(6));
        // The full-health unit takes 210 and the wounded one takes 150, so the bonus is judged per
        // struck unit.
        Assert.Equal(10000 - 210, z.GetWJByPoscode(6).hpnow);
        Assert.Equal(5000 - 150, phoenix.hpnow);
        // The 2000 shield lands on place 7 itself, as buff dun1.
        Assert.Equal(2000, phoenix.GetBuffByType("dun1")?.str);
    }

    [Fact]
    public void AnAreaStrikeThatFellsAUnitAtPlace11StrikesTheOthersToo()
    {
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, 100, 0, 200), BattleRulesTests.Unit(10, 6, 100, 0, 100), BattleRulesTests.Unit(10, 11, 100, 0, 100), BattleRulesTests.Unit(10, 7, 100, 0, 100));
        // 50 hp is less than the 100 a unit at full health takes below, so the strike fells place
        // 11.
        z.GetWJByPoscode(11).hpnow = 50;
        z.GetWJByPoscode(1).SkillUse(new ZhandouSkill("横扫+aoedmg+1duan+0+100+x+0+0"), z.GetWJByPoscode(6));
        // A felled unit is no longer found by its place.
        Assert.Null(z.GetWJByPoscode(11));
        // Place 7 still takes the 100, so the strike does not stop after the fall.
        Assert.Equal(9900, z.GetWJByPoscode(7).hpnow);
    }

    [Fact]
    public void TheHuchiSkillSlowsItsUser()
    {
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, 100, 100, 200), BattleRulesTests.Unit(10, 6, 100, 100, 100));
        z.GetWJByPoscode(1).SkillUse(new ZhandouSkill("虎痴+chaofeng+huchi+0+50+x+0+0"), z.GetWJByPoscode(6));
        // Speed 200 drops to 120 after using the huchi skill.
        Assert.Equal(120, z.GetWJByPoscode(1).GetSpd());
    }

    // A control lands with chance mz*(100+hit)/(100+resist) percent; 识破 (shipo) on the target turns it away.
    [Theory]
    [InlineData(50, 100, 0, "", 100)]
    [InlineData(100, 0, 100, "", 50)]
    [InlineData(60, 0, 200, "", 20)]
    [InlineData(100, 0, 0, "shipo+1+1+shipo", 0)]
    public void AControlLandsWithTheChanceOfHitAgainstResist(int mz, int hit, int resist, string buff, int percent)
    {
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, 100, 100, 200), BattleRulesTests.Unit(10, 6, 100, 100, 100));
        ZhandouWujiang me = z.GetWJByPoscode(1), enemy = z.GetWJByPoscode(6);
        me.hit = hit;
        enemy.resist = resist;
        int landed = 0;
        // 400 tries give about percent·4 landings, allowed ±40.
        for (int i = 0; i < 400; i++)
        {
            if (buff != "")
            {
                // The shipo buff is added again before each try, so each control meets a fresh
                // one.
                enemy.buffs.Add(new Buff(buff));
            }
            landed += me.Xuanyun(mz, enemy) ? 1 : 0;
        }
        Assert.InRange(landed, percent * 4 - 40, percent * 4 + 40);
        // IsBeXuanyun must be true exactly when at least one control landed.
        Assert.Equal(landed > 0, enemy.IsBeXuanyun());
    }

    [Fact]
    public void TheShipoShieldTurnsAwayOneControlAndIsSpent()
    {
        Zhandou z = BattleRulesTests.Battle(BattleRulesTests.Unit(1, 1, 100, 100, 200), BattleRulesTests.Unit(10, 6, 100, 100, 100));
        ZhandouWujiang me = z.GetWJByPoscode(1), enemy = z.GetWJByPoscode(6);
        // One shipo shield turns away the first control, and with it spent the second lands.
        enemy.buffs.Add(new Buff("shipo+1+100+dun"));
        Assert.False(me.Xuanyun(100, enemy));
        Assert.True(me.Xuanyun(100, enemy));
    }
}
