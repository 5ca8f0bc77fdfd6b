/*
 * Exercises the Tai Xiu mini game's panels: the bet inputs, the results strip, the hundred-round
 * history, the round detail with its paged bet lists, and my bet history. Pushed seeds a scene
 * with the five Rounds and a list of totals. Requests are read from scene.Sent, and answers are
 * fed back with ServerMiniGame under the operation number the client sent at key 103. The counts
 * in Detail's answer decide when scrolling to the end asks for another page, and key 3 of that
 * request carries how many rows are already held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TaiXiuTests
{
    /// <summary>
    /// Mini-game operation numbers, found at key 103 of a request and used to route the matching
    /// answer.
    /// </summary>
    private const int RESULTS = 450;
    private const int DETAIL = 448;
    private const int HISTORY = 451;

    // Dice of five rounds, 1001 to 1005: totals 6, 11, 15, 9 and 12.
    private static readonly object[][] Rounds =
    {
        new object[] { 1001L, 1, 2, 3 }, new object[] { 1002L, 3, 4, 4 }, new object[] { 1003L, 4, 5, 6 },
        new object[] { 1004L, 2, 3, 4 }, new object[] { 1005L, 6, 5, 1 }
    };

    /// <summary>
    /// game_code picks the strip's index order. TAI_XIU_NEW runs the indexes the other way.
    /// </summary>
    private static Scene Pushed(GameCode game_code = GameCode.TAI_XIU)
    {
        var scene = new Scene();
        scene.TaiXiu.GameCode = game_code;
        // The last array feeds the hundred history: 12 and 15 count as Tai, and 9 and 7 as Xiu.
        scene.ServerMiniGame(RESULTS, Rounds, new[] { 12, 9, 15, 7 });
        return scene;
    }

    /// <summary>
    /// Round 1003's detail: tai_rows Tai bets of num_bet_tai, one Xiu bet of num_bet_xiu.
    /// </summary>
    private static object[] Detail(BetType page, int tai_rows, int num_bet_tai, int num_bet_xiu = 1)
    {
        // Each Tai row bets 1000 with nothing back, and the single Xiu row bets 500 with 200 back.
        // num_bet_tai and num_bet_xiu are the totals the server claims, which may exceed the rows
        // sent.
        object[] tai = Enumerable.Range(0, tai_rows).Select(i => (object)new object[] { "20:00", "tai" + i, 0L, 1000L }).ToArray();
        object[] xiu = { new object[] { "20:01", "xiu", 200L, 500L } };
        return new object[] { 1003L, 4, 5, 6, "13/12/2026", (int)TypeMoney.Zen, 1000000L, 500L, 234567L, 200L, tai, xiu, num_bet_tai, num_bet_xiu, (int)page };
    }

    private static Dictionary<byte, object> LastSent(Scene scene)
    {
        return scene.Sent.Last().Parameters;
    }

    /// <summary>
    /// The user names on a detail view's shown rows, top to bottom.
    /// </summary>
    private static string[] RowNames(GameObject view)
    {
        var rows = new List<ItemChiTietPhien>();
        foreach (Transform row in view.transform)
        {
            if (row.gameObject.activeSelf) rows.Add(row.GetComponent<ItemChiTietPhien>());
        }
        // Rows are read as the view places them, highest local y first, not in child order.
        return rows.OrderByDescending(row => row.transform.localPosition.y).Select(row => row.userName.text).ToArray();
    }

    [Fact]
    public void FocusingABetInputChoosesItsSide()
    {
        var scene = new Scene();

        // The focused input clears to "" while the other resets to "0", and the bet side follows
        // the focused input.
        scene.InputTai.gameObject.SendMessage("OnSelect");
        Assert.Equal(("", "0"), (scene.InputTai.value, scene.InputXiu.value));
        Assert.Equal(BetType.TAI, scene.TaiXiu.curentBetType);
        Assert.True(scene.TaiXiuManager.highlightTai.activeSelf);

        scene.InputXiu.gameObject.SendMessage("OnSelect");
        Assert.Equal(("0", ""), (scene.InputTai.value, scene.InputXiu.value));
        Assert.Equal(BetType.XIU, scene.TaiXiu.curentBetType);
        Assert.False(scene.TaiXiuManager.highlightTai.activeSelf);
        Assert.True(scene.TaiXiuManager.highlightXiu.activeSelf);
    }

    [Fact]
    public void AResultsPushBuildsTheStripAndTheHundredHistory()
    {
        Scene scene = Pushed();

        List<itemResultPhien> items = scene.Phiens.listResultPhien;
        // Five rounds fill five items. A total of 6 is Xiu, and 11 already counts as Tai.
        Assert.Equal(5, items.Count(item => item.gameObject.activeSelf));
        Assert.Equal(new[] { "ic-xiu", "ic-tai", "ic-tai", "ic-xiu", "ic-tai" }, items.Select(item => item.GetComponent<UISprite>().spriteName));
        // Only the newest round, the last, has its scale tween running.
        Assert.Equal(new[] { false, false, false, false, true }, items.Select(item => item.GetComponent<TweenScale>().enabled));
        // Items are laid 41 units apart on x, starting from 0.
        Assert.Equal(new[] { 0f, 41f, 82f }, items.Take(3).Select(item => item.transform.localPosition.x));
        Assert.Equal("2", scene.History100.lb_count_tai.text);
        Assert.Equal("2", scene.History100.lb_count_xiu.text);
        // The newest total (the last) fills the first slot.
        Assert.Equal(new[] { "ic-xiu", "ic-tai", "ic-xiu", "ic-tai" }, scene.History100.listHistory100Phien.Take(4).Select(slot => slot.GetComponent<UISprite>().spriteName));
    }

    [Fact]
    public void ClickingARoundLoadsItsDetail()
    {
        Scene scene = Pushed();

        // Item 2 is round 1003 in this strip order.
        Scene.Click(scene.Phiens.listResultPhien[2]);

        Dictionary<byte, object> sent = LastSent(scene);
        // The request carries the Tai Xiu code at key 102, DETAIL at 103, the strip index at 2,
        // the board's currency at 1 and zero rows held at 3.
        Assert.Equal((Scene.TaiXiuCode, DETAIL, 2, TypeMoney.Zen, 0L), ((int)sent[102], (int)sent[103], (int)sent[2], (TypeMoney)sent[1], (long)sent[3]));
        Assert.True(scene.Loading.activeSelf);
        // The centre panel is moved away from the origin while the detail is open.
        Assert.NotEqual(Vector3.zero, scene.TaiXiuManager.objCenter.transform.localPosition);

        scene.ServerMiniGame(DETAIL, Detail(BetType.NONE, 2, 2));

        ChiTietPhien detail = scene.ChiTietPhien;
        Assert.False(scene.Loading.activeSelf);
        // The dice total shown is 4 + 5 + 6 = 15.
        Assert.Equal(("1003", "13/12/2026", "15"), (detail.phienid.text, detail.ngay.text, detail.tongxucxac.text));
        Assert.Equal(new[] { "m4-1", "m5-1", "m6-1" }, new[] { detail.xucxac1, detail.xucxac2, detail.xucxac3 }.Select(die => die.spriteName));
        // The Tai total adds the two Tai amounts in the answer, 1,000,000 + 234,567. The Xiu total
        // adds 500 + 200 = 700.
        Assert.Equal(("1,234,567", "234,567", "700", "200"), (detail.tongDatTai.text, detail.tongHoanTai.text, detail.tongDatxui.text, detail.tongHoanXiu.text));
        Assert.Equal(new[] { "tai0", "tai1" }, RowNames(detail.subViewTai));
        Assert.Equal(new[] { "xiu" }, RowNames(detail.subViewXiu));
    }

    [Fact]
    public void ScrolledToTheEndTheNextPageOfTaiBetsIsAskedForAndAppended()
    {
        Scene scene = Pushed();
        Scene.Click(scene.Phiens.listResultPhien[2]);
        scene.ServerMiniGame(DETAIL, Detail(BetType.NONE, 2, 3));

        // Reaching the end with 2 of 3 Tai bets held asks for the TAI page from offset 2.
        scene.ChiTietPhien.scrollBarTai.value = 1;

        Dictionary<byte, object> sent = LastSent(scene);
        Assert.Equal((BetType.TAI, 2L), ((BetType)sent[4], (long)sent[3]));
        scene.ServerMiniGame(DETAIL, Detail(BetType.TAI, 1, 3));
        // The page answer adds its row below the two already shown instead of replacing them.
        Assert.Equal(new[] { "tai0", "tai1", "tai0" }, RowNames(scene.ChiTietPhien.subViewTai));
    }

    [Fact]
    public void NoPageIsAskedForWhileOneLoadsOrWhenEveryBetIsHeld()
    {
        Scene scene = Pushed();
        Scene.Click(scene.Phiens.listResultPhien[2]);
        // The count is raised before any answer has come. While the detail is still loading,
        // reaching the end asks for nothing, so only the click's request is in Sent.
        scene.ChiTietPhien.numBetTai = 5;

        scene.ChiTietPhien.scrollBarTai.value = 1;
        Assert.Single(scene.Sent);

        scene.ServerMiniGame(DETAIL, Detail(BetType.NONE, 2, 2));
        // Now 2 of 2 Tai bets are held, so the end asks for nothing.
        scene.ChiTietPhien.scrollBarTai.value = 1;
        Assert.Single(scene.Sent);
    }

    [Fact]
    public void TheXiuBetsArePagedOnlyWhenScrolledToTheEnd()
    {
        Scene scene = Pushed();
        Scene.Click(scene.Phiens.listResultPhien[2]);
        scene.ServerMiniGame(DETAIL, Detail(BetType.NONE, 2, 2, 3));

        // Half way down asks for nothing. Only the end counts.
        scene.ChiTietPhien.scrollBarXiu.value = 0.5f;
        Assert.Single(scene.Sent);
        scene.ChiTietPhien.scrollBarXiu.value = 1;
        Dictionary<byte, object> sent = LastSent(scene);
        // One Xiu row is held of 3, so the offset sent is 1.
        Assert.Equal((DETAIL, BetType.XIU, 1L), ((int)sent[103], (BetType)sent[4], (long)sent[3]));

        // Still one Xiu bet short and at the end: closing moves the bar back to 0, which asks for
        // nothing.
        scene.ServerMiniGame(DETAIL, Detail(BetType.XIU, 0, 2, 3));
        Scene.Click(scene.ChiTietPhien.btClose);
        // Only the detail request and the single Xiu page were sent.
        Assert.Equal(2, scene.Sent.Count);
    }

    [Fact]
    public void NextAndBackAskForTheNeighbouringRoundsSwappedOnTheNewGame()
    {
        Scene scene = Pushed();
        Scene.Click(scene.Phiens.listResultPhien[4]);

        // From index 4, Next asks for index 0, round 1001, and Back returns to index 4, round
        // 1005.
        Scene.Click(scene.ChiTietPhien.btNext);
        Assert.Equal((0, "1001"), ((int)LastSent(scene)[2], scene.ChiTietPhien.phienid.text));
        Scene.Click(scene.ChiTietPhien.btBack);
        Assert.Equal((4, "1005"), ((int)LastSent(scene)[2], scene.ChiTietPhien.phienid.text));

        // On the new game the strip's indexes run the other way, and Next steps back.
        Scene reversed = Pushed(GameCode.TAI_XIU_NEW);
        Scene.Click(reversed.Phiens.listResultPhien[1]);
        // On TAI_XIU_NEW, item 1 is sent as index 3, that is 5 − 1 − 1.
        Assert.Equal(3, (int)LastSent(reversed)[2]);
        Scene.Click(reversed.ChiTietPhien.btNext);
        // Next now steps the index down, from 3 to 2.
        Assert.Equal(2, (int)LastSent(reversed)[2]);
    }

    [Fact]
    public void CloseHidesTheDetailAndPutsTheCentreBack()
    {
        Scene scene = Pushed();
        Scene.Click(scene.Phiens.listResultPhien[2]);
        scene.ServerMiniGame(DETAIL, Detail(BetType.NONE, 2, 2));

        Scene.Click(scene.ChiTietPhien.btClose);

        Assert.False(scene.ChiTietPhien.gameObject.activeSelf);
        // Closing puts the centre panel back at the origin and hides the bet rows.
        Assert.Equal(Vector3.zero, scene.TaiXiuManager.objCenter.transform.localPosition);
        Assert.Empty(RowNames(scene.ChiTietPhien.subViewTai));
    }

    [Fact]
    public void MyHistoryIsAskedForInTheBoardsCurrencyAndTheTabsSwitchIt()
    {
        var scene = new Scene();
        // The board's currency is set to Gold before history is opened, so the request follows it.
        scene.TaiXiu.curentTypeMoney = TypeMoney.Gold;

        Scene.Click(scene.BtnHistory);

        Dictionary<byte, object> sent = LastSent(scene);
        // Key 2 carries my id, and the Gold tab is disabled because it is the currency in use.
        Assert.Equal((HISTORY, TypeMoney.Gold, Scene.MyId), ((int)sent[103], (TypeMoney)sent[1], (int)sent[2]));
        Assert.False(scene.HistoryPlayerTX.TabGold.isEnabled);
        scene.ServerMiniGame(HISTORY, new[]
        {
            new object[] { 1004L, "20:01", (int)BetType.TAI, 50000L, 0L, 98000L },
            new object[] { 1002L, "19:59", (int)BetType.XIU, 20000L, 5000L, 0L }
        });
        itemHistoryPlayer[] rows = scene.HistoryPlayerTX.listItemHistory.ToArray();
        // Each row shows round, time, side, bet, refund and win. The side reads Tài or Xỉu, and
        // amounts get thousands separators.
        Assert.Equal(new[] { "1004 20:01 Tài 50,000 0 98,000", "1002 19:59 Xỉu 20,000 5,000 0" },
            rows.Select(row => string.Join(" ", row.phien.text, row.time.text, row.cua.text, row.datCuoc.text, row.hoanTien.text, row.thang.text)));
        // The row background is on for the first row and off for the second.
        Assert.Equal(new[] { true, false }, rows.Select(row => row.bg.enabled));

        // Switching tab asks again in Zen, swaps which tab is disabled, and hides the old rows.
        Scene.Click(scene.HistoryPlayerTX.TabZen);

        Assert.Equal(TypeMoney.Zen, (TypeMoney)LastSent(scene)[1]);
        Assert.False(scene.HistoryPlayerTX.TabZen.isEnabled);
        Assert.True(scene.HistoryPlayerTX.TabGold.isEnabled);
        Assert.All(rows, row => Assert.False(row.gameObject.activeSelf));

        Scene.Click(scene.BtnCloseHistory);
        Assert.False(scene.HistoryPlayerTX.gameObject.activeSelf);
    }

    [Fact]
    public void ItemInfoPhienCopiesARoundAndShowsItsSide()
    {
        var source = new GameObject("source").AddComponent<ItemInfoPhien>();
        source.idPhien = 1003;
        source.xucXac1 = 4;
        source.xucXac2 = 5;
        source.xucXac3 = 6;
        source.date = "13/12/2026";
        var target = new GameObject("target");
        target.AddComponent<UISprite>();
        ItemInfoPhien item = target.AddComponent<ItemInfoPhien>();

        // set copies the round id, the three dice and the date from the source item.
        item.set(source);

        Assert.Equal((1003L, 15, "13/12/2026"), (item.idPhien, item.xucXac1 + item.xucXac2 + item.xucXac3, item.date));
        // A total of 15 gives the sprite bt6. With the third die at 1 the total is 10, which gives
        // bt5.
        Assert.Equal("bt6", target.GetComponent<UISprite>().spriteName);
        source.xucXac3 = 1;
        item.set(source);
        Assert.Equal("bt5", target.GetComponent<UISprite>().spriteName);
    }
}
