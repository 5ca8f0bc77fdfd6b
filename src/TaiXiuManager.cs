using UnityEngine;

/// <summary>
/// The Tai Xiu panel: the highlight of the side the bet goes to, and the centre that moves aside
/// while a round's detail is open.
/// </summary>
public class TaiXiuManager : MonoBehaviour
{
    private static readonly Vector3 CENTER_ASIDE = new Vector3(-300, 0, 0);

    public GameObject objCenter;
    public GameObject highlightTai;
    public GameObject highlightXiu;
    public TaiXiuBoardController TaiXiuBoardController;

    public void onChangeInputBet()
    {
        highlightTai.SetActive(TaiXiuBoardController.curentBetType == BetType.TAI);
        highlightXiu.SetActive(TaiXiuBoardController.curentBetType == BetType.XIU);
    }

    /// <summary>
    /// Moves the centre aside; ChiTietPhien.onClickClose puts it back at zero.
    /// </summary>
    public void onShowChiTietPhien()
    {
        objCenter.transform.localPosition = CENTER_ASIDE;
    }
}
