// Stand-in for the Photon client (ExitGames.Client.Photon), which can't be had here. No server runs:
// the peer keeps each operation sent, and whoever plays the game server hands an OperationResponse
// to the listener through the peer.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public interface IPhotonPeerListener
    {
        void OnOperationResponse(OperationResponse operationResponse);
    }

    public class PhotonPeer
    {
        public readonly List<OperationRequest> SentOperations = new List<OperationRequest>();

        public PhotonPeer(IPhotonPeerListener listener) { Listener = listener; }

        public IPhotonPeerListener Listener { get; private set; }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            SentOperations.Add(new OperationRequest { OperationCode = customOpCode, Parameters = customOpParameters });
            return true;
        }
    }
}
