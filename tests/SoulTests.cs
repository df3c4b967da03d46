/*
 * Drives a fresh game to its souls panel and reads the rendered screen text with regular
 * expressions. J1-J6 check the grid, the details and the equip, upgrade and recycle flows that
 * way. The later tests call Jianghun and SGManager methods directly and check their exp, recycle,
 * bonus and sort arithmetic with worked numbers. The screen helpers assume the dump's "path:
 * value" lines and throw or return null when a path is absent. EnterSoulView keeps the GameServer
 * in a static field so a test can read the account data the flows saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Xunit;

// Souls (将魂) on the heroes screen: J1-J6 through the start's scene and the server stand-in, then the soul rules.
public class SoulTests
{
    /// <summary>
    /// Set by each EnterSoulView and replaced on the next call; J3J4 reads the last saved account
    /// from it.
    /// </summary>
    static GameServer server;

    /// <summary>
    /// The server is made before Game.Start so the new role is created on it; type goes straight to
    /// OpenJianghun, as "equip", "qianghua" or "huishou" below.
    /// </summary>
    static void EnterSoulView(string type)
    {
        server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
        Game.Do("set mywujiangs on", "click MyWujiangsManager OpenJianghun " + type);
    }

    // Each soul row of the grid as "slot +level type".
    static List<string> Rows()
    {
        // Matches every pos, qianghua and jhtype line under jianghunGrid/<n>/, groups them by n in
        // order of first appearance and joins each group's values with spaces, so a soul with no
        // qianghua line gives "二 伏龙" and one with it "一 +12 白虎".
        return Regex.Matches(Game.Screen, "jianghunGrid/(\\d+)/(pos|qianghua|jhtype): (.*)").GroupBy(m => m.Groups[1].Value).Select(g => string.Join(" ", g.Select(m => m.Groups[3].Value))).ToList();
    }

    static string Label(string path)
    {
        // The leading newline makes the path start a line, so the whole path from the root must be
        // given; the path is used as a pattern, not escaped.
        Match m = Regex.Match(Game.Screen, "\n" + path + ": (.*)");
        // Null means the label is not on screen, which tests assert to show a hidden line.
        return m.Success ? m.Groups[1].Value : null;
    }

    static void Zhengli(string criterion)
    {
        // Finds the jianghunInter/<n>/0 line whose text is the criterion and clicks
        // JianghunzhengliClick#(n-1); e.g. "四" at jianghunInter/5/0 clicks #4. An absent criterion
        // leaves an empty group and int.Parse throws.
        Game.Do("click JianghunzhengliClick#" + (int.Parse(Regex.Match(Game.Screen, "jianghunInter/(\\d+)/0: " + criterion + "\n").Groups[1].Value) - 1) + " OnClick");
    }

    [Fact]
    public void J1_EachCriterionShowsTheSoulsTheCodeSelectsInItsOrder()
    {
        EnterSoulView("equip");
        // Unfiltered, the levelled souls come first, the higher level first, then the unlevelled
        // ones.
        Assert.Equal(new[] { "一 +12 白虎", "四 +3 青龙", "二 伏龙", "四 青龙", "五 朱雀", "六 玄武" }, Rows());
        // Filtering by slot four keeps only that slot's two souls.
        Zhengli("四");
        Assert.Equal(new[] { "四 +3 青龙", "四 青龙" }, Rows());
        Zhengli("朱雀");
        Assert.Equal(new[] { "五 朱雀" }, Rows());
        // Sorting by a property only reorders: the first four rows are checked and all six remain.
        Zhengli("兵力");
        Assert.Equal(new[] { "四 +3 青龙", "一 +12 白虎", "二 伏龙", "五 朱雀" }, Rows().Take(4));
        Assert.Equal(6, Rows().Count);
    }

    [Fact]
    public void J2_DetailsShowPropertiesSetTextsEffectAndTheButtonsTheCodeChooses()
    {
        EnterSoulView("equip");
        // Row 0 is the unworn 白虎+12.
        Game.Do("click JianghunEquipPref#0 OnClick");
        Assert.Equal("白虎+12", Label("SGManager/jianghuninfodesc/jhtypeandlevel"));
        Assert.Equal("一", Label("SGManager/jianghuninfodesc/pos"));
        // Counts lines of the form jianghuninfodesc/<n>: star, one per star.
        Assert.Equal(6, Regex.Matches(Game.Screen, "jianghuninfodesc/\\d+: star").Count);
        Assert.Equal("+500", Label("SGManager/jianghuninfodesc/mpron"));
        Assert.Contains("jianghuninfodesc/19: +5%\n", Game.Screen);
        Assert.Contains("jianghuninfodesc/25: +3\n", Game.Screen);
        // The set texts come from SGManager's own lookups, so the check holds whatever they say.
        Assert.Equal(SGManager._instance.Get2jiantao("白虎"), Label("SGManager/jianghuninfodesc/erjiantao"));
        Assert.Equal(SGManager._instance.Get4jiantao("白虎"), Label("SGManager/jianghuninfodesc/sijiantao"));
        Assert.Null(Label("SGManager/jianghuninfodesc/tx"));
        // An unworn soul offers upgrade and equip.
        Assert.Equal("强化", Label("SGManager/jianghuninfodesc/b1/btn1t"));
        Assert.Equal("装备", Label("SGManager/jianghuninfodesc/b2/btn2t"));
        // Tap closes the details; the hero's info then lists its worn souls, and its first one
        // shows an effect and share and take-off buttons.
        Game.Do("tap", "set jianghunInter off", "click MyWujiangsManager OpenWujiangInfo", "click JianghunEquipPref#0 OnClick");
        Assert.Equal("应龙+15", Label("SGManager/jianghuninfodesc/jhtypeandlevel"));
        Assert.Equal("特效  龙威", Label("SGManager/jianghuninfodesc/tx"));
        Assert.Equal("分享", Label("SGManager/jianghuninfodesc/b1/btn1t"));
        Assert.Equal("卸下", Label("SGManager/jianghuninfodesc/b2/btn2t"));
    }

    [Fact]
    public void J3J4_EquippingTakesTheSlotsOldSoulOffAndTakingOffEmptiesTheSlot()
    {
        EnterSoulView("equip");
        // Row 3 is the unlevelled 四 青龙; the wait lets the equip finish before the screen is read.
        Game.Do("click JianghunEquipPref#3 OnClick", "click JianghunInfoManager EquipOrXiexia", "wait 0.1");
        Assert.Equal("卸下", Label("SGManager/jianghuninfodesc/b2/btn2t"));
        // 四 青龙 leaves the grid and the hero's former slot-four soul, 应龙+6, joins it.
        Assert.Equal(new[] { "一 +12 白虎", "四 +6 应龙", "四 +3 青龙", "二 伏龙", "五 朱雀", "六 玄武" }, Rows());
        Wujiang zhaoyun = SGManager._instance.GetWujiangById("w1");
        // Index 3 of the hero's list holds slot four.
        Assert.Equal("jh10", zhaoyun.jianghunlist[3].id);
        // jhstr must equal the sum of str over every worn soul.
        Assert.Equal(zhaoyun.jianghunlist.Sum(jh => jh.GetProByType("str")), zhaoyun.jhstr);
        Game.Do("tap", "set jianghunInter off", "click MyWujiangsManager OpenWujiangInfo");
        // The hero's info shows its own str and the souls' part as base+bonus.
        Assert.Equal("3481+" + zhaoyun.jhstr, Label("SGManager/wujianginfodesc/str"));
        // In the hero's info, row 3 is the soul worn in slot four, so the same call now takes it
        // off.
        Game.Do("click JianghunEquipPref#3 OnClick", "click JianghunInfoManager EquipOrXiexia", "wait 0.1");
        Assert.Null(SGManager._instance.GetWujiangById("w1").jianghunlist[3]);
        Assert.DoesNotContain("wujianginfodesc/31/", Game.Screen);
        // The saved hero string has an empty field between jh3 and jh5 where jh10 was.
        Assert.Contains("w1_赵云_40_6_0_2_3481_541_12548_113_9_180_10_10_3_2_2_4_jh1_jh2_jh3__jh5_jh6_", server.Accounts.Last().Data["wjs"]);
    }

    [Fact]
    public void J5_UpgradeMaterialRaisesThePreviewedLevelAndIsRefusedAtFifteen()
    {
        EnterSoulView("equip");
        // Row 5 (六 玄武) becomes the soul to upgrade, so the upgrade list leaves it out.
        Game.Do("click JianghunEquipPref#5 OnClick", "tap", "click MyWujiangsManager OpenJianghun qianghua");
        Assert.Equal(new[] { "一 +12 白虎", "四 +3 青龙", "二 伏龙", "四 青龙", "五 朱雀" }, Rows());
        // 五 朱雀 as material raises the preview to level 0 only.
        Game.Do("click JianghunEquipPref#4 OnClick");
        Assert.Equal("0", Label("SGManager/mywujiangs/jianghunInter/jhqhlv2"));
        Game.Do("click JianghunEquipPref#2 OnClick");
        Assert.Equal("1", Label("SGManager/mywujiangs/jianghunInter/jhqhlv2"));
        // After 白虎+12 the preview reaches 15, so the later pick of row 1 is refused.
        Game.Do("click JianghunEquipPref#0 OnClick", "click JianghunEquipPref#1 OnClick");
        Assert.Equal("15", Label("SGManager/mywujiangs/jianghunInter/jhqhlv2"));
        // Three materials are kept: 朱雀, 伏龙 and 白虎.
        Assert.Equal(3, MyWujiangsManager._instance.qianghualist.Count);
        // Clicking a picked row drops it, and the preview falls back to 1.
        Game.Do("click JianghunEquipPref#0 OnClick");
        Assert.Equal("1", Label("SGManager/mywujiangs/jianghunInter/jhqhlv2"));
    }

    [Fact]
    public void J6_RecycleSelectionShowsTheReturnsAndSortingDropsIt()
    {
        EnterSoulView("huishou");
        // Rows 0 and 2 are marked for recycling and their returns are summed.
        Game.Do("click JianghunEquipPref#0 OnClick", "click JianghunEquipPref#2 OnClick");
        Assert.Equal("金币x6000 残魂x2 金魂x2 原魂x0", Label("SGManager/mywujiangs/huishouget"));
        // Unmarking row 0 takes 5000 gold and 2 金魂 off, so row 0 alone brought 6000 - 1000 gold.
        Game.Do("click JianghunEquipPref#0 OnClick");
        Assert.Equal("金币x1000 残魂x2 金魂x0 原魂x0", Label("SGManager/mywujiangs/huishouget"));
        // Re-sorting clears the recycle selection and hides its returns.
        Zhengli("二");
        Assert.Null(Label("SGManager/mywujiangs/huishouget"));
        Assert.Empty(MyWujiangsManager._instance.huishoulist);
    }

    static Jianghun Soul(int star, int level, string mpro = "攻击", string tx = "")
    {
        // Only star, level, main property and effect vary; slot 1 and type 应龙 are fixed so sort
        // tests can change them.
        return new Jianghun { star = star, level = level, mpro = mpro, tx = tx, pos = 1, type = "应龙" };
    }

    [Fact]
    public void UpgradeExpGrowsWithStarAndLevelLosesAFifthPastThreeAndStopsAtFifteen()
    {
        // Exp for the next level is 1000 + 500 × level at star 1 and 3500 + 1750 × level at star
        // 6.
        Assert.Equal(1000, Soul(1, 0).GetLevelupExp());
        Assert.Equal(3500 + 5 * 1750, Soul(6, 5).GetLevelupExp());
        Assert.Equal(750, Soul(2, 0).GetQianghuaExp());
        // As material, a level-2 star-1 soul gives the full 1000 + 1500 spent on it.
        Assert.Equal(1000 + 1500, Soul(1, 2).GetQianghuaExp());
        // Past level three only 80% of the exp above the 4500 spent to reach it counts: 10000
        // spent to level five gives 5500 × 80 / 100 + 4500 = 8900.
        Assert.Equal((10000 - 4500) * 80 / 100 + 4500, Soul(1, 5).GetQianghuaExp());
        Assert.Equal(0, Soul(1, 0).WillLvupNum(999));
        // 2500 pays 1000 for level one and 1500 for level two; 999 does not reach the first 1000,
        // and any amount stops at 15.
        Assert.Equal(2, Soul(1, 0).WillLvupNum(2500));
        Assert.Equal(15, Soul(1, 0).WillLvupNum(1000000));
    }

    [Theory]
    [InlineData(1, "攻击", 100, 0, 0, 0)]
    [InlineData(4, "攻击", 500, 0, 0, 0)]
    [InlineData(5, "攻击", 1000, 2, 0, 0)]
    [InlineData(6, "攻击", 5000, 0, 2, 0)]
    [InlineData(6, "速度", 5000, 0, 50, 2)]
    public void RecycleReturnsByStarAndSp(int star, string mpro, int money, int canhun, int jinhun, int yuanhun)
    {
        Jianghun jh = Soul(star, 0, mpro);
        // Up to star 4 only gold returns; star 5 adds 残魂, star 6 金魂, and a star-6 soul with main
        // property 速度 gives 50 金魂 and 2 原魂.
        Assert.Equal(new[] { money, canhun, jinhun, yuanhun }, new[] { jh.GetHSMoney(), jh.GetHSCanhun(), jh.GetHSJinhun(), jh.GetHSYuanhun() });
    }

    [Fact]
    public void WearersBonusAddsFlatValuesAndPerMillionOfItsOwnStat()
    {
        // A port with no server behind it gives an SGManager without a login.
        Game.Start("127.0.0.1:" + Game.FreePort());
        // GetProByType looks up the wearer by equipid in SGManager's list for its per-million
        // bonuses.
        SGManager._instance.wujiangs.Add(new Wujiang { id = "wx", str = 1000, hp = 2000 });
        Jianghun jh = new Jianghun { equipid = "wx", mpro = "攻击", mpron = 100, pro1 = "攻击加成", pro1n = 50000, pro2 = "兵力加成", pro2n = 100000, pro3 = "速度", pro3n = 30000, pro4 = "暴击", pro4n = 0 };
        // str is the flat 100 plus 50000 per million of the wearer's 1000 str = 150; hp is 100000
        // per million of 2000 = 200; spd is taken flat.
        Assert.Equal(150, jh.GetProByType("str"));
        Assert.Equal(200, jh.GetProByType("hp"));
        Assert.Equal(30000, jh.GetProByType("spd"));
        Assert.Equal(0, jh.GetProByType("def"));
        jh.Init();
        // Init changes the soul's numbers, so the total is written as parts; 3 × 1000 / 1000000 is
        // 0 in integer division.
        Assert.Equal(108 + 23 + 3 * 1000 / 1000000, jh.GetProByType("str"));
    }

    [Fact]
    public void SoulsSortByLevelThenStarThenTypeThenSlotOrByAPropertysTotal()
    {
        Game.Start("127.0.0.1:" + Game.FreePort());
        Game.Do("wait 0.1");
        Jianghun a = Soul(1, 3), b = Soul(6, 2), c = Soul(6, 2), d = Soul(6, 2);
        c.type = "白虎";
        d.pos = 2;
        List<Jianghun> list = new List<Jianghun> { d, a, c, b };
        SGManager._instance.JianghunListSort(list);
        // a's level 3 outranks the star-6 souls; b and d differ only by slot (1 before 2), and c's
        // type puts it after both.
        Assert.Equal(new[] { a, b, d, c }, list);
        a.mpro = "兵力";
        a.mpron = 10;
        c.pro1 = "兵力";
        c.pro1n = 30;
        SGManager._instance.JianghunListSortBycon(list, "兵力");
        // c's 30 兵力 from pro1 beats a's 10 from its main property.
        Assert.Equal(new[] { c, a }, list.Take(2));
    }
}
