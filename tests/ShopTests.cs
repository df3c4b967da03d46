/*
 * Exercises the shop through the running game and the test server. Each test enters with a fresh
 * guest, reads rows back from the shop's child SGShopItem components or from the screen text, and
 * clicks through the purchase window. SetBought edits the player's server-side shop records so the
 * price and limit rules can start from any count and date; the shop is then reopened to reload
 * them. Currency is read from SGManager's userziyuan after each answer. The receipt tests drive
 * the store hook and the PlayerPrefs 'receiptlist' key to check that pending purchases are checked
 * and then dropped when refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Server;
using UnityEngine;
using Xunit;

// The shop: SH1-SH6 and G4, through the start's scene and the server stand-in; then the price and limit rules.
public class ShopTests
{
    static GameServer server;

    /// <summary>
    /// The guest made by NewRole is the last account on the server.
    /// </summary>
    static Account Player
    {
        get { return server.Accounts.Last(); }
    }

    // A new guest creates a role, enters the game and opens the shop from the main screen.
    static void EnterShop()
    {
        server = Game.Serve();
        Game.Start(null);
        Game.Do(Game.NewRole);
        Game.Do("click SGGameManager Shop", "wait 0.1");
    }

    static List<SGShopItem> Rows()
    {
        Transform shop = SGGameManager._instance.shop.transform;
        // Rows come in the shop's child order, and Open uses a row's index here as its click
        // index.
        return Enumerable.Range(0, shop.childCount).Select(i => shop.GetChild(i).GetComponent<SGShopItem>()).ToList();
    }

    static SGShopItem Row(int id)
    {
        // Returns null if no row has that id.
        return Rows().Find(r => r.task.id == id);
    }

    static void Open(int id)
    {
        Game.Do("click SGShopItem#" + Rows().IndexOf(Row(id)) + " OnClick");
    }

    // Buys the item in its purchase window; the screen while the answer's tip shows, the window closed.
    static string Buy(int id)
    {
        Open(id);
        // TipAfter returns the screen while the answer's tip is showing; Cancel then closes the
        // window so the next step starts from the list.
        string screen = Game.TipAfter("click SGShopItemWindow Buy");
        Game.Do("click SGShopItemWindow Cancel");
        return screen;
    }

    static Userziyuan Ziyuan
    {
        get { return SGManager._instance.userziyuan; }
    }

    static Color ColourOf(string ur)
    {
        // A throwaway label coloured by the game's own rarity rule gives the reference colour a
        // row is compared against.
        UILabel l = new GameObject("colour").AddComponent<UILabel>();
        SGManager.ChangeColor(l, ur, false);
        return l.color;
    }

    // The player's shop item on the server: bought n times, the last daysAgo days ago, with the given status.
    static void SetBought(int id, int n, double daysAgo, string status = null)
    {
        // Shop records are separated by '|' and their fields by ','. Field 0 is the item id, 3 the
        // status, 5 the count bought and 7 the last purchase time in Unix seconds; for example,
        // daysAgo 1 sets field 7 to now minus 86400.
        Player.Data["shop"] = string.Join("|", Player.Data["shop"].Split('|').Select(s =>
        {
            string[] t = s.Split(',');
            if (t[0] == id + "")
            {
                // A null status keeps the stored one.
                t[3] = status ?? t[3];
                t[5] = n + "";
                t[7] = DateTimeOffset.UtcNow.AddDays(-daysAgo).ToUnixTimeSeconds() + "";
            }
            return string.Join(",", t);
        }));
    }

    [Fact]
    public void SH1_RowsShowNameColourCurrencyPriceLimitAndCountdown()
    {
        EnterShop();
        // There is one row per server shop record.
        Assert.Equal(Player.Data["shop"].Split('|').Length, Rows().Count);
        Assert.Equal(new string[] { "粮草x120", "SR", "宝石", "40", "本日限购(0/5)" }, Shown(Row(102)));
        Assert.Equal(new string[] { "粮仓扩建", "white", "宝石", "150", "限购(0/10)" }, Shown(Row(103)));
        Assert.Equal(new string[] { "兵符x10", "N", "金币", "100000", "本周限购(0/3)" }, Shown(Row(104)));
        Assert.Equal(new string[] { "周瑜", "SR", "魂石", "300", "本月限购(0/1)" }, Shown(Row(105)));
        Assert.Equal(new string[] { "5星将魂", "SR", "魂石", "600", "限购(0/2)" }, Shown(Row(106)));
        // Row 107's limit line shows the time left in days, hours and minutes.
        Assert.Matches("^余[0-9]+天[0-9]+时[0-9]+分$", Row(107).tebiedesc.text);
        Assert.Equal("SSR", ColourName(Row(107)));
        Assert.Equal(new string[] { "魂石x60", "white", "人民币", "6", "" }, Shown(Row(301)));
        Game.Do("set shop off");
        Assert.DoesNotContain("shopitempref", Game.Screen);
    }

    static string[] Shown(SGShopItem r)
    {
        return new string[] { r.itemname.text, ColourName(r), r.needzy.text, r.zynum.text, r.tebiedesc.text };
    }

    static string ColourName(SGShopItem r)
    {
        // Tries each rarity's colour in order and takes the first one that is equal; a colour no
        // rarity uses is reported as white.
        return new string[] { "SSR", "SP", "SR", "R", "N" }.FirstOrDefault(ur => ColourOf(ur).Equals(r.itemname.color)) ?? "white";
    }

    [Fact]
    public void SH2SH6_ThePurchaseWindowOpensForAnItemAndForASoulAndCloses()
    {
        EnterShop();
        Open(102);
        string screen = Game.Screen;
        Assert.Contains("shopWindow/window1\n", screen);
        Assert.DoesNotContain("shopWindow/window2\n", screen);
        Assert.Contains("shopWindow/window1/window1Name: 粮草x120", screen);
        Assert.Contains("shopWindow/window1/window1Desc: 补充粮草120", screen);
        Assert.Contains("shopWindow/window1/window1Needzy: 宝石", screen);
        Assert.Contains("shopWindow/window1/window1Zynum: 40", screen);
        Open(101);
        Assert.Contains("shopWindow/window1/window1Name: 粮草x120", Game.Screen);
        Game.Do("click SGShopItemWindow Cancel");
        Assert.DoesNotContain("shopWindow", Game.Screen);
        Open(106);
        screen = Game.Screen;
        Assert.Contains("shopWindow/window2\n", screen);
        Assert.DoesNotContain("shopWindow/window1\n", screen);
        Assert.Contains("shopWindow/window2/window2Name: 5星将魂", screen);
        Assert.Contains("shopWindow/window2/window2Zynum: 600", screen);
        Assert.Contains("shopWindow/window2/window2Zhonglei: 应龙", screen);
        Assert.Contains("shopWindow/window2/window2Weizhi: 一", screen);
        Game.Do("click SGShopItemWindow Cancel");
        Assert.DoesNotContain("shopWindow", Game.Screen);
    }

    [Fact]
    public void SH3_BuyingSpendsAndAddsAndOverTheLimitOrShortOfCurrencyIsRefused()
    {
        EnterShop();
        Assert.Contains("AllSTipManager/bg/pref: 获得将印x1", Buy(101));
        Assert.Equal(200, Ziyuan.baoshi);
        Assert.Equal(11, Ziyuan.jiangyin);
        Assert.Equal("本日限购(1/5)", Row(101).tebiedesc.text);
        Buy(105);
        Assert.Equal(500, Ziyuan.hunshi);
        // A hero soul-stone item adds to that hero's fragment count.
        Assert.Equal(58, SGManager._instance.GetSuipianByName("周瑜").num);
        // 105's monthly limit is 1, so the second buy is refused and nothing is spent.
        Assert.Contains("AllSTipManager/bg/pref: 已达购买上限", Buy(105));
        Assert.Equal(500, Ziyuan.hunshi);
        Buy(104);
        Assert.Equal(50000, Ziyuan.gold);
        // After one buy only 50000 gold is left, under the 100000 price, so the buy is refused and
        // 兵符 shows only the single 10 added.
        Assert.Contains("AllSTipManager/bg/pref: 金币不足", Buy(104));
        Assert.Equal(50000, Ziyuan.gold);
        Assert.Equal(15, Ziyuan.bingfu);
        Assert.Equal("本周限购(1/3)", Row(104).tebiedesc.text);
    }

    [Fact]
    public void SH4_ASoulsTypeAndSlotAreChosenWithTheArrowsAndDirectlyThenBought()
    {
        EnterShop();
        Open(106);
        // ZlAd steps the type one way and ZlDe steps it back, so two ups and one down land on 白虎;
        // WzDe from slot 一 wraps to 六.
        Game.Do("click SGShopItemWindow ZlAd", "click SGShopItemWindow ZlAd", "click SGShopItemWindow ZlDe", "click SGShopItemWindow WzDe");
        Assert.Contains("shopWindow/window2/window2Zhonglei: 白虎", Game.Screen);
        Assert.Contains("shopWindow/window2/window2Weizhi: 六", Game.Screen);
        // The chooser rows set type and slot directly, replacing the arrow choice.
        Game.Do("click Jianghuntypechoose#4 OnClick", "click Jianghuntypechoose#24 OnClick");
        Assert.Contains("shopWindow/window2/window2Zhonglei: 玄武", Game.Screen);
        Assert.Contains("shopWindow/window2/window2Weizhi: 五", Game.Screen);
        int souls = SGManager._instance.jianghuns.Count;
        Assert.Contains("AllSTipManager/bg/pref: 获得玄武将魂(五)", Game.TipAfter("click SGShopItemWindow Buy"));
        Assert.DoesNotContain("shopWindow", Game.Screen);
        Jianghun jh = SGManager._instance.jianghuns.Last();
        Assert.Equal(souls + 1, SGManager._instance.jianghuns.Count);
        // The new soul has the chosen type and slot, five stars, level 0 and an empty equipid, and
        // it costs 600 of the 800 魂石.
        Assert.Equal(new object[] { "玄武", 5, 5, 0, "" }, new object[] { jh.type, jh.pos, jh.star, jh.level, jh.equipid });
        Assert.Equal(200, Ziyuan.hunshi);
        Open(106);
        // The last choice is kept when the window is opened again.
        Assert.Contains("shopWindow/window2/window2Zhonglei: 玄武", Game.Screen);
        Assert.Contains("shopWindow/window2/window2Weizhi: 五", Game.Screen);
    }

    [Fact]
    public void SH5_AGemPurchaseReachesTheStoreAndEndsUnpaid()
    {
        EnterShop();
        // Item 303 goes to the store and ends unpaid: nothing is granted and no receipt is kept.
        Assert.Contains("AllSTipManager/bg/pref: 支付未完成", Buy(303));
        Assert.Equal(800, Ziyuan.hunshi);
        Assert.Empty(SGManager._instance.transactionreceiptList);
        Assert.Equal("", PlayerPrefs.GetString("receiptlist"));
    }

    [Fact]
    public void SH5G4_APaidPurchasesReceiptIsKeptUntilTheServerChecksItAndRefusesIt()
    {
        EnterShop();
        // A non-empty receipt makes the store report a paid purchase; the finally block resets it
        // so a failure cannot leave it set for later tests.
        AppStore.receipt = "receipt-301";
        try
        {
            Open(301);
            Game.Do("click SGShopItemWindow Buy");
        }
        finally
        {
            AppStore.receipt = string.Empty;
        }
        // The receipt sits in PlayerPrefs while the server check is pending, with checkInter on
        // screen.
        Assert.Equal("receipt-301", PlayerPrefs.GetString("receiptlist"));
        Assert.Contains("FriendsManager/checkInter", Game.Screen);
        // The server refuses it, so the receipt is dropped from PlayerPrefs and no 魂石 is granted.
        Assert.Contains("AllSTipManager/bg/pref: 订单验证失败", Game.TipAfter("wait 0.1"));
        Assert.DoesNotContain("checkInter", Game.Screen);
        Assert.Equal("", PlayerPrefs.GetString("receiptlist"));
        Assert.Equal(800, Ziyuan.hunshi);
    }

    [Fact]
    public void G4_PendingReceiptsKeptInPlayerPrefsAreCheckedWhenTheGameIsEnteredAndRefused()
    {
        server = Game.Serve();
        Game.Start(null);
        // Leftover receipts are joined by '|'; entering the game checks them, and on refusal both
        // the in-memory list and PlayerPrefs are cleared.
        PlayerPrefs.SetString("receiptlist", "receipt-a|receipt-b");
        Game.Do(Game.NewRole);
        Assert.Contains("FriendsManager/checkInter", Game.Screen);
        Assert.Contains("AllSTipManager/bg/pref: 订单验证失败", Game.TipAfter("wait 0.2"));
        Assert.Empty(SGManager._instance.transactionreceiptList);
        Assert.Equal("", PlayerPrefs.GetString("receiptlist"));
        Assert.DoesNotContain("checkInter", Game.Screen);
        Assert.Equal(800, Ziyuan.hunshi);
    }

    // 粮草x120 costs 40/60/100/150/200 by the count bought today, 粮仓扩建 (count+1)*150: shown and spent alike.
    [Theory]
    [InlineData(102, 0, 40)]
    [InlineData(102, 1, 60)]
    [InlineData(102, 2, 100)]
    [InlineData(102, 3, 150)]
    [InlineData(102, 4, 200)]
    [InlineData(103, 0, 150)]
    [InlineData(103, 3, 600)]
    [InlineData(101, 2, 100)]
    public void PriceRule_TheShownPriceIsThePriceSpent(int id, int bought, int price)
    {
        EnterShop();
        string[] zy = Player.Data["ziyuan"].Split('_');
        // Field 1 of the ziyuan record is the 宝石 count, set to 1000 so every price in the cases is
        // affordable.
        zy[1] = "1000";
        Player.Data["ziyuan"] = string.Join("_", zy);
        SetBought(id, bought, 0);
        // Reopening the shop reloads the edited records.
        Game.Do("click SGGameManager Shop", "wait 0.1");
        Assert.Equal(price + "", Row(id).zynum.text);
        Open(id);
        Assert.Equal(price + "", SGShopItemWindow._instance.window1Zynum.text);
        // For example, 102 with 3 bought today shows and spends 150, and 103 with 3 bought costs
        // (3+1)*150 = 600.
        Game.Do("click SGShopItemWindow Buy", "wait 0.1");
        Assert.Equal(1000 - price, Ziyuan.baoshi);
    }

    // A limit counts in its period (日, 周 from Monday, 月, 年) and again from the next; a plain limit never resets;
    // a sale with an end time sells only until then.
    [Theory]
    [InlineData(101, null, 5, 0, false)]
    [InlineData(101, null, 5, 1, true)]
    [InlineData(104, null, 3, 0, false)]
    [InlineData(104, null, 3, 7, true)]
    [InlineData(105, null, 1, 0, false)]
    [InlineData(105, null, 1, 32, true)]
    [InlineData(106, null, 2, 0, false)]
    [InlineData(106, null, 2, 366, true)]
    [InlineData(103, null, 10, 3650, false)]
    [InlineData(107, "宝石.280.2020.1.1.0.24", 0, 0, false)]
    public void LimitRule_ACountInItsPeriodRefusesAndANewPeriodSellsAgain(int id, string status, int bought, int daysAgo, bool sells)
    {
        EnterShop();
        // The cases put the count at the limit. daysAgo 1 for daily, 7 for weekly, 32 for monthly
        // and 366 for 106 cross into a new period, while after 3650 days the plain 103 is still
        // refused. The 107 case swaps in the given status string.
        SetBought(id, bought, daysAgo, status);
        Game.Do("click SGGameManager Shop", "wait 0.1");
        string screen = Buy(id);
        // A sale restarts the count, leaving it at 1; a refusal leaves it at the edited value.
        Assert.Equal(sells ? 1 : bought, Row(id).task.tasknum);
        // A refusal shows one of two tips: the limit is reached, or the sale time is over.
        Assert.Equal(!sells, screen.Contains("已达购买上限") || screen.Contains("已过购买时间"));
    }
}
