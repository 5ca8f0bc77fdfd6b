/*
 * Checks the rules in TlmnRule on their own, with no scene: the type a set of cards forms, whether
 * a play beats the board, and which cards the hints pick. Hands come from Table.Hand, so each
 * card's value is its rank index times four plus its suit index in "scdh", and its index is its
 * position in the string.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Straights need three or more consecutive ranks and cannot run past the ace, so Qd Kh As 2c
    /// is NONE. Consecutive pairs count only as three or four full pairs without a two, so Ks Kh As
    /// Ad 2s 2h is NONE.
    /// </summary>
    [Theory]
    [InlineData("", TlmnCardType.NONE)]
    [InlineData("9h", TlmnCardType.SINGLE)]
    [InlineData("2s 2h", TlmnCardType.PAIR)]
    [InlineData("7s 7c 7h", TlmnCardType.THREE_OF_KIND)]
    [InlineData("Js Jc Jd Jh", TlmnCardType.FOUR_OF_KIND)]
    [InlineData("5d 3s 4h", TlmnCardType.STRAIGHT)]
    [InlineData("10s Jc Qd Kh As", TlmnCardType.STRAIGHT)]
    [InlineData("Qd Kh As 2c", TlmnCardType.NONE)]
    [InlineData("3s 4h", TlmnCardType.NONE)]
    [InlineData("3s 5h 6d", TlmnCardType.NONE)]
    [InlineData("3s 3h 4c 4d 5s 5h", TlmnCardType.THREE_STRAIGHT_PAIR)]
    [InlineData("3s 3h 4c 4d 5s 5h 6c 6d", TlmnCardType.FOUR_STRAIGHT_PAIR)]
    [InlineData("Ks Kh As Ad 2s 2h", TlmnCardType.NONE)]
    [InlineData("3s 3h 4c 4d 5s", TlmnCardType.NONE)]
    [InlineData("3s 3h 4c 4d", TlmnCardType.NONE)]
    public void CardTypes(string cards, TlmnCardType type)
    {
        Assert.Equal(type, TlmnRule.getCardsType(Table.Hand(cards)));
    }

    /// <summary>
    /// With an empty board any valid type may lead. Otherwise a play must match the board's type
    /// and length and be higher, with equal ranks decided by suit value. For example, 5c (9) beats
    /// 5s (8) but loses to 5h (11), and a four-card straight cannot answer a three-card one.
    /// </summary>
    [Theory]
    [InlineData("", "4s", true)]
    [InlineData("", "3s 5h", false)]
    [InlineData("5s", "5c", true)]
    [InlineData("5h", "5c", false)]
    [InlineData("8s 8h", "9s 9c", true)]
    [InlineData("8s 8h", "7s 7h", false)]
    [InlineData("8s 8c", "8d 8h", true)]
    [InlineData("3s 4s 5s", "4c 5c 6c", true)]
    [InlineData("3s 4s 5s", "4c 5c 6c 7c", false)]
    [InlineData("5s", "5c 5h", false)]
    // Bombs
    [InlineData("2h", "3s 3h 4c 4d 5s 5h", true)]
    [InlineData("Ah", "3s 3h 4c 4d 5s 5h", false)]
    [InlineData("2s 2h", "3s 3h 4c 4d 5s 5h", false)]
    [InlineData("2s 2h", "6s 6c 6d 6h", true)]
    [InlineData("2h", "6s 6c 6d 6h", true)]
    [InlineData("3s 3h 4c 4d 5s 5h", "6s 6c 6d 6h", true)]
    [InlineData("6s 6c 6d 6h", "3s 3h 4c 4d 5s 5h", false)]
    [InlineData("6s 6c 6d 6h", "3s 3h 4c 4d 5s 5h 6c 6d", true)]
    [InlineData("2s 2h", "3s 3h 4c 4d 5s 5h 6c 6d", true)]
    [InlineData("Ks Kh", "6s 6c 6d 6h", false)]
    public void Beats(string board, string cards, bool beats)
    {
        Assert.Equal(beats, TlmnRule.canGambleCards(Table.Hand(board), Table.Hand(cards)));
    }

    [Fact]
    public void HintsFindTheSmallestCombinationThatBeatsTheBoardOrNone()
    {
        // Hand index is the position in the string, so hand[2] is 6d, hand[3] is 7c, hand[6] is 9s
        // and hand[7] is Ks.
        var hand = Table.Hand("3s 3h 6d 7c 8h 9h 9s Ks 2c");
        string Names(List<CCard> cards) => cards == null ? null : string.Join(" ", cards.Select(card => card.SpriteName));

        // Over 9c (25) the smallest single that wins is 9h (27), not a card of a higher rank.
        Assert.Equal("9h", Names(TlmnRule.getCardsCanGamble(Table.Hand("9c"), hand)));
        // The only two in hand is 2c (49), which is below 2d (50), and there is no bomb, so the
        // result is null.
        Assert.Null(TlmnRule.getCardsCanGamble(Table.Hand("2d"), hand));
        // The third argument is a card the answer must hold. Here 7c gives 6d 7c 8h 9s, taking 9s
        // (24), the lower of the two nines.
        Assert.Equal("6d 7c 8h 9s", Names(TlmnRule.getCardsCanGamble(Table.Hand("4s 5s 6s 7s"), hand, hand[3])));
        // 6d has no partner in the hand, so no pair holding it can answer Qs Qh.
        Assert.Null(TlmnRule.getCardsCanGamble(Table.Hand("Qs Qh"), hand, hand[2]));
        // Empty board, two cards chosen: the smallest play that holds both.
        Assert.Equal("7c 8h 9s", Names(TlmnRule.getCardsCanGamble2(hand, Table.Hand("7c 9s"), hand[6])));
        // No single play in this hand holds both 3s and Ks, so the result is null.
        Assert.Null(TlmnRule.getCardsCanGamble2(hand, Table.Hand("3s Ks"), hand[7]));
    }
}
