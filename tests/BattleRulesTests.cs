/*
 * Checks the battle code's rules on small hand-built fights. Each test starts the game, builds a
 * Zhandou from records made by Unit, and then either reads the action list left by the opening
 * turns or calls the rule methods directly and compares the numbers. Some tests instead build a
 * ZhandouWujiang, ZhandouSkill or ZhandouAction on its own, with no fight.
 */
using System.Linq;
using Xunit;

// The battle rules the map's encounters rest on: turn order, strategy points, damage, buffs, win and loss, the action record.
public class BattleRulesTests
{
    /// <summary>
    /// A skill record split on '+' holds the name, type, hit kind, strategy-point cost, damage
    /// percent and description. 猛击 costs 0 points at 100%, and the 突刺 that Unit derives from it
    /// costs 2 at 150%.
    /// </summary>
    const string Skill = "猛击+dantidmg+1duan+0+100+对单体目标造成攻击100%的伤害+0+0";

    /// <summary>
    /// A unit record starts with the team (1 player, 10 enemy) and the place, followed by attack,
    /// defence, three HP fields of 10000, speed and crit among fixed fields. After '|' come skill1
    /// 猛击, an empty skill2 and skill3 突刺.
    /// </summary>
    internal static string Unit(int team, int pos, int str, int def, int spd, int crt = 0)
    {
        return team + "+" + pos + "+0+normal+u" + pos + "+0+" + str + "+" + def + "+10000+10000+10000+" + spd + "+" + crt + "+150+0+0++0+w" + pos + "+枪+++|" + Skill + "||" + Skill.Replace("猛击", "突刺").Replace("+0+100+", "+2+150+") + "||";
    }

    // The project's battle code run in the start's scene, as a map encounter runs it: up to the player's first turn.
    internal static Zhandou Battle(params string[] units)
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        // The units are joined with '_' behind a "tansuo_0_" head.
        return new Zhandou("tansuo_0_" + string.Join("_", units));
    }

    [Theory]
    [InlineData(200, 100, false)]
    [InlineData(100, 300, true)]
    public void TheFasterUnitActsFirstAndTheBattleStopsAtThePlayersTurn(int spd, int enemySpd, bool enemyFirst)
    {
        // At speed 200 against 100 the player acts first and the enemy never strikes. At 100
        // against 300 the enemy strikes once (ddmg1duan from place 6) before the player's turn.
        Zhandou z = Battle(Unit(1, 1, 100, 100, spd), Unit(10, 6, 100, 100, enemySpd));
        Assert.Equal(enemyFirst, z.actionlists.Any(a => a.aposcode == 6 && a.type == "ddmg1duan"));
        Assert.Equal("atbefore", z.actionlists.Last().type);
        Assert.Equal(1, z.actionlists.Last().aposcode);
        Assert.True(ZhandouManager._instance.isCanExcute);
        // Time to act is 1000000 divided by speed, so 5000 at 200 and 10000 at 100.
        Assert.Equal(1000000 / spd, new ZhandouWujiang(Unit(1, 1, 100, 100, spd)).NeedTimeToAt());
    }

    [Theory]
    [InlineData(0, 300, 150)]
    [InlineData(0, 0, 300)]
    [InlineData(100, 300, 225)]
    public void DamageIsAttackTimesSkillReducedByDefenceAndRaisedByACrit(int crt, int def, int dmg)
    {
        // With attack 300 and the 100% skill, defence 0 gives 300 and defence 300 halves it to
        // 150. A crit of 100 raises that 150 by half to 225, marked ",c" in the record instead of
        // "+".
        Zhandou z = Battle(Unit(1, 1, 300, 100, 200, crt), Unit(10, 6, 100, def, 100));
        z.SendExcute("1+猛击+6");
        Assert.Equal(10000 - dmg, z.GetWJByPoscode(6).hpnow);
        Assert.Contains(z.actionlists, a => a.ToStr().StartsWith("猛击#ddmg1duan#1#+6+" + dmg + (crt > 0 ? ",c" : "+")));
    }

    [Fact]
    public void StrategyPointsStayWithinTheirBoundsAndASkillPaysThem()
    {
        Zhandou z = Battle(Unit(1, 1, 100, 100, 200), Unit(10, 6, 100, 100, 100));
        // The side's points are capped at 8 and floored at 0.
        z.AdTeamCp1(20);
        Assert.Equal(8, z.team1cp);
        z.DeTeamCp1(20);
        Assert.Equal(0, z.team1cp);
        ZhandouWujiang me = z.GetWJByPoscode(1), enemy = z.GetWJByPoscode(6);
        ZhandouSkill strong = new ZhandouSkill("突刺+dantidmg+1duan+2+150+x+1+0");
        me.cp = 1;
        Assert.False(me.CanUseSkill(strong));
        // The hero has 1 point and the side has 3. The 2-point skill takes the hero's point first
        // and then one from the side, leaving 0 and 1.
        z.team1cp = 3;
        Assert.True(me.CanUseSkill(strong));
        Assert.Equal(new[] { 0, 1 }, new[] { me.cp, z.team1cp });
        // An enemy pays from its own points only, so 3 less 2 leaves 1, and CPUp(5) then stops at
        // 3.
        enemy.cp = 3;
        Assert.True(enemy.CanUseSkill(strong));
        Assert.Equal(1, enemy.cp);
        enemy.CPUp(5);
        Assert.Equal(3, enemy.cp);
    }

    [Fact]
    public void OutsideTheMapsBattleEachSidesHeroesPayFromTheirSidesPoints()
    {
        Zhandou z = Battle(Unit(1, 1, 100, 100, 200), Unit(10, 6, 100, 100, 100));
        // In a pvp battle a team 2 hero pays its 2 points from team2cp, so 3 leaves 1.
        z.zhandoutype = "pvp";
        ZhandouWujiang me = z.GetWJByPoscode(1), other = new ZhandouWujiang(Unit(2, 7, 100, 100, 100));
        Assert.True(me.CanUseSkill(me.skill1));
        z.team2cp = 3;
        Assert.True(other.CanUseSkill(other.skill3));
        Assert.Equal(1, z.team2cp);
    }

    [Fact]
    public void TimedBuffsRunOutAndLastingOnesStay()
    {
        // Two buffs follow the unit record: destr for 2 turns and dun with 100 in that field.
        // After two decrements only dun remains.
        ZhandouWujiang u = new ZhandouWujiang(Unit(1, 1, 100, 100, 100) + "destr+20+2+destr|dun+300+100+dun");
        u.BuffDeTime();
        Assert.Equal(new[] { "destr", "dun" }, u.buffs.Select(b => b.type));
        u.BuffDeTime();
        Assert.Equal(new[] { "dun" }, u.buffs.Select(b => b.type));
    }

    [Fact]
    public void TheBattleIsWonWhenNoEnemyStandsAndLostWhenNoHeroDoes()
    {
        Zhandou z = Battle(Unit(1, 1, 100, 100, 200), Unit(10, 6, 100, 100, 100));
        Assert.False(z.isOver());
        // Setting status to dead and back decides isOver and IsVic without playing a turn.
        z.GetWJByPoscode(6).status = "dead";
        Assert.True(z.isOver() && z.IsVic());
        z.GetWJByPoscode(6).status = "normal";
        z.GetWJByPoscode(1).status = "dead";
        Assert.True(z.isOver());
        Assert.False(z.IsVic());
    }

    [Theory]
    [InlineData("猛击#ddmg1duan#1#1+6+100#1+0|6+300000#0_0|0|0|0")]
    [InlineData("#end#1#500|100#mapovervic#vic")]
    [InlineData("#atbefore#1##1+1000000|6+0#0_0|0|0|0_1|destr+20+1+destr")]
    public void AnActionRecordReadsBackAsWritten(string record)
    {
        Assert.Equal(record, new ZhandouAction(record).ToStr());
    }
}
