/*
 * Checks SGManager and Wujiang rules one by one, starting the game against a free local port
 * wherever the rule needs the manager instance. Hero fixes the name, pro and awakening string, so
 * only its arguments vary between cases. The worth test needs no scene.
 */
using System.Collections.Generic;
using Xunit;

// The rules the heroes screen rests on: the exp table, worth (GetJiaquan), the level training reaches, grades, the sort.
public class RulesTests
{
    static SGManager Scene()
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        return SGManager._instance;
    }

    static Wujiang Hero(string ur, int level, int star, int juexing = 0, int wujiangid = 1, string skillsp = "", string attackPoints = "0")
    {
        // attackPoints fills the attack slot of the awakening string, the only awakening stat the
        // grade cases change.
        return new Wujiang { name = "刘备", ur = ur, level = level, star = star, isJuexing = juexing, wujiangid = wujiangid, skillsp = skillsp, pro = "枪", juexinginfo = "兵力=0=防御=0=攻击=" + attackPoints + "=速度=0" };
    }

    [Fact]
    public void ExpTableByLevelHalvedForTheEliteFodder()
    {
        SGManager sg = Scene();
        // Level 1 needs 180 to reach level 2, level 40 returns 99999999, level 41 returns 0, and
        // the 精英校尉 name halves the level-1 cost to 90.
        Assert.Equal(180, sg.GetExpByLevel(1, "刘备"));
        Assert.Equal(99999999, sg.GetExpByLevel(40, "刘备"));
        Assert.Equal(90, sg.GetExpByLevel(1, "精英校尉"));
        Assert.Equal(0, sg.GetExpByLevel(41, "刘备"));
    }

    [Fact]
    public void WorthCountsRarityLevelStarsAwakeningAndTemplate()
    {
        // The expected worth is rarity base (SSR 400000, N 100000) + (level-1 + 5*star)*2000 +
        // awakening*500000 + wujiangid*100, so 400000+138000+1000000+400 = 1538400 and
        // 100000+10000+1200 = 111200.
        Assert.Equal(400000 + (39 + 30) * 2000 + 2 * 500000 + 400, Hero("SSR", 40, 6, 2, 4).GetJiaquan());
        Assert.Equal(100000 + 5 * 2000 + 1200, Hero("N", 1, 1, 0, 12).GetJiaquan());
    }

    [Fact]
    public void TrainingExpReachesLevelsUpToTheStarCap()
    {
        Scene();
        Wujiang wj = Hero("N", 1, 1);
        // 180 exp lifts level 1 to 2 and 240 more lifts it to 3; at one star no amount goes past
        // 15.
        Assert.Equal(1, wj.WillLvupNum(179));
        Assert.Equal(2, wj.WillLvupNum(180));
        Assert.Equal(3, wj.WillLvupNum(180 + 240));
        Assert.Equal(15, wj.WillLvupNum(1000000));
    }

    [Theory]
    [InlineData(2401, "", "0", "S")]
    [InlineData(2400, "", "0", "A")]
    [InlineData(2160, "", "0", "B")]
    [InlineData(1920, "", "0", "C")]
    [InlineData(1680, "", "0", "D")]
    [InlineData(2401, "", "1", "A")]
    [InlineData(3000, "x=4", "0", "A")]
    public void AttackGradeFromStatRankAndAwakeningPoints(int str, string skillsp, string attackPoints, string grade)
    {
        SGManager sg = Scene();
        // For an SR at level 60 with 2 stars the cases sit at 2400 and at 90%, 80% and 70% of it;
        // one awakening attack point moves 2401 from S to A, and skillsp 'x=4' keeps 3000 at A.
        Assert.Equal(grade, sg.GetSLevel(Hero("SR", 60, 2, 0, 1, skillsp, attackPoints), "str", str, 60, 2));
    }

    [Fact]
    public void HeroListSortsByWorthEitherWay()
    {
        SGManager sg = Scene();
        Wujiang n = Hero("N", 1, 1), ssr = Hero("SSR", 1, 1), r = Hero("R", 1, 1);
        List<Wujiang> list = new List<Wujiang> { n, ssr, r };
        // The three heroes differ only by rarity, so worth decides the order: true puts the
        // highest first, false the lowest first.
        sg.WujiangListSort(list, string.Empty, true);
        Assert.Equal(new Wujiang[] { ssr, r, n }, list);
        sg.WujiangListSort(list, string.Empty, false);
        Assert.Equal(new Wujiang[] { n, r, ssr }, list);
    }
}
