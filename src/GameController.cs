/*
 * Creates the Photon peer in Awake, with itself as the listener. It then routes each operation
 * response by its OperationCode: board, start, turn and end messages go to the static
 * CurrentBoard, and mini-game messages go to MiniGameManager. Codes outside those five are
 * ignored.
 */
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Holds the link to the game server and hands each response to the board it is for.
/// </summary>
public class GameController : MonoBehaviour, IPhotonPeerListener
{
    public static PhotonPeer Peer;
    public static BaseBoardController CurrentBoard;
    public static bool StraitScreen;

    private static GameController Instance;

    public GameObject Loading;

    void Awake()
    {
        Instance = this;
        Peer = new PhotonPeer(this);
    }

    /// <summary>
    /// Uses the instance stored by Awake, so it needs that Awake to have run and Loading to be
    /// assigned.
    /// </summary>
    public static void onLoading(bool show)
    {
        Instance.Loading.SetActive(show);
    }

    public static void onLoadComplete()
    {
        onLoading(false);
    }

    public void OnOperationResponse(OperationResponse operation_response)
    {
        switch ((OperationCode)operation_response.OperationCode)
        {
            case OperationCode.BOARD_INFOS:
                CurrentBoard.onBoardInfosResponse(operation_response);
                break;
            case OperationCode.START_GAME:
                CurrentBoard.onStartGame(operation_response);
                break;
            case OperationCode.TURN:
                CurrentBoard.onTurn(operation_response);
                break;
            case OperationCode.END_GAME:
                // CurrentBoard must be a TlmnBoardController here, or the cast throws; the
                // coroutine it starts carries out the end of the game.
                StartCoroutine(((TlmnBoardController)CurrentBoard).onEndGame(operation_response));
                break;
            case OperationCode.MINI_GAME:
                MiniGameManager.onResponse(operation_response);
                break;
        }
    }
}
