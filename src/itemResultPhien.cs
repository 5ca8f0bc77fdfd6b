using UnityEngine;

/// <summary>
/// One round on the results strip. A click opens that round's detail.
/// </summary>
public class itemResultPhien : MonoBehaviour
{
    public long idPhien;
    public int xucXac1;
    public int xucXac2;
    public int xucXac3;
    public int index;
    public TaiXiuBoardController TaiXiuBoardController;
    public TaiXiuManager TaiXiuManager;

    void OnClick()
    {
        ChiTietPhien chi_tiet_phien = TaiXiuBoardController.ChiTietPhien;
        chi_tiet_phien.curentIndex = index;
        chi_tiet_phien.valuePhienId = idPhien;
        TaiXiuManager.onShowChiTietPhien();
        chi_tiet_phien.show();
    }
}
