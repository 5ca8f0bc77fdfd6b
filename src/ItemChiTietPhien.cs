using UnityEngine;

/// <summary>
/// View holder filled by ChiTietPhien.LoadDataToItem.
/// </summary>
public class ItemChiTietPhien : MonoBehaviour
{
    public UILabel time;

    public UILabel userName;

    public UILabel hoanTien;

    public UILabel datTien;
    // Use this for initialization
    void Start () {
		
    }
	
    // Update is called once per frame
    void Update () {
		
    }
}
