/*
 * Checks how the table view follows the server's messages: a join snapshot, dealing, new and
 * continued rounds, opponents' plays, skips, empty hands, special turns, a refused play and the
 * final reveal. Snapshot builds a table in mid-game from one BOARD_INFOS message with every key
 * filled. The other tests start from Table.Dealt or Table.MyTurnOver and push turn messages
 * through ServerTurn, then read the seats and the board. Seat 0 is always me.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests
{
    /// <summary>
    /// Server order 3, 7, 9, 12: counts left 10, mine, 11 and 0 (player 12 finished first); player 9
    /// played board, and it is my turn.
    /// </summary>
    private static Scene Snapshot(string my_cards, string board)
    {
        var scene = new Scene();
        // LIST_USER_IDS, NUM_CARDS_LEFT and EMPTY_CARD_RANKS use the same order as PLAYER_IDS, so
        // the fourth count, 0, belongs to player 12.
        scene.Server(OperationCode.BOARD_INFOS, new Dictionary<byte, object>
        {
            { (byte)BoardKey.PLAYER_IDS, new[] { 3, 7, 9, 12 } },
            { (byte)BoardKey.SUB_STATUS, (int)TlmnStatus.GAMBLE_CARD },
            { (byte)BoardKey.LIST_USER_IDS, new[] { 3, 7, 9, 12 } },
            { (byte)BoardKey.NUM_CARDS_LEFT, new[] { 10, my_cards.Split(' ').Length, 11, 0 } },
            { (byte)BoardKey.EMPTY_CARD_RANKS, new[] { 0, 0, 0, 0 } },
            { (byte)BoardKey.TURN_USER_ID, Scene.MyId },
            { (byte)BoardKey.TURN_TIME, 15 },
            { (byte)BoardKey.MY_CARDS, Table.Cards(my_cards) },
            { (byte)BoardKey.GAMBLED_USER_ID, 9 },
            { (byte)BoardKey.GAMBLED_CARD_VALUES, Table.Cards(board) }
        });
        return scene;
    }

    [Fact]
    public void JoinSeatsMeFirstAndASnapshotRestoresTheTable()
    {
        Scene scene = Snapshot("3s 4h 6d 8c 9s 10h Qd Kc 2h", "5s");

        Assert.Equal(new[] { 7, 3, 9, 12 }, scene.Seats.Select(seat => seat.Id));
        Assert.All(scene.Seats, seat => Assert.Equal(13, seat.ListCardItems.Count));
        Assert.Equal("3s 4h 6d 8c 9s 10h Qd Kc 2h", Table.Sprites(scene.Seats[0].ListCardItems));
        Assert.Equal("10", scene.Seats[1].lblRemainCards.text);
        Assert.True(scene.Seats[1].RemainCardsArea.activeSelf);
        // Player 12 has no cards left, so its counter is hidden and it shows its finishing label
        // instead.
        Assert.False(scene.Seats[3].RemainCardsArea.activeSelf);
        Assert.Equal("Nhất", scene.Seats[3].EndGameEffect.GetComponentInChildren<UILabel>().text);
        Assert.Equal("5s", Table.Sprites(scene.Board.BoardCardItems));
        // My seat shows TURN_TIME, 15, on its timer.
        Assert.Equal("15", scene.Seats[0].lblTimer.text);
        Assert.True(scene.Seats[0].lblTimer.gameObject.activeSelf);
        Assert.True(scene.Board.btnGambleCards.gameObject.activeSelf && scene.Board.btnGambleCards.isEnabled);
        Assert.True(scene.Board.btnSkipTurn.gameObject.activeSelf);

        // Player 3 had 10 left and plays one more.
        scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, 3, 3, 20);
        // The counter shows the remaining count the message carries, 9.
        Table.Played(scene, "6s", 9);
        Assert.Equal("9", scene.Seats[1].lblRemainCards.text);

        // All my cards below the five: the play button stays disabled.
        Assert.False(Snapshot("3s 4h 3h", "5s").Board.btnGambleCards.isEnabled);
    }

    [Fact]
    public void StartAndDealShowMyCardsFaceUpAndThirteenOnEachCounter()
    {
        Scene scene = Table.Dealt("Kc 3s 8h 3h 2s 5c 10d 6d Qh 7s Ad 9c Js");

        Assert.Equal("Kc 3s 8h 3h 2s 5c 10d 6d Qh 7s Ad 9c Js", Table.Sprites(scene.Seats[0].ListCardItems));
        // The cards stay in dealt order and are laid out left to right. The test checks this by
        // comparing their x values with the same values sorted.
        Assert.True(scene.Seats[0].ListCardItems.Select(card => card.transform.position.x).SequenceEqual(
            scene.Seats[0].ListCardItems.Select(card => card.transform.position.x).OrderBy(x => x)));
        foreach (TlmnPlayerController seat in scene.Seats.Skip(1))
        {
            // Opponents get thirteen face-down items, a counter at 13 and the PLAYING status.
            Assert.Equal(Enumerable.Repeat("card_back", 13), seat.ListCardItems.Select(card => card.Background.spriteName));
            Assert.True(seat.RemainCardsArea.activeSelf);
            Assert.Equal("13", seat.lblRemainCards.text);
            Assert.Equal(PlayerStatus.PLAYING, seat.Status);
        }
        Assert.True(scene.Board.btnSortCards.activeSelf);
    }

    [Fact]
    public void NewRoundTurnsTheBoardDownAndLetsTheLeaderPlayAnything()
    {
        Scene scene = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        // Seat 1's skip mark is set directly so the test can see that a new round clears it.
        scene.Seats[1].onSkipTurn();

        scene.ServerTurn(TlmnStatus.NEW_ROUND, 2, Scene.MyId, 3, 20);

        CardItemController played = scene.Board.BoardCardItems[0];
        // The last play stays on the table as a face-down, darkened item (red below 1), while
        // BoardCards empties. The leader is therefore checked against nothing.
        Assert.Equal("card_back", played.Background.spriteName);
        Assert.True(played.Background.color.r < 1);
        Assert.Empty(scene.Board.BoardCards);
        Assert.False(scene.Seats[1].iconSkipTurn.activeSelf);
        Assert.True(scene.Board.btnGambleCards.gameObject.activeSelf && scene.Board.btnGambleCards.isEnabled);
        // The leader cannot pass, so skip hides while play is on and enabled.
        Assert.False(scene.Board.btnSkipTurn.gameObject.activeSelf);
    }

    [Fact]
    public void ContinueRoundEnablesPlayOnlyWhenMyHandCanBeatTheBoard()
    {
        Scene higher = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        Assert.True(higher.Board.btnGambleCards.isEnabled);
        Assert.True(higher.Board.btnSkipTurn.gameObject.activeSelf);
        Assert.True(higher.Seats[0].lblTimer.gameObject.activeSelf);

        // Every card below the two of hearts, and no bomb.
        Scene lower = Table.MyTurnOver("2h", "3s 4h 6d 8c 9s 10h Qd Kc 2s 3h 4s 7c Jd");
        // With nothing that beats the board, the play button is still shown but disabled.
        Assert.True(lower.Board.btnGambleCards.gameObject.activeSelf);
        Assert.False(lower.Board.btnGambleCards.isEnabled);
    }

    [Fact]
    public void AnOpponentsPlayLandsFaceUpAndABombShowsItsBanner()
    {
        Scene scene = Table.Dealt("3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        scene.ServerTurn(TlmnStatus.NEW_ROUND, 2, 9, 3, 20);

        Table.Played(scene, "7s 5c 6h", 10);

        // The cards are played as 7s 5c 6h but laid on the board in value order, 5c 6h 7s.
        Assert.Equal("5c 6h 7s", Table.Sprites(scene.Board.BoardCardItems));
        Assert.Equal("10", scene.Seats[1].lblRemainCards.text);
        // The one-card icon carries the same count, 10, as the counter.
        Assert.Equal("10", scene.Seats[1].iconOneCard.GetComponentInChildren<UILabel>().text);
        // A plain straight shows no type banner.
        Assert.False(scene.Board.lblCardType.gameObject.activeSelf);

        scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, 12, 3, 20);
        Table.Played(scene, "9c 9d 9h 9s", 9);

        Assert.True(scene.Board.lblCardType.gameObject.activeSelf);
        Assert.Equal("Tứ quý", scene.Board.lblCardType.text);
        // The bomb lands after the three cards already on the board and is sorted by value: 9s
        // (24) 9c 9d 9h.
        Assert.Equal("9s 9c 9d 9h", Table.Sprites(scene.Board.BoardCardItems.Skip(3)));
    }

    [Fact]
    public void SkipTurnMarksThePlayerWhoPassed()
    {
        Scene scene = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, 12, 3, 20);

        // SKIP_TURN carries no player id. The mark goes on the seat whose turn it was, player 12
        // at seat 2, and not on me.
        scene.ServerTurn(TlmnStatus.SKIP_TURN);

        Assert.True(scene.Seats[2].iconSkipTurn.activeSelf);
        Assert.False(scene.Seats[0].iconSkipTurn.activeSelf);
    }

    [Fact]
    public void EmptyHandShowsTheRankAndHidesMySortButton()
    {
        Scene scene = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");

        // Key 2 is the player and key 3 the rank. Rank 1 with false at key 4 shows Nhì on my seat.
        scene.ServerTurn(TlmnStatus.EMPTY_CARD, 2, Scene.MyId, 3, 1, 4, false);

        Assert.Equal("Nhì", scene.Seats[0].EndGameEffect.GetComponentInChildren<UILabel>().text);
        Assert.True(scene.Seats[0].EndGameEffect.activeSelf);
        // Once my hand is empty, my timer hides and the sort button goes away.
        Assert.False(scene.Seats[0].lblTimer.gameObject.activeSelf);
        Assert.False(scene.Board.btnSortCards.activeSelf);

        // For player 9, rank 2 with true at key 4 shows Cóng instead.
        scene.ServerTurn(TlmnStatus.EMPTY_CARD, 2, 9, 3, 2, 4, true);
        Assert.Equal("Cóng", scene.Seats[1].EndGameEffect.GetComponentInChildren<UILabel>().text);
    }

    [Fact]
    public void SpecialTurnSettlesBalancesAndSendsTheCoinToThePlayerPaid()
    {
        Scene scene = Table.MyTurnOver("2s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");

        // Key 2 is me and key 3 is player 9. Keys 4 and 5 become our balances, and key 7 becomes
        // player 9's RankInBoard.
        scene.ServerTurn(TlmnStatus.SPECIAL_TURN, 2, Scene.MyId, 3, 9, 4, 150000L, 5, 50000L, 6, 0L, 7, 3L);

        Assert.Equal("150,000", scene.Seats[0].lblBalance.text);
        Assert.Equal("50,000", scene.Seats[1].lblBalance.text);
        Assert.Equal(3, scene.Seats[1].RankInBoard);
        Assert.True(scene.Seats[1].MoneyEffect.Coin.activeSelf);
        // Player 9's coin is shown and placed on my seat, the one paid.
        Assert.Equal(scene.Seats[0].transform.position, scene.Seats[1].MoneyEffect.Coin.transform.position);
        Assert.False(scene.Seats[0].lblTimer.gameObject.activeSelf);
    }

    [Fact]
    public void NotGambleCardGivesMeThePlayButtonBack()
    {
        Scene scene = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        Table.Tap(scene, "6d");
        Scene.Click(scene.Board.btnGambleCards);
        // Sending the play hides the button while the server decides.
        Assert.False(scene.Board.btnGambleCards.gameObject.activeSelf);

        // The server refusing the play brings the button back for another choice.
        scene.ServerTurn(TlmnStatus.NOT_GAMBLE_CARD);

        Assert.True(scene.Board.btnGambleCards.gameObject.activeSelf);
    }

    [Fact]
    public void FinishedRevealsTheOtherHandsAndShowsRanksPenaltiesAndMySound()
    {
        Scene scene = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");

        // Each array runs in Table.Ids order. Key 2 holds the cards left per seat, key 4 marks
        // player 9 as having played out, and key 5 marks my leftover two, which shows Thối 2.
        scene.ServerTurn(TlmnStatus.FINISHED,
            2, new[] { Table.Cards("4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd"), new int[0], Table.Cards("3c 4c 5d 6c 7d 8d 9d 10c Jc Qc Kd Ac 2c"), Table.Cards("4d 5h") },
            3, new int[0],
            4, new[] { false, true, false, false },
            5, new[] { RemainCardType.TWO, RemainCardType.NONE, RemainCardType.NONE, RemainCardType.NONE });

        Assert.Equal("Thối 2", scene.Seats[0].EndGameEffect.GetComponentInChildren<UILabel>().text);
        Assert.Equal("Nhất", scene.Seats[1].EndGameEffect.GetComponentInChildren<UILabel>().text);
        // A full hand never played: no one played all their cards, so it is "cóng".
        Assert.Equal("Cóng", scene.Seats[2].EndGameEffect.GetComponentInChildren<UILabel>().text);
        Assert.Equal("Bét", scene.Seats[3].EndGameEffect.GetComponentInChildren<UILabel>().text);
        // Opponents' leftover cards are turned face up on their own items, so seat 3 shows 4d 5h.
        Assert.Equal("4d 5h", Table.Sprites(scene.Seats[3].ListCardItems.Take(2)));
        Assert.Equal(PlayerStatus.FINISHED, scene.Seats[3].Status);
        // The single board item is hidden once the game finishes.
        Assert.False(scene.Board.BoardCardItems.Single().gameObject.activeSelf);
        Assert.Equal("Lose", SoundController.Instance.GetComponent<AudioSource>().lastClip.name);
    }
}
