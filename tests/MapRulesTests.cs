/*
 * Checks MapInfo's rules on objects parsed from one fixed record string, mostly without any
 * server. Record joins a header, two player units, one item and six nodes indexed [x, y], three
 * across and two down, as the neighbour cases show. OnScreen also builds the scene and opens the
 * map, so the tests that read the map manager's node list or messages have them; the others use a
 * bare MapInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The rules the map rests on: the MapInfo record, neighbours and adjacency, rounds and villages, ambush, rest.
public class MapRulesTests
{
    const string Unit = "1+1+0+normal+刘备+0+100+50+1000+1000+1000+100+5+150+0+0++0+w5+剑+++|猛击+dantidmg+1duan+0+100+对单体目标造成攻击100%的伤害+0+0||||";
    const string Enemy = "10+6+0+normal+曹兵+0+80+30+800+800+800+90+5+150+0+0++0+e1+兵+++|猛击+dantidmg+1duan+0+100+对单体目标造成攻击100%的伤害+0+0||||";
    /// <summary>
    /// Unit.Replace changes only the second unit's id and name, so both heroes start with the same
    /// troops; Enemy.Replace changes only the second enemy's position code from 6 to 7.
    /// </summary>
    static readonly string Record = "1_2_3_10_12_v_d_tansuo_0_0_3_0_a:b_c:d_1_0_20=" + Unit + "=" + Unit.Replace("+1+0+normal+刘备", "+2+0+normal+张飞") + "=粮草,20,daoju-"
        + "营#营寨#0#0##1##0#0##.路#平原#1#0##1##0#0##.村庄#村庄#2#0##0##2#2###1_x:y__" + Enemy + ".村庄#村庄#0#1##0##2#2##.林#伏兵#1#1##0##0#0##.城#城池#2#1##0##0#0###2_x:y_z:w_" + Enemy + "_" + Enemy.Replace("10+6+", "10+7+");

    // The map on the screen, so that its log and current node are there.
    static MapInfo OnScreen()
    {
        // The url points at a free port with no server behind it; the map is put in memory before
        // zhandoumap is turned on, and MapInit is then called by hand.
        Game.Start("127.0.0.1:" + Game.FreePort());
        SGManager._instance.currentMap = new MapInfo(Record);
        Game.Do("set zhandoumap on");
        ZhandouMapManager._instance.MapInit();
        return SGManager._instance.currentMap;
    }

    [Fact]
    public void TheRecordGivesHeaderUnitsItemsAndNodesAtTheirPlaces()
    {
        MapInfo m = OnScreen();
        Assert.Equal(new object[] { 1, 2, 3, 10, 12, "v", "d", "tansuo", "a:b", "c:d", 20 }, new object[] { m.zhangjieId, m.hang, m.lie, m.round, m.roundMax, m.viccon, m.defcon, m.zhandoutypeinfo, m.startdia, m.enddia, m.needjl });
        Assert.Equal(new[] { "刘备", "张飞" }, m.zhujues.Select(z => z.name));
        Assert.Equal(new[] { "粮草,20,daoju" }, m.items);
        Assert.Equal(1f, m.zhujue.x);
        Assert.Equal("城", m.nodes[2, 1].name);
        Assert.Equal(2, m.nodes[2, 1].enemylist[0].id);
        Assert.Equal("z:w", m.nodes[2, 1].enemylist[0].dia2);
        Assert.Equal(new[] { 6, 7 }, m.nodes[2, 1].enemylist[0].enemys.Select(e => e.poscode));
        Assert.True(m.nodes[1, 0].istansuo);
        // Printing, parsing and printing again must give the same text, so ToStr and the
        // constructor agree on the format.
        Assert.Equal(m.ToStr(), new MapInfo(m.ToStr()).ToStr());
        // After Init, node [1,0] and its first enemy carry a new name and the second dimension
        // becomes 15, so the node array is no longer the record's.
        m.Init();
        Assert.Equal(("曹操", "曹操", 15), (m.nodes[1, 0].name, m.nodes[1, 0].enemylist[0].enemys[0].name, m.nodes.GetLength(1)));
    }

    [Theory]
    [InlineData(1, 0, "营", "村庄", null, "林")]
    [InlineData(0, 0, null, "路", null, "村庄")]
    [InlineData(2, 1, "林", null, "村庄", null)]
    public void NeighboursAreTheFourNodesAroundInsideTheMap(int x, int y, string left, string right, string up, string down)
    {
        // Each neighbour getter returns null past the map's edge; up is y - 1 and down is y + 1,
        // as the (1,0) case shows with no up and the node at [1,1] below.
        MapInfo m = new MapInfo(Record);
        m.zhujue = new UnityEngine.Vector2(x, y);
        Assert.Equal(new[] { left, right, up, down }, new[] { m.GetCurrentLeftNode(), m.GetCurrentRightNode(), m.GetCurrentUpNode(), m.GetCurrentDownNode() }.Select(n => n?.name));
    }

    [Fact]
    public void OnlyTheNodesOneStepAwayAreAdjacentAndShownAroundThePlayer()
    {
        MapInfo m = OnScreen();
        ZhandouMapManager map = ZhandouMapManager._instance;
        // The player stands at (1,0): the list holds its own node first, then left, right and
        // down, since there is no node above.
        Assert.Equal(new[] { "路", "营", "村庄", "林" }, map.nodelist.Select(n => n.node.name));
        Assert.True(map.IsXianglin(m.nodes[1, 1]));
        Assert.True(map.IsXianglin(m.nodes[1, 0]));
        // Diagonal nodes are not adjacent, while the player's own node counts as adjacent.
        Assert.False(map.IsXianglin(m.nodes[2, 1]));
        Assert.False(map.IsXianglin(m.nodes[0, 1]));
    }

    [Fact]
    public void ARoundWearsDownOnlyBesiegedVillagesWhichFallAtZeroAndRoundsStopAtZero()
    {
        MapInfo m = OnScreen();
        // One round takes 10 to 9, and only the village at (2,0), which has an enemy group, loses
        // durability, from 2 to 1; the village at (0,1) stays at 2.
        m.RoundUp(1);
        Assert.Equal(9, m.round);
        Assert.Equal(1, m.nodes[2, 0].naijiunow);
        Assert.Equal(2, m.nodes[0, 1].naijiunow);
        // Twenty rounds stop at 0 instead of going negative; the village at (2,0) reaches zero,
        // becomes abandoned, loses its enemies and logs the message.
        m.RoundUp(20);
        Assert.Equal(0, m.round);
        Assert.Equal("废弃村庄", m.nodes[2, 0].type);
        Assert.Equal("废弃村庄", m.nodes[2, 0].name);
        Assert.Empty(m.nodes[2, 0].enemylist);
        Assert.Equal("村庄", m.nodes[0, 1].type);
        Assert.Contains("村庄被攻破强盗消灭了全村", ZhandouMapManager._instance.msgs);
    }

    [Fact]
    public void AnAmbushTakesATwentiethOfMaxTroopsAndATenthOfTroopsNeverBelowOne()
    {
        MapInfo m = new MapInfo(Record);
        m.zhujues[1].hpnow = 50;
        m.zhujues[1].hpmaxnow = 15;
        // The first hero loses 1000 / 20 = 50 max troops and 1000 / 10 = 100 troops, ending at 950
        // and 900; the second, with troops above a max of 15, loses no max and one troop.
        m.BeiMaifu();
        Assert.Equal(new[] { 950, 900 }, new[] { m.zhujues[0].hpmaxnow, m.zhujues[0].hpnow });
        Assert.Equal(new[] { 15, 49 }, new[] { m.zhujues[1].hpmaxnow, m.zhujues[1].hpnow });
        Assert.False(m.IsMaxHp());
    }

    [Fact]
    public void RestCostsARoundAndHealsATenthOfMaxTroopsUpToTheMax()
    {
        MapInfo m = OnScreen();
        m.zhujues[0].hpnow = 500;
        m.zhujues[1].hpnow = 950;
        // Rest costs one round; a tenth of max 1000 is 100, so 500 rises to 600 and 950 is capped
        // at 1000, and each notice gives the amount actually healed, 100 and 50.
        List<string> notices = m.Rest();
        Assert.Equal(9, m.round);
        Assert.Equal(new[] { 600, 1000 }, m.zhujues.Select(z => z.hpnow));
        Assert.Equal(new[] { "刘备的100名士兵恢复了战斗力", "张飞的50名士兵恢复了战斗力" }, notices);
    }
}
