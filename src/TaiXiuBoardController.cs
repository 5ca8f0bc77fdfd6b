using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The Tai Xiu board: its code on the server, the player's current side and currency, and the
/// routing of the server's answers (key 103) to the windows that show them.
/// </summary>
public class TaiXiuBoardController : MonoBehaviour
{
    // The push of the latest rounds' results and the 100-round history.
    private const int RESULT_PHIENS = 450;
    public const int CHI_TIET_PHIEN = 448;
    public const int HISTORY_PLAYER = 451;

    public GameCode GameCode = GameCode.TAI_XIU;
    public int Code;
    public BetType curentBetType = BetType.NONE;
    public TypeMoney curentTypeMoney = TypeMoney.Zen;
    public ChiTietPhien ChiTietPhien;
    public HistoryPlayerTX HistoryPlayerTX;
    public PhiensManager PhiensManager;

    void Awake()
    {
        MiniGameManager.Boards[Code] = this;
    }

    public void onResponse(OperationResponse operation_response)
    {
        object data = operation_response.Parameters[1];
        switch ((int)operation_response.Parameters[103])
        {
            case CHI_TIET_PHIEN:
                ChiTietPhien.loadData((object[])data, ChiTietPhien.curentIndex);
                break;
            case HISTORY_PLAYER:
                HistoryPlayerTX.ShowHistory((object[][])data);
                break;
            case RESULT_PHIENS:
                GameObject sub_view = PhiensManager.Grid != null ? PhiensManager.Grid.gameObject : PhiensManager.gameObject;
                PhiensManager.CreateList(sub_view, PhiensManager.Item, (object[][])data);
                History100Phien.Instance.showHistory100Phien((int[])operation_response.Parameters[2]);
                break;
        }
    }
}
