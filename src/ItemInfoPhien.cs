/*
 * Holds one round's dice, text totals, date and bet lists, and colors its sprite by the outcome.
 */
using UnityEngine;

public class ItemInfoPhien : MonoBehaviour
{
    public object[][] listTai;

    public object[][] listXiu;
    
    public int xucXac1 { get; set; }

    public int xucXac2 { get; set; }

    public int xucXac3 { get; set; }

    public string tonghoantai { get; set; }

    public string tongdattai { get; set; }

    public string tonghoanxiu { get; set; }

    public string tongdatxiu { get; set; }

    public string date { get; set; }

    public long idPhien = -1;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Copies every field from another item; the listTai and listXiu arrays are shared, not copied.
    /// It then picks the sprite: a dice sum above 10 gives bt6 (4 + 4 + 3 = 11), and 10 or less
    /// gives bt5.
    /// </summary>
    public void set(ItemInfoPhien item)
    {
        idPhien = item.idPhien;
        xucXac1 = item.xucXac1;
        xucXac2 = item.xucXac2;
        xucXac3 = item.xucXac3;
        tonghoantai = item.tonghoantai;
        tongdattai = item.tongdattai;
        tonghoanxiu = item.tonghoanxiu;
        tongdatxiu = item.tongdatxiu;
        date = item.date;
        listTai = item.listTai;
        listXiu = item.listXiu;
        if (xucXac1 + xucXac2 + xucXac3 > 10)
        {
            gameObject.GetComponent<UISprite>().spriteName = "bt6";
        }
        else
        {
            gameObject.GetComponent<UISprite>().spriteName = "bt5";
        }

    }

    void OnClick()
    {
    }
}
