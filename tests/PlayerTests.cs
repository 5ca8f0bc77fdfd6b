/*
 * Drives my seat at a dealt Tien Len table and checks what the client shows and what it sends.
 * Each test builds its own scene with Table.Dealt or Table.MyTurnOver, so it starts from a fixed
 * hand and board. Taps and button presses go through Scene.Click, and outgoing requests are read
 * back from scene.Sent in the order they were queued. The settlement test feeds one END_GAME
 * message straight in and checks each seat's labels, coin targets and status.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Xunit;

/// <summary>
/// What my clicks do at the table: taps with their hints, sort, play, skip; then the settlement.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Gives the newest queued request. Enumerable.Last throws on an empty list, so call this only
    /// after a click that is expected to send.
    /// </summary>
    private static OperationRequest LastSent(Scene scene)
    {
        return scene.Sent.Last();
    }

    [Fact]
    public void TapsRaiseAndLowerMyCardsAndHintACombination()
    {
        Scene scene = Table.Dealt("3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        // Key 2 names the player who leads, here me. With the new round the board is empty, so any
        // valid combination may lead.
        scene.ServerTurn(TlmnStatus.NEW_ROUND, 2, Scene.MyId, 3, 20);
        // Seat 0 is always me, and card items keep the dealt order, so item 0 is the three of
        // spades.
        CardItemController three = scene.Seats[0].ListCardItems[0];
        // The resting height is kept so the test can check that a tap lifts the card and a second
        // tap puts it back exactly.
        float lowered = three.transform.position.y;

        // Empty board: one tap selects the card alone; a second of the same rank makes the pair.
        Table.Tap(scene, "3s");
        Assert.Equal("3s", Table.Selected(scene));
        Assert.True(three.transform.position.y > lowered);
        Table.Tap(scene, "3h");
        Assert.Equal("3s 3h", Table.Selected(scene));
        // Tapping a chosen card drops only that card, and its pair partner stays chosen.
        Table.Tap(scene, "3s");
        Assert.Equal("3h", Table.Selected(scene));
        Assert.Equal(lowered, three.transform.position.y);

        // A straight on the board: tapping the six picks the straight that holds it.
        Scene straight = Table.MyTurnOver("3c 4c 5c", "6s 7d 8h Jc Qd Ks 2h Qh Jd 10h 9h Ah Kd");
        // The board 3c 4c 5c is a three-card straight, so the hint looks for the smallest
        // three-card straight that holds the six. In this hand that is 6s 7d 8h.
        Table.Tap(straight, "6s");
        Assert.Equal("6s 7d 8h", Table.Selected(straight));
    }

    [Fact]
    public void ATapWhileTheCardsAreDealtIsIgnored()
    {
        Scene scene = Table.Dealt("3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");

        Table.Tap(scene, "3s");

        // Just after DEAL_CARDS no turn has been handed out, so the tap must leave nothing
        // selected.
        Assert.Equal("", Table.Selected(scene));
    }

    [Fact]
    public void SortLaysMyHandInOrderOfValue()
    {
        Scene scene = Table.Dealt("Kc 3s 8h 3h 2s 5c 10d 6d Qh 7s Ad 9c Js");

        Scene.Click(scene.Board.btnSortCards.GetComponent<UIButton>());

        // Values come from Table.Cards as rank index times four plus suit index. That gives 3s = 0
        // and 3h = 3, while 2s = 48 goes last. The order is read from the x positions of the
        // laid-out items.
        Assert.Equal("3s 3h 5c 6d 7s 8h 9c 10d Js Qh Kc Ad 2s",
            Table.Sprites(scene.Seats[0].ListCardItems.OrderBy(card => card.transform.position.x)));
        Assert.Equal("SortCard", SoundController.Instance.GetComponent<UnityEngine.AudioSource>().lastClip.name);
    }

    [Fact]
    public void PlaySendsTheSelectedCardsWithTheirType()
    {
        // The board is the pair 8s 8h, so tapping 9s has the hint fill in 9h to make the pair 9s
        // 9h.
        Scene scene = Table.MyTurnOver("8s 8h", "9s 9h 7s 7h 3s 4h 6d Qd Kc 2s 3h 4s Jd");
        Table.Tap(scene, "9s");

        Scene.Click(scene.Board.btnGambleCards);

        OperationRequest sent = LastSent(scene);
        Assert.Equal((byte)OperationCode.TURN, sent.OperationCode);
        Assert.Equal(TlmnCardType.PAIR, sent.Parameters[(byte)MessageKey.VALUE_TYPE]);
        Assert.Equal(Table.Cards("9s 9h"), sent.Parameters[2]);
        // Once the play is sent, both turn buttons hide until the server answers.
        Assert.False(scene.Board.btnGambleCards.gameObject.activeSelf);
        Assert.False(scene.Board.btnSkipTurn.gameObject.activeSelf);

        // Over a single two, a four of a kind goes.
        Scene bomb = Table.MyTurnOver("2h", "6s 6c 6d 6h 3s 4h 9d Qd Kc 2s 3h 4s Jd");
        Table.Tap(bomb, "6s");
        Scene.Click(bomb.Board.btnGambleCards);
        Assert.Equal(TlmnCardType.FOUR_OF_KIND, LastSent(bomb).Parameters[(byte)MessageKey.VALUE_TYPE]);
    }

    [Fact]
    public void APlayTheRulesRefuseIsNotSent()
    {
        Scene scene = Table.Dealt("9s 9h 7s 7h 3s 4h 6d Qd Kc 2s 3h 4s Jd");
        scene.ServerTurn(TlmnStatus.NEW_ROUND, 2, 9, 3, 20);
        Table.Played(scene, "8s 8h", 11);
        // Not my turn: taps only toggle, so the pair of sevens can be chosen.
        Table.Tap(scene, "7s");
        Table.Tap(scene, "7h");
        // The turn reaches me with 7s 7h already chosen. A pair of sevens is below the eights on
        // the board, so the rules refuse it.
        scene.ServerTurn(TlmnStatus.CONTINUE_ROUND, 2, Scene.MyId, 3, 20);

        Scene.Click(scene.Board.btnGambleCards);

        // Nothing is queued, and the play button stays up so a different choice can be made.
        Assert.Empty(scene.Sent);
        Assert.True(scene.Board.btnGambleCards.gameObject.activeSelf);
    }

    [Fact]
    public void SkipSendsATurnOfTypeNoneAndClearsMySelection()
    {
        Scene scene = Table.MyTurnOver("5s", "3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");
        Table.Tap(scene, "6d");

        Scene.Click(scene.Board.btnSkipTurn);

        // The skip request holds only the VALUE_TYPE entry, set to NONE, with no card list.
        Assert.Equal(new Dictionary<byte, object> { { (byte)MessageKey.VALUE_TYPE, TlmnCardType.NONE } }, LastSent(scene).Parameters);
        Assert.Equal("", Table.Selected(scene));
        Assert.False(scene.Board.btnSkipTurn.gameObject.activeSelf);
    }

    [Fact]
    public void EndGameShowsResultsPaysTheWinnersAndReturnsToWaiting()
    {
        Scene scene = Table.Dealt("3s 4h 6d 8c 9s 10h Qd Kc 2h 3h 4s 7c Jd");

        // The arrays run in Table.Ids order, which is also seat order. Key 1 gives each player's
        // rank, key 2 the balances shown and key 3 the signed results shown.
        scene.Server(OperationCode.END_GAME, new Dictionary<byte, object>
        {
            { 1, new[] { 1, 0, 2, 3 } },
            { 2, new[] { 110000L, 120000L, 90000L, 80000L } },
            { 3, new[] { 10000L, 20000L, -10000L, -20000L } },
            { 4, new long[4] }
        });

        // Results get a sign and thousands separators, so 10000 shows as +10,000.
        Assert.Equal(new[] { "+10,000", "+20,000", "-10,000", "-20,000" }, scene.Seats.Select(seat => seat.lblResult.text));
        Assert.Equal(new[] { "110,000", "120,000", "90,000", "80,000" }, scene.Seats.Select(seat => seat.lblBalance.text));
        // Rank 2 pays rank 1 (me), rank 3 pays rank 0 (player 9).
        Assert.Equal(scene.Seats[0].transform.position, scene.Seats[2].MoneyEffect.Coin.transform.position);
        Assert.Equal(scene.Seats[1].transform.position, scene.Seats[3].MoneyEffect.Coin.transform.position);
        // Seat 0 is being paid, so its own coin stays hidden.
        Assert.False(scene.Seats[0].MoneyEffect.Coin.activeSelf);
        Assert.False(scene.Board.ListCardsArea.activeSelf);
        Assert.All(scene.Seats, seat => Assert.Equal(PlayerStatus.WAITING, seat.Status));
        // The static Mine status returns to WAITING along with every seat.
        Assert.Equal(PlayerStatus.WAITING, Mine.Status);
    }

    [Fact]
    public void TheTournamentTablePlaysTheSameGameUnderItsOwnId()
    {
        // Seated with tournament set builds a TlmnBoardTournament instead of the normal board.
        Scene scene = Table.Seated(tournament: true);

        Assert.IsType<TlmnBoardTournament>(scene.Board);
        // The board and every seat carry GameCode.TLMN_NEW, and each seat still has thirteen card
        // items.
        Assert.Equal(GameCode.TLMN_NEW, scene.Board.GameId);
        Assert.All(scene.Seats, seat => Assert.Equal(GameCode.TLMN_NEW, seat.GameId));
        Assert.All(scene.Seats, seat => Assert.Equal(13, seat.ListCardItems.Count));
    }
}
