using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One seat at a card table: the player's cards, card views, status, timer, balance and results.
/// </summary>
public class BasePlayerController : MonoBehaviour
{
    public GameObject CardsArea;
    public GameObject CardsArea2;
    public GameObject iconOneCard;
    public GameObject iconSkipTurn;
    public GameObject EndGameEffect;
    public MoneyEffect MoneyEffect;
    public UILabel lblTimer;
    public UILabel lblBalance;
    public UILabel lblResult;
    // A field, not a property, since sorting passes it by ref.
    public List<CCard> ListCards = new List<CCard>();
    public List<CardItemController> ListCardItems = new List<CardItemController>();

    public int Id { get; set; }
    public PlayerStatus Status { get; set; }
    public GameCode GameId { get; set; }
    public int RankInBoard { get; set; }

    public virtual void setStatus(PlayerStatus status)
    {
        Status = status;
    }

    /// <summary>
    /// The hand in the given order: each card's Index is its position.
    /// </summary>
    public void setCards(int[] values)
    {
        ListCards = new List<CCard>();
        for (int i = 0; i < values.Length; i++)
        {
            ListCards.Add(new CCard(GameId, values[i], i));
        }
    }

    public void onSkipTurn()
    {
        iconSkipTurn.SetActive(true);
    }

    public void startTimer(float seconds)
    {
        lblTimer.text = ((int)seconds).ToString();
        lblTimer.gameObject.SetActive(true);
    }

    public void stopTimer()
    {
        lblTimer.gameObject.SetActive(false);
    }

    public void setBalance(long balance)
    {
        lblBalance.text = AppUtils.FormatMoney(balance, true);
    }

    /// <summary>
    /// Shows what the player won (+) or lost at this rank.
    /// </summary>
    public void setResult(int rank_in_board, long money)
    {
        RankInBoard = rank_in_board;
        lblResult.text = (money > 0 ? "+" : string.Empty) + AppUtils.FormatMoney(money, true);
        lblResult.gameObject.SetActive(true);
    }

    /// <summary>
    /// Takes the rank a special turn settled and shows it on the result label for a moment.
    /// </summary>
    public IEnumerator setResultSpecialTurn(long rank_in_board)
    {
        RankInBoard = (int)rank_in_board;
        lblResult.text = RankInBoard.ToString();
        lblResult.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        lblResult.gameObject.SetActive(false);
    }
}
