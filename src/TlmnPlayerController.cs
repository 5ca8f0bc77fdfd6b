/*
 * Adds hand handling and end-of-game labels for one card game on top of the shared player
 * controller. It sorts and lays out cards on hand, toggles card selection, and shows result text
 * on EndGameEffect. Clicks enter through onSelectCards, which in guide mode asks TlmnRule for a
 * group of cards and passes it to doSelectGambleCards; that method clears other selections through
 * doUnSelectAllCards before marking the group. ListCards holds CCard data and ListCardItems holds
 * the visuals, looked up by each card's Index. onOpenAllCards takes items from ListCardItems in
 * order through CardsUsedCount, so later calls continue where earlier ones stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TlmnPlayerController : BasePlayerController
{
    public GameObject RemainCardsArea;
    public UILabel lblRemainCards;

    public bool StraightSorted { get; set; }
    public int CardsUsedCount { get; set; }
    public int RemainCard { get; set; }

    /// <summary>
    /// True only when RemainCard is exactly zero; a negative count reads as not empty.
    /// </summary>
    public bool EmptyCards
    {
        get
        {
            return RemainCard == 0;
        }
    }

    /// <summary>
    /// The base class applies the status first; the remain-cards area is then hidden on every
    /// status change, and the null check lets a player without that area work.
    /// </summary>
    public override void setStatus(PlayerStatus status)
    {
        base.setStatus(status);
        if (RemainCardsArea != null)
            RemainCardsArea.SetActive(false);
    }

    /// <summary>
    /// Cards are sorted ascending by Value. Each card is then deselected and its item moved over
    /// 0.25 seconds to the area position plus its sorted position times CardOnHandOffset, with
    /// depth set to that position.
    /// </summary>
    public void onSortCards(bool change_sort_type)
    {
        Utils.Sort<int, CCard>(ref this.ListCards, card => { return card.Value; }, Utils.Dir.ASCENDING);

        var card_area_position = CardsArea.transform.position;
        foreach (var card in this.ListCards)
        {
            card.Selected = false;
            // Items are found by card.Index, which does not change with sorting; the sorted slot
            // comes from IndexOf instead.
            var card_item = ListCardItems[card.Index];
            int index = this.ListCards.IndexOf(card);
            card_item.setDepth(index);
            card_item.onMoveCard(card_item.gameObject.transform.position, card_area_position + (index * GameConfigs.CardOnHandOffset), 0.25f);
        }
    }

    /// <summary>
    /// Clicks on opened cards, or with no current board, are ignored. Outside guide mode, or when
    /// the tapped card is already selected, the click only toggles that card.
    /// </summary>
    public void onSelectCards(int card_index, bool guide = false)
    {
        try
        {
            var card_item = this.ListCardItems[card_index];
            if (card_item.Opened || GameController.CurrentBoard == null)
                return;

            SoundController.play(SoundController.Instance.ClickCard);

            var card = this.ListCards.FirstOrDefault(c => c.Index == card_index);

            var tlmn_board = (TlmnBoardController)GameController.CurrentBoard;

            // Example: the board is empty, one card is already selected, and the player taps a
            // second card in guide mode. Two cards are now selected, so getCardsCanGamble2 is
            // asked for a group; if it returns null, both are cleared and only the tapped card is
            // selected again.
            if (guide && !card.Selected)
            {
                if (tlmn_board.BoardCards == null || tlmn_board.BoardCards.Count == 0)
                {
                    card.Selected = !card.Selected;
                    card_item.onSelectCard(card.Selected);
                    var selected_cards = new List<CCard>();
                    foreach (var c in this.ListCards)
                    {
                        if (!c.Selected)
                            continue;
                        selected_cards.Add(c);
                    }

                    // With just one card selected, the toggle stands and no rule lookup is made.
                    if (selected_cards.Count > 1)
                    {
                        var can_gamble_cards = TlmnRule.getCardsCanGamble2(this.ListCards, selected_cards, card);
                        if (can_gamble_cards != null)
                        {
                            this.doSelectGambleCards(can_gamble_cards);
                            return;
                        }
                        else
                        {
                            // Clearing sets the tapped card to false, so the toggle after it
                            // leaves that card as the only one selected.
                            this.doUnSelectAllCards();
                            card.Selected = !card.Selected;
                            card_item.onSelectCard(card.Selected);
                        }
                    }
                }
                else
                {
                    // When the board has cards, the group is sought against BoardCards instead of
                    // the current selection.
                    var can_gamble_cards = TlmnRule.getCardsCanGamble(tlmn_board.BoardCards, this.ListCards, card);
                    if (can_gamble_cards != null)
                    {
                        this.doSelectGambleCards(can_gamble_cards);
                        return;
                    }
                    else
                    {
                        this.doUnSelectAllCards();
                        card.Selected = !card.Selected;
                        card_item.onSelectCard(card.Selected);
                    }
                }
            }
            else
            {
                card.Selected = !card.Selected;
                card_item.onSelectCard(card.Selected);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("onSelectCards: " + ex.ToString());
        }
    }

    /// <summary>
    /// Clears every card except those whose Value matches a card in unless. Matching is by Value,
    /// not by reference or Index.
    /// </summary>
    private void doUnSelectAllCards(List<CCard> unless = null)
    {
        try
        {
            foreach (var card in this.ListCards)
            {
                if (unless != null)
                {
                    var is_select = unless.FirstOrDefault(c => c.Value == card.Value);
                    if (is_select != null)
                        continue;
                }
                card.Selected = false;
                var card_item = ListCardItems[card.Index];
                card_item.onSelectCard(false);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("doUnSelectAllCards: " + ex.ToString());
        }
    }

    /// <summary>
    /// Cards already in the group keep their selection; each group card is then found in the hand
    /// by Value and marked selected.
    /// </summary>
    private void doSelectGambleCards(List<CCard> can_gamble_cards)
    {
        this.doUnSelectAllCards(can_gamble_cards);
        foreach (var can_gamble_card in can_gamble_cards)
        {
            var c = this.ListCards.FirstOrDefault(_c => _c.Value == can_gamble_card.Value);
            c.Selected = true;
            var card_item = ListCardItems[c.Index];
            card_item.onSelectCard(true);
        }
    }

    public void setRankInBoard(bool is_win)
    {
        this.EndGameEffect.SetActive(true);
        this.RemainCardsArea.SetActive(false);

        if (is_win)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_NHAT");
        }
        else if (!is_win)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_BET");
        }
    }

    /// <summary>
    /// Ranks 0 to 3 each pick a text key, but when cant_gamble_any_card is true all four use
    /// TLMN_CONG. Any other rank shows the effect and leaves its old text.
    /// </summary>
    public void onEmptyCard(int rank_in_board, bool cant_gamble_any_card)
    {
        this.EndGameEffect.SetActive(true);
        RemainCardsArea.SetActive(false);

        if (rank_in_board == 0)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = cant_gamble_any_card ? Config.GetText("TLMN_CONG") : Config.GetText("TLMN_NHAT");
        }
        else if (rank_in_board == 1)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = cant_gamble_any_card ? Config.GetText("TLMN_CONG") : Config.GetText("TLMN_NHI");
        }
        else if (rank_in_board == 2)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = cant_gamble_any_card ? Config.GetText("TLMN_CONG") : Config.GetText("TLMN_BA");
        }
        else if (rank_in_board == 3)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = cant_gamble_any_card ? Config.GetText("TLMN_CONG") : Config.GetText("TLMN_BET");
        }
    }

    /// <summary>
    /// NONE leaves the effect and its text untouched. Any other type activates the effect, but only
    /// the three types listed set new text.
    /// </summary>
    public void setResultRemainCard(RemainCardType type)
    {
        if (type != RemainCardType.NONE)
            this.EndGameEffect.SetActive(true);

        if (type == RemainCardType.NONE)
        {

        }
        else if (type == RemainCardType.TWO)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_THOI_2");
        }
        else if (type == RemainCardType.FOUR_OF_KIND)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_THOI_TU_QUY");
        }
        else if (type == RemainCardType.STRAIGHT_PAIR)
        {
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_THOI_DOI_THONG");
        }
    }

    public void setResultGambleAllCards(bool win)
    {
        this.EndGameEffect.SetActive(true);

        if (win)
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_TOI_TRANG");
        else
            this.EndGameEffect.GetComponentInChildren<UILabel>().text = Config.GetText("TLMN_CONG");

        // Resetting the tween to the beginning lets the scale animation replay on each call;
        // EndGameEffect must carry a TweenScale.
        var tween = this.EndGameEffect.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>
    /// Shows the given values face up on the next unused card items, stepping by
    /// CardOnBoardOffset2. For position 1 the row starts one full row width left of CardsArea, so
    /// it ends at the area. For position 2 it starts half the row left of CardsArea2, taking x and
    /// y from CardsArea2 and z from CardsArea. Example: 6 cards at position 2 give half_card 3, so
    /// x starts at CardsArea2.x minus 3 times gap.x. Other positions start at CardsArea.
    /// </summary>
    public void onOpenAllCards(int[] card_values, int client_position)
    {
        try
        {
            int depth = 0;
            var card_area_position = CardsArea.transform.position;
            var gap = GameConfigs.CardOnBoardOffset2;
            
            if (client_position == 1)
            {
                card_area_position = new Vector3(card_area_position.x - (gap.x * card_values.Length), card_area_position.y, card_area_position.z);
            }
            else if (client_position == 2)
            {
                var card_area_position2 = CardsArea2.transform.position;
                var half_card = card_values.Length / 2;
                card_area_position = new Vector3(card_area_position2.x - (gap.x * half_card), card_area_position2.y, card_area_position.z);
            }

            for (int i = 0; i < card_values.Length; i++)
            {
                var card = new CCard(this.GameId, card_values[i], i);

                // CardsUsedCount grows by one per card and is not reset here, so items are used up
                // across calls.
                var card_item = this.ListCardItems[this.CardsUsedCount++];
                card_item.show(card.SpriteName, true);
                card_item.onMoveCard(card_item.gameObject.transform.position, card_area_position);
                card_area_position += gap;
                // Depth restarts at 0 on each call.
                card_item.setDepth(depth++);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("onOpenAllCards: " + ex.ToString());
        }
    }

    public void setRemainCards(bool active)
    {
        // The area shows only when active is true, cards remain, and this player's Id differs from
        // Mine.Id. The label text is updated either way.
        RemainCardsArea.SetActive(active && RemainCard > 0 && Id != Mine.Id);
        this.lblRemainCards.text = RemainCard.ToString();
    }
}
