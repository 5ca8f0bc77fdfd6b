using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// What every card table shares: the seats, the players' server order, and the handlers the game
/// server's responses reach through GameController.
/// </summary>
public class BaseBoardController : MonoBehaviour
{
    // Seat 0 is the local player's.
    public List<BasePlayerController> ListPlayers;
    public GameObject ListCardsArea;

    public GameCode GameId { get; set; }
    public bool Inited { get; set; }
    // Player ids in server order; the server's per-player arrays follow this order.
    public List<int> ListPlayerIds { get; set; } = new List<int>();

    void OnEnable()
    {
        GameController.CurrentBoard = this;
    }

    protected virtual void init()
    {
        foreach (BasePlayerController player in ListPlayers)
        {
            player.GameId = GameId;
        }
    }

    /// <summary>
    /// Seats the local player at 0 and the others after it, in server order; seats left over are
    /// hidden. A player who is not among the ids only watches.
    /// </summary>
    public virtual void onBoardInfosResponse(OperationResponse operation_response)
    {
        init();

        ListPlayerIds = new List<int>((int[])operation_response.Parameters[(byte)BoardKey.PLAYER_IDS]);
        List<int> seat_ids = ListPlayerIds.FindAll(id => id != Mine.Id);
        Mine.Status = seat_ids.Count == ListPlayerIds.Count ? PlayerStatus.VIEWING : PlayerStatus.WAITING;
        if (Mine.Status != PlayerStatus.VIEWING)
        {
            seat_ids.Insert(0, Mine.Id);
        }

        for (int seat = 0; seat < ListPlayers.Count; seat++)
        {
            BasePlayerController player = ListPlayers[seat];
            bool seated = seat < seat_ids.Count;
            player.gameObject.SetActive(seated);
            if (!seated) continue;

            player.Id = seat_ids[seat];
            player.setStatus(PlayerStatus.WAITING);
        }
    }

    public virtual void onStartGame(OperationResponse operation_response)
    {
        setSeatedStatus(PlayerStatus.PLAYING);
    }

    public virtual void onTurn(OperationResponse operation_response)
    {
    }

    public BasePlayerController getPlayerByIndex(int index)
    {
        return getPlayerById(ListPlayerIds[index]);
    }

    public BasePlayerController getPlayerById(int id)
    {
        return ListPlayers.GetRange(0, ListPlayerIds.Count).Find(player => player.Id == id);
    }

    /// <summary>
    /// Stops every timer, then starts the given player's, if any.
    /// </summary>
    public void doStartTurnTimer(BasePlayerController player, float seconds)
    {
        foreach (BasePlayerController seat in ListPlayers)
        {
            seat.stopTimer();
        }
        if (player != null)
        {
            player.startTimer(seconds);
        }
    }

    /// <summary>
    /// Balances come in server order. The tournament's chips are carried in the same message and
    /// are not shown at the table.
    /// </summary>
    public void setPlayerBalances(long[] balances, long[] chips)
    {
        for (int i = 0; i < ListPlayerIds.Count; i++)
        {
            getPlayerByIndex(i).setBalance(balances[i]);
        }
    }

    public void onWait()
    {
        setSeatedStatus(PlayerStatus.WAITING);
    }

    private void setSeatedStatus(PlayerStatus status)
    {
        if (Mine.Status != PlayerStatus.VIEWING)
        {
            Mine.Status = status;
        }
        foreach (int id in ListPlayerIds)
        {
            getPlayerById(id).setStatus(status);
        }
    }
}
