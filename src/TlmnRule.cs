using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tien Len rules: the type of a set of cards, whether it beats the cards on the board, and the
/// combinations a hand can play.
/// </summary>
public static class TlmnRule
{
    private const int RANK_TWO = 12;

    // Bombs from weakest to strongest.
    private static readonly TlmnCardType[] Bombs =
    {
        TlmnCardType.THREE_STRAIGHT_PAIR,
        TlmnCardType.FOUR_OF_KIND,
        TlmnCardType.FOUR_STRAIGHT_PAIR
    };

    private static int Rank(CCard card)
    {
        return card.Value / 4;
    }

    public static TlmnCardType getCardsType(List<CCard> cards)
    {
        if (cards == null || cards.Count == 0) return TlmnCardType.NONE;

        List<int> ranks = cards.Select(Rank).OrderBy(rank => rank).ToList();
        int distinct = ranks.Distinct().Count();
        if (distinct == 1)
        {
            return new[] { TlmnCardType.SINGLE, TlmnCardType.PAIR, TlmnCardType.THREE_OF_KIND, TlmnCardType.FOUR_OF_KIND }[cards.Count - 1];
        }

        // Runs of ranks never hold a two, and their ranks follow one another.
        if (ranks.Last() == RANK_TWO || ranks.Last() - ranks.First() != distinct - 1) return TlmnCardType.NONE;

        if (distinct == cards.Count && distinct >= 3) return TlmnCardType.STRAIGHT;
        if (ranks.GroupBy(rank => rank).All(group => group.Count() == 2))
        {
            if (distinct == 3) return TlmnCardType.THREE_STRAIGHT_PAIR;
            if (distinct == 4) return TlmnCardType.FOUR_STRAIGHT_PAIR;
        }
        return TlmnCardType.NONE;
    }

    /// <summary>
    /// Cards of the board's type and count beat it with a higher top card. Bombs also beat: three
    /// straight pairs a single two; four of a kind a two, a pair of twos or three straight pairs;
    /// four straight pairs all of those and four of a kind.
    /// </summary>
    public static bool canGambleCards(List<CCard> board, List<CCard> cards)
    {
        TlmnCardType type = getCardsType(cards);
        if (type == TlmnCardType.NONE) return false;
        if (board == null || board.Count == 0) return true;

        TlmnCardType board_type = getCardsType(board);
        if (type == board_type && cards.Count == board.Count)
        {
            return cards.Max(card => card.Value) > board.Max(card => card.Value);
        }

        // The weakest bomb that beats the board, counted from 1; 0 where no bomb does.
        bool twos = board.All(card => Rank(card) == RANK_TWO);
        int weakest_bomb = 0;
        if (twos && board_type == TlmnCardType.SINGLE) weakest_bomb = 1;
        else if ((twos && board_type == TlmnCardType.PAIR) || board_type == TlmnCardType.THREE_STRAIGHT_PAIR) weakest_bomb = 2;
        else if (board_type == TlmnCardType.FOUR_OF_KIND) weakest_bomb = 3;

        return weakest_bomb > 0 && System.Array.IndexOf(Bombs, type) + 1 >= weakest_bomb;
    }

    /// <summary>
    /// The smallest combination from the hand that beats the board, or null.
    /// </summary>
    public static List<CCard> getCardsCanGamble(List<CCard> board, List<CCard> hand)
    {
        return Smallest(Combinations(hand, new List<CCard>()), board);
    }

    /// <summary>
    /// The smallest combination from the hand that holds card and beats the board, or null.
    /// </summary>
    public static List<CCard> getCardsCanGamble(List<CCard> board, List<CCard> hand, CCard card)
    {
        return Smallest(Combinations(hand, new List<CCard> { card }), board);
    }

    /// <summary>
    /// On an empty board: the smallest valid combination from the hand that holds every selected
    /// card and the tapped one, or null.
    /// </summary>
    public static List<CCard> getCardsCanGamble2(List<CCard> hand, List<CCard> selected, CCard card)
    {
        return Smallest(Combinations(hand, selected.Union(new[] { card }).ToList()), null);
    }

    private static List<CCard> Smallest(IEnumerable<List<CCard>> combinations, List<CCard> board)
    {
        return combinations.Where(cards => canGambleCards(board, cards))
            .OrderBy(cards => cards.Count)
            .ThenBy(cards => cards.Max(card => card.Value))
            .FirstOrDefault();
    }

    /// <summary>
    /// Every run of ranks with the same number of cards (1 to 4) at each rank that holds all the
    /// pinned cards. Only the top card decides which plays beat which, so the ranks below the top
    /// take their lowest cards unless a pinned card is there, and the top rank tries every choice.
    /// A run whose shape is no valid type is dropped by the caller's canGambleCards.
    /// </summary>
    private static IEnumerable<List<CCard>> Combinations(List<CCard> hand, List<CCard> pinned)
    {
        var by_rank = new List<CCard>[RANK_TWO + 1];
        for (int rank = 0; rank <= RANK_TWO; rank++)
        {
            by_rank[rank] = hand.Where(card => Rank(card) == rank).OrderBy(card => card.Value).ToList();
        }

        for (int per_rank = 1; per_rank <= 4; per_rank++)
        {
            for (int first = 0; first <= RANK_TWO; first++)
            {
                for (int top = first; top <= RANK_TWO && by_rank[top].Count >= per_rank; top++)
                {
                    if (pinned.Any(card => Rank(card) < first || Rank(card) > top)) continue;

                    IEnumerable<List<CCard>> runs = new[] { new List<CCard>() };
                    for (int rank = first; rank <= top; rank++)
                    {
                        List<List<CCard>> choices = Subsets(by_rank[rank], per_rank)
                            .Where(choice => pinned.All(card => Rank(card) != rank || choice.Any(c => c.Value == card.Value)))
                            .ToList();
                        if (rank != top && !pinned.Any(card => Rank(card) == rank)) choices = choices.Take(1).ToList();
                        runs = runs.SelectMany(run => choices.Select(choice => run.Concat(choice).ToList())).ToList();
                    }
                    foreach (List<CCard> run in runs) yield return run;
                }
            }
        }
    }

    /// <summary>
    /// Every way to take count cards from cards, in their order, lowest first.
    /// </summary>
    private static IEnumerable<List<CCard>> Subsets(List<CCard> cards, int count)
    {
        if (count == 0)
        {
            yield return new List<CCard>();
            yield break;
        }
        for (int i = 0; i <= cards.Count - count; i++)
        {
            foreach (List<CCard> rest in Subsets(cards.GetRange(i + 1, cards.Count - i - 1), count - 1))
            {
                rest.Insert(0, cards[i]);
                yield return rest;
            }
        }
    }
}
