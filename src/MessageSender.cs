/*
 * Sends a TURN operation reliably through the peer that GameController.Awake creates.
 */
using System.Collections.Generic;

public static class MessageSender
{
    public static void MTurn(Dictionary<byte, object> data)
    {
        GameController.Peer.OpCustom((byte)OperationCode.TURN, data, true);
    }
}
