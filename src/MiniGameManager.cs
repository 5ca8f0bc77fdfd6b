using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// Sends the mini-games' messages and hands each answer to the board whose Code it carries under
/// key 102.
/// </summary>
public static class MiniGameManager
{
    public static readonly Dictionary<int, TaiXiuBoardController> Boards = new Dictionary<int, TaiXiuBoardController>();

    public static void SendMessage(Dictionary<byte, object> parameters)
    {
        GameController.Peer.OpCustom((byte)OperationCode.MINI_GAME, parameters, true);
    }

    public static void onResponse(OperationResponse operation_response)
    {
        Boards[(int)operation_response.Parameters[102]].onResponse(operation_response);
    }
}
