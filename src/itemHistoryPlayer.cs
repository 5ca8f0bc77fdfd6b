using UnityEngine;

/// <summary>
/// One row of the player's own Tai Xiu history.
/// </summary>
public class itemHistoryPlayer : MonoBehaviour
{
    public UISprite bg;
    public UILabel phien;
    public UILabel time;
    public UILabel cua;
    public UILabel datCuoc;
    public UILabel hoanTien;
    public UILabel thang;

    /// <summary>
    /// Row layout: round id, time, side (BetType), bet, refund, won.
    /// </summary>
    public void ShowItemHistory(object[] data)
    {
        phien.text = data[0].ToString();
        time.text = (string)data[1];
        cua.text = (BetType)(int)data[2] == BetType.TAI ? "Tài" : "Xỉu";
        datCuoc.text = AppUtils.FormatMoney((long)data[3], true);
        hoanTien.text = AppUtils.FormatMoney((long)data[4], true);
        thang.text = AppUtils.FormatMoney((long)data[5], true);
    }
}
